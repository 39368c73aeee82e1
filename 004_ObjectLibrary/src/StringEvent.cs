/*
 * Prism pub-sub event whose payload is an observable collection of strings.
 */
using Prism.Events;
using System.Collections.ObjectModel;

namespace ObjectLibrary
{
    public class StringEvent : PubSubEvent<ObservableCollection<string>>
    {
    }
}
