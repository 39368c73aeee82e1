/*
 * Each test registers its own simulated PLC with three symbols in one index group (a 2-byte INT at
 * offset 0, a 4-byte REAL at 2, a BOOL array from 6) and records every DataChanged and
 * DeviceChanged of a new TCService. The stub client raises its events on the calling thread, so
 * each assertion can follow the call that caused it without waiting. Dispose unregisters the
 * target so no later test finds it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObjectLibrary;
using TwinCAT.Ads;
using TwincatService;
using Xunit;

namespace HMI.Tests
{
    /// <summary>
    /// TCService as the runner joins it: Add per device, then DataChanged and DeviceChanged, and
    /// writes through WriteData, against a simulated PLC.
    /// </summary>
    public class TCServiceTests : IDisposable
    {
        private const long Group = 0x4020;
        /// <summary>
        /// The GUID part keeps each test's net id distinct, so the targets of different tests never
        /// collide.
        /// </summary>
        private readonly string netId = "5." + Guid.NewGuid().ToString("N") + ".1.1";
        private readonly SimulatedTarget plc;
        private readonly TCService service = new TCService();
        private readonly Device device;
        private readonly List<DataChangeEvent> data = new List<DataChangeEvent>();
        private readonly List<DeviceChangeEvent> states = new List<DeviceChangeEvent>();

        public TCServiceTests()
        {
            plc = SimulatedTarget.Register(netId);
            plc.AddSymbol("MAIN.Level", "INT", Group, 0, 2);
            plc.AddSymbol("MAIN.Temperature", "REAL", Group, 2, 4);
            plc.AddArray("MAIN.Valves", "BOOL", 1, 3, Group, 6);
            plc.SetValue("MAIN.Level", (short)7);
            plc.SetValue("MAIN.Temperature", 21.5f);
            plc.SetValue("MAIN.Valves", new[] { true, false, true });
            device = new Device { Name = "Line1", AmsNetId = netId };
            service.DataChanged += (s, e) => data.Add(e);
            service.DeviceChanged += (s, e) => states.Add(e);
        }

        public void Dispose()
        {
            SimulatedTarget.Unregister(netId);
        }

        private object Last(string variable)
        {
            // Last throws when no matching event arrived, so a variable that was never reported
            // fails the test here.
            return data.Last(e => e.DeviceName == "Line1" && e.VariableName == variable).Data;
        }

        [Fact]
        public void AddReportsScalarsArraysAndLaterChanges()
        {
            service.Add(device);

            // These values were set before Add, so Add by itself must deliver each symbol's
            // current value.
            Assert.Equal((short)7, Last("MAIN.Level"));
            Assert.Equal(21.5f, Last("MAIN.Temperature"));
            // An array arrives as a List<object> with one value per element.
            Assert.Equal(new List<object> { true, false, true }, Last("MAIN.Valves"));

            plc.SetValue("MAIN.Level", (short)9);
            plc.SetValue("MAIN.Valves", new[] { false, false, true });

            Assert.Equal((short)9, Last("MAIN.Level"));
            Assert.Equal(new List<object> { false, false, true }, Last("MAIN.Valves"));
        }

        [Fact]
        public void OtherPlcTypesArriveAsTheTypesTwincatDeviceReads()
        {
            // The new symbols sit end to end after Valves: the 81-byte STRING at 10 ends at 90,
            // then TIME at 91, DATE at 95, DINT at 99 and the 8-byte LREAL at 103.
            plc.AddSymbol("MAIN.Name", "STRING", Group, 10, 81);
            plc.AddSymbol("MAIN.Runtime", "TIME", Group, 91, 4);
            plc.AddSymbol("MAIN.Service", "DATE", Group, 95, 4);
            plc.AddSymbol("MAIN.Counter", "DINT", Group, 99, 4);
            plc.AddSymbol("MAIN.Flow", "LREAL", Group, 103, 8);
            plc.SetValue("MAIN.Name", "Pump 1");
            plc.SetValue("MAIN.Runtime", TimeSpan.FromSeconds(90));
            plc.SetValue("MAIN.Service", new DateTime(2026, 3, 1));
            plc.SetValue("MAIN.Counter", -5);
            plc.SetValue("MAIN.Flow", 1.25);

            service.Add(device);

            Assert.Equal("Pump 1", Last("MAIN.Name"));
            Assert.Equal(TimeSpan.FromSeconds(90), Last("MAIN.Runtime"));
            Assert.Equal(new DateTime(2026, 3, 1), Last("MAIN.Service"));
            Assert.Equal(-5, Last("MAIN.Counter"));
            Assert.Equal(1.25, Last("MAIN.Flow"));
        }

        [Fact]
        public void WriteIsConvertedToThePlcTypeAndComesBack()
        {
            service.Add(device);

            // Values are converted to the symbol's type before writing: the double 42.0 becomes
            // INT 42 and the int 3 becomes REAL 3.
            service.WriteData(device, "MAIN.Level", 42.0);
            service.WriteData(device, "MAIN.Temperature", 3);
            plc.AddSymbol("MAIN.Step", "SINT", Group, 10, 1);
            plc.AddSymbol("MAIN.Runtime", "TIME", Group, 11, 4);
            service.WriteData(device, "MAIN.Step", -5.0);
            service.WriteData(device, "MAIN.Runtime", 1500.0);

            // SINT -5 is stored as its two's complement byte, 256 - 5 = 251; TIME 1500.0 becomes
            // 1500 milliseconds as a four-byte unsigned value.
            Assert.Equal(new byte[] { 251 }, plc.GetBytes("MAIN.Step"));
            Assert.Equal(BitConverter.GetBytes(1500u), plc.GetBytes("MAIN.Runtime"));
            Assert.Equal(BitConverter.GetBytes((short)42), plc.GetBytes("MAIN.Level"));
            Assert.Equal((short)42, Last("MAIN.Level"));
            Assert.Equal(3f, Last("MAIN.Temperature"));
        }

        [Fact]
        public void DeviceChangedCarriesStatesAndWritesWaitForRun()
        {
            service.Add(device);

            var state = states.Last();
            Assert.Equal("Line1", state.DeviceName);
            Assert.Equal("Run", state.AdsState);
            Assert.Equal("Connected", state.ConnectionState);

            // Changing the target's state raises DeviceChanged at once, with the state name as
            // text.
            plc.AdsState = AdsState.Stop;
            Assert.Equal("Stop", states.Last().AdsState);

            service.WriteData(device, "MAIN.Level", 42.0);
            // The write made in Stop leaves Level at 7: TCService does not write unless the PLC is
            // in Run.
            Assert.Equal(BitConverter.GetBytes((short)7), plc.GetBytes("MAIN.Level"));

            plc.AdsState = AdsState.Run;
            plc.Connected = false;
            Assert.Equal("Lost", states.Last().ConnectionState);
            service.WriteData(device, "MAIN.Level", 42.0);
            // With the link down, the write is dropped again even though the state is back to Run.
            Assert.Equal(BitConverter.GetBytes((short)7), plc.GetBytes("MAIN.Level"));
        }

        [Fact]
        public void SymbolAddedAfterConnectIsReportedAfterTheReload()
        {
            service.Add(device);

            // The PLC gets a new program: its symbol table changes while the client is connected.
            plc.AddSymbol("MAIN.Speed", "DINT", Group, 10, 4);
            plc.SetValue("MAIN.Speed", 1500);
            plc.SetValue("MAIN.Level", (short)8);

            // Speed being reported shows the service took up the new symbol table, and Level still
            // being reported shows the reload kept the older symbols working.
            Assert.Equal(1500, Last("MAIN.Speed"));
            Assert.Equal((short)8, Last("MAIN.Level"));
        }

        [Theory]
        [InlineData("")]
        [InlineData("5.0.0.0.1.1")]
        public void DeviceWithoutAnsweringPlcRaisesNothing(string amsNetId)
        {
            // One net id is empty and the other has no registered target; Add must neither throw
            // nor raise any event for either.
            service.Add(new Device { Name = "Line2", AmsNetId = amsNetId });

            Assert.Empty(data);
            Assert.Empty(states);
        }

        [Fact]
        public void RemovedDeviceNoLongerReportsChanges()
        {
            service.Add(device);
            service.Remove(device);
            // Events from Add are cleared so that only those arriving after Remove count.
            data.Clear();

            plc.SetValue("MAIN.Level", (short)11);

            Assert.Empty(data);
        }
    }
}
