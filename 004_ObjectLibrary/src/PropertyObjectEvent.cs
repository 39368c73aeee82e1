/*
 * Prism pub-sub event carrying a PropertyObject wrapper around an arbitrary object.
 */
using Prism.Events;

namespace ObjectLibrary
{
    public class PropertyObjectEvent : PubSubEvent<PropertyObject>
    {
    }
}
