/*
 * Keeps one TwincatDevice per added Device and re-raises each device's DataChanged and
 * DeviceChanged events with that TwincatDevice as sender. Remove and WriteData find the wrapper by
 * comparing its tcDevice with == against the Device passed in. Callers should therefore pass the
 * same Device they gave to Add.
 */
using ObjectLibrary;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;

namespace TwincatService
{
    public class TCService : ITCService
    {
        /// <summary>
        /// One entry per Add call, so adding the same Device twice gives two entries, and later
        /// Single lookups for it throw.
        /// </summary>
        private ObservableCollection<TwincatDevice> Devices;

        /// <summary>
        /// Starts with an empty handler, so raising the event works before anyone subscribes.
        /// </summary>
        public event EventHandler<DataChangeEvent> DataChanged = (e, s) => { };
        public event EventHandler<DeviceChangeEvent> DeviceChanged = (e, s) => { };

        public TCService()
        {
            Devices = new ObservableCollection<TwincatDevice>();
        }

        /// <summary>
        /// Runs on the finalizer thread at a time the runtime chooses, and disconnects every device
        /// still listed.
        /// </summary>
        ~TCService()
        {
            if (Devices != null && Devices.Count > 0)
            {
                foreach (var device in Devices)
                    device.Disconnect();
            }
        }

        /// <summary>
        /// The handlers are attached before Connect, so the state and the first values it reports
        /// during the first attempt reach the host.
        /// </summary>
        public void Add(Device device)
        {
            TwincatDevice newPlc = new TwincatDevice();
            newPlc.DataChanged += NewPlc_DataChanged;
            newPlc.DeviceChanged += NewPlc_DeviceChanged;
            newPlc.Connect(device);
            // Connect returns after its first attempt and schedules its own retries, so the device
            // is listed whether or not it is connected yet.
            Devices.Add(newPlc);
        }

        private void NewPlc_DeviceChanged(object sender, DeviceChangeEvent e)
        {
            DeviceChanged?.Invoke(sender, e);
        }

        private void NewPlc_DataChanged(object sender, DataChangeEvent e)
        {
            DataChanged?.Invoke(sender, e);
        }

        public void Remove(Device device)
        {
            try
            {
                // Single throws when no entry or more than one matches, and the catch only logs,
                // leaving the list unchanged.
                var plc = Devices.Single(x => x.tcDevice == device);
                plc.Disconnect();
                Devices.Remove(plc);
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }
        }

        public void WriteData(Device device, string VariableName, object Value)
        {
            // Unlike Remove, a missing or duplicated device throws to the caller here.
            var plc = Devices.Single(x => x.tcDevice == device);
            plc.Write(VariableName, Value);
        }
    }
}
