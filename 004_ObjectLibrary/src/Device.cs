/*
 * One device entry with a name and an AmsNetId, linked back to the DeviceFolder that lists it.
 */
using Prism.Mvvm;
using System.ComponentModel;

namespace ObjectLibrary
{
    public class Device
    {
        #region InfoDevice
        public string Name { get; set; }
        public string AmsNetId { get; set; }

        [Browsable(false)]
        public DeviceFolder Parent { get; set; }
        #endregion
    }
}
