/*
 * Holds the project's devices in an observable collection, so bound views see additions and
 * removals.
 */
using System.Collections.ObjectModel;

namespace ObjectLibrary
{
    public class DeviceFolder 
    {
        public ProjectSolution Parent { get; set; }
        public ObservableCollection<Device> Devices { get; set; }

        /// <summary>
        /// Creates the collection up front so a new folder starts with an empty, non-null list.
        /// </summary>
        public DeviceFolder()
        {
            Devices = new ObservableCollection<Device>();
        }
    }
}
