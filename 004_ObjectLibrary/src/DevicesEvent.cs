/*
 * Prism pub-sub event whose payload is a Devices device-and-action pair.
 */
using Prism.Events;


namespace ObjectLibrary
{
    public class DevicesEvent : PubSubEvent<Devices>
    {
    }
}
