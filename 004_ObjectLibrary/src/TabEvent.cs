/*
 * Prism pub-sub event that publishes a Tab and its UIElement content.
 */
using Prism.Events;
using System.Windows.Controls;


namespace ObjectLibrary
{
    public class TabEvent : PubSubEvent<Tab>
    {
    }
}
