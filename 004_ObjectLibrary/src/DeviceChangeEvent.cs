/*
 * Reports the AdsState and ConnectionState strings of one named device.
 */
namespace ObjectLibrary
{
    public class DeviceChangeEvent
    {
        public string DeviceName { get; set; }
        public string AdsState { get; set; }
        public string ConnectionState { get; set; }
    }
}
