/*
 * Contract for a service that connects PLC devices given as Device objects, raises their data and
 * state changes, and writes variable values.
 */
using ObjectLibrary;
using System;
using TwinCAT.Ads;
using TwinCAT.TypeSystem;

namespace TwincatService
{
    public interface ITCService
    {
        event EventHandler<DataChangeEvent> DataChanged;
        event EventHandler<DeviceChangeEvent> DeviceChanged;
        void Add(Device device);
        void Remove(Device device);

        void WriteData(Device device, string VariableName, object Value);
    }
}
