/*
 * Prism pub-sub event whose payload is a TabTyp value.
 */
using Prism.Events;


namespace ObjectLibrary
{
    public class ToolboxEA : PubSubEvent<TabTyp>
    {
    }
}
