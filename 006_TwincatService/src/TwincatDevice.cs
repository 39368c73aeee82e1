/*
 * Wraps one ADS client connection to a PLC on port 851. Connect retries until a state read
 * succeeds. It then loads the flat symbol list and registers an on-change notification for each
 * primitive or array symbol. Each notification is decoded into the matching TwincatVariables entry
 * and raised as DataChanged. Client state changes, and a 10-second poll started after connecting,
 * are raised as DeviceChanged. Write converts a value to the variable's PLC type and writes it by
 * index group and offset. The Variables list is shared by the notification handler, symbol reload,
 * Disconnect and Write.
 */
using ObjectLibrary;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using TwinCAT;
using TwinCAT.Ads;
using TwinCAT.Ads.ValueAccess;
using TwinCAT.TypeSystem;

namespace TwincatService
{
    public class TwincatDevice
    {
        public TwinCAT.Ads.AdsState AdsState
        {
            get
            {
                return _AdsState;
            }
            private set
            {
                _AdsState = value;
                // Every assignment raises DeviceChanged carrying both current states, even when
                // the value is unchanged. tcDevice must already be set, because its Name goes into
                // the event.
                DeviceChanged.Invoke(this, new DeviceChangeEvent() { DeviceName = tcDevice.Name, AdsState = AdsState.ToString(), ConnectionState = ConnectionState.ToString() });
            }
        }

        public TwinCAT.ConnectionState ConnectionState
        {
            get
            {
                return _ConnectionState;
            }
            private set
            {
                _ConnectionState = value;
                // Raises the same event as the AdsState setter, so one poll tick raises
                // DeviceChanged twice.
                DeviceChanged.Invoke(this, new DeviceChangeEvent() { DeviceName = tcDevice.Name, AdsState = AdsState.ToString(), ConnectionState = ConnectionState.ToString() });
            }
        }
        /// <summary>
        /// Enabled only after a successful connect and disabled again in Disconnect.
        /// </summary>
        private System.Timers.Timer timer = new System.Timers.Timer();
        private TwinCAT.Ads.AdsState _AdsState;
        private TwinCAT.ConnectionState _ConnectionState;
        private Device _tcDevice;
        private TwinCAT.Ads.TcAdsClient TwincatClient;
        /// <summary>
        /// ADS port of the first TwinCAT 3 PLC runtime.
        /// </summary>
        private int Port = 851;
        /// <summary>
        /// Cycle time, in milliseconds, passed to every AddDeviceNotification call.
        /// </summary>
        private int Tick = 200;
        
        public Device tcDevice
        {
            get
            {
                return _tcDevice;
            }
            private set
            {
                _tcDevice = value;
            }
        }

        public event EventHandler<DataChangeEvent> DataChanged = (e, s) => { };
        public event EventHandler<DeviceChangeEvent> DeviceChanged = (e, s) => { };
        /// <summary>
        /// Entries are structs, so changing one means writing a modified copy back into the list.
        /// </summary>
        public List<TwincatVariables> Variables = new List<TwincatVariables>();

        public TwincatDevice()
        {
            TwincatClient = new TcAdsClient();
            TwincatClient.Synchronize = true;
            // Attached before any connect, so state changes and notifications from the first
            // attempt are not missed.
            TwincatClient.AdsNotification += TwincatClient_AdsNotification;
            TwincatClient.AdsNotificationError += TwincatClient_AdsNotificationError;
            TwincatClient.AdsSymbolVersionChanged += TwincatClient_AdsSymbolVersionChanged;
            TwincatClient.ConnectionStateChanged += TwincatClient_ConnectionStateChanged;
            TwincatClient.AdsStateChanged += TwincatClient_AdsStateChanged;

            timer.Elapsed += OnTimedEvent;
            // 10,000 ms between state polls.
            timer.Interval = 10000;
        }

        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            StateInfo stateInfo;
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so these DeviceChanged
            // events arrive off the caller's thread. The return code is not checked, and whatever
            // state TryReadState outputs is reported.
            TwincatClient.TryReadState(out stateInfo);
            AdsState = stateInfo.AdsState;
            ConnectionState = TwincatClient.ConnectionState;
        }

        ~TwincatDevice()
        {
            TwincatClient.Disconnect();            
            TwincatClient.Dispose();
        }

        public void Connect(Device device)
        {
            // Stored before anything else, because the retries and all event payloads read this
            // field.
            tcDevice = device;
            try
            {
                // An empty AmsNetId skips connecting and retries in 10 seconds, so the device
                // waits until an address is set.
                if (device.AmsNetId != "")
                {
                    TwincatClient.Connect(tcDevice.AmsNetId, Port);
                    StateInfo stateInfo;
                    // A zero result means the state read reached the target. Only then are symbols
                    // registered, states published and polling started. Any other code retries
                    // after 5 seconds.
                    if (TwincatClient.TryReadState(out stateInfo) == 0)
                    {
                        TwincatPlcVariables();
                        AdsState = TwincatClient.ReadState().AdsState;
                        ConnectionState = TwincatClient.ConnectionState;
                        timer.Enabled = true;
                    }
                    else
                        Task.Delay(5000).ContinueWith(t => Connect(tcDevice));
                }
                else
                {
                    // Each retry calls Connect again with the stored device on a thread-pool
                    // continuation. This repeats until one attempt succeeds.
                    Task.Delay(10000).ContinueWith(t => Connect(tcDevice));
                }
            }
            catch
            {
                // Exceptions from connecting or reading state also lead to a retry after 10
                // seconds.
                Task.Delay(10000).ContinueWith(t => Connect(tcDevice));
            }
        }

        private void TwincatClient_AdsNotification(object sender, AdsNotificationEventArgs e)
        {
            try
            {
                // Moves the event's stream to this notification's data offset before the values
                // are read.
                e.DataStream.Position = e.Offset;
                // Single throws for an unknown or duplicated handle. The catch then logs the
                // message and no event is raised.
                var variable = Variables.Single(x => x.Handle == e.NotificationHandle);
                // The index is needed to write the updated struct copy back into the list.
                int i = Variables.IndexOf(variable);

                if (variable.Category == TwinCAT.TypeSystem.DataTypeCategory.Primitive)
                {
                    variable.Data = ReadPrimitiveData(variable);
                }
                else if (variable.Category == TwinCAT.TypeSystem.DataTypeCategory.Array)
                {
                    List<object> all = new List<object>();
                    // Elements are read one after another with the element type. For example, an
                    // ARRAY[0..3] OF INT gives four ReadInt16 calls and a list of four shorts.
                    for (int k = 0; k < variable.NumberOfSymbols; k++)
                    {
                        all.Add(ReadPrimitiveData(variable));
                    }
                    variable.Data = all;
                }
                // variable is a copy of the struct, so without this write-back the list keeps the
                // old Data.
                Variables[i] = variable;

                // VariableName is the symbol's full instance path, which is also the name Write
                // expects.
                DataChanged?.Invoke(this, new DataChangeEvent() { DeviceName = tcDevice.Name, VariableName = variable.VariableName, Data = variable.Data });
            }
            catch( Exception exc)
            {
                Debug.WriteLine(exc.Message);
            }
        }

        private void TwincatClient_AdsNotificationError(object sender, AdsNotificationErrorEventArgs e)
        {
        }

        private void TwincatClient_AdsStateChanged(object sender, AdsStateChangedEventArgs e)
        {
            AdsState = e.State.AdsState;
        }

        private void TwincatClient_AdsSymbolVersionChanged(object sender, EventArgs e)
        {
            // After a symbol version change, every old notification handle is deleted and the list
            // is rebuilt, so handles, offsets and types match the current symbols.
            foreach (var variable in Variables)
                TwincatClient.DeleteDeviceNotification(variable.Handle);
            Variables.Clear();
            TwincatPlcVariables();
        }

        private void TwincatClient_ConnectionStateChanged(object sender, TwinCAT.ConnectionStateChangedEventArgs e)
        {
            ConnectionState = e.NewState;
        }

        private void TwincatPlcVariables()
        {
            // Flat mode lists all symbols, nested ones included, at one level.
            // IndexGroupOffsetPreferred makes value access go by index group and offset.
            SymbolLoaderSettings symbolLoaderSettings = new SymbolLoaderSettings(SymbolsLoadMode.Flat, ValueAccessMode.IndexGroupOffsetPreferred);
            TwinCAT.TypeSystem.ISymbolLoader loader = TwinCAT.Ads.TypeSystem.SymbolLoaderFactory.Create(TwincatClient, symbolLoaderSettings);
            try
            {                
                foreach (var item in loader.Symbols)
                {
                    // The as cast yields null for any other symbol type, and reading Category on
                    // null throws. The catch then ends the loop, and the variables added so far
                    // are kept.
                    var symbol = item as TwinCAT.Ads.TypeSystem.Symbol;
                    if (symbol.Category == TwinCAT.TypeSystem.DataTypeCategory.Primitive || symbol.Category == TwinCAT.TypeSystem.DataTypeCategory.Array)
                    {
                        TwincatVariables variable = default(TwincatVariables);
                        // Buffer of the symbol's byte size that receives its notification data.
                        variable.dataStream = new TwinCAT.Ads.AdsStream(symbol.ByteSize);
                        // On change, checked every Tick ms, with a maximum delay of 0 and no user
                        // data.
                        variable.Handle = TwincatClient.AddDeviceNotification(symbol.InstancePath, variable.dataStream, AdsTransMode.OnChange, Tick, 0, null);
                        variable.DataSize = symbol.Size;
                        variable.Category = symbol.Category;
                        variable.IndexGroup = symbol.IndexGroup;
                        variable.IndexOffset = symbol.IndexOffset;
                        
                        variable.VariableName = symbol.InstancePath;
                        if (symbol.Category == TwinCAT.TypeSystem.DataTypeCategory.Primitive)
                            variable.VariableType = symbol.DataType.ToString();
                        else if (symbol.Category == TwinCAT.TypeSystem.DataTypeCategory.Array)
                            variable.VariableType = symbol.SubSymbols.First().DataType.ToString();
                        // For arrays, this is the element count decoded per notification.
                        variable.NumberOfSymbols = symbol.SubSymbols.Count;
                        
                        Variables.Add(variable);
                    } 
                }                
            }
            catch(Exception e)
            {
                Debug.WriteLine(e.Message);
            }
        }

        public void Disconnect()
        {
            try
            {
                timer.Enabled = false;
                // Handles are deleted only while the client is connected and the PLC is running.
                // Otherwise only the client is disconnected, and Variables keeps its entries.
                if (ConnectionState == ConnectionState.Connected && AdsState == AdsState.Run)
                {
                    foreach (var item in Variables)
                    {
                        TwincatClient.DeleteDeviceNotification(item.Handle);
                    } 
                }
                TwincatClient.Disconnect();
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }
        }

        private object ReadPrimitiveData(TwincatVariables Variable)
        {
            AdsBinaryReader reader = new AdsBinaryReader(Variable.dataStream);
            object data = null;
            // Matched case-insensitively on the IEC type name. Any type not listed, such as LINT
            // or a structured element type, falls through and yields null.
            switch (Variable.VariableType.ToLower())
            {
                case "bool":
                    data = reader.ReadBoolean();
                    break;
                case "byte":
                    data = reader.ReadByte();
                    break;
                case "word":
                    data = reader.ReadUInt16();
                    break;
                case "dword":
                    data = reader.ReadUInt32();
                    break;
                case "sint":
                    data = reader.ReadSByte();
                    break;
                case "usint":
                    data = reader.ReadByte();
                    break;
                case "int":
                    data = reader.ReadInt16();
                    break;
                case "uint":
                    data = reader.ReadUInt16();
                    break;
                case "dint":
                    data = reader.ReadInt32();
                    break;
                case "udint":
                    data = reader.ReadUInt32();
                    break;
                case "real":
                    data = reader.ReadSingle();
                    break;
                case "lreal":
                    data = reader.ReadDouble();
                    break;
                case "string":
                    // Reads the string with a fixed length of 255.
                    data = reader.ReadPlcAnsiString(255);
                    break;
                case "time":
                    // TIME and DATE are decoded with the PLC-specific reader methods.
                    data = reader.ReadPlcTIME();
                    break;
                case "date":
                    data = reader.ReadPlcDATE();
                    break;
                default:
                    break;
            }
            return data;
        }

        public void Write(string VariableName, object obj)
        {
            // Unless the client is connected, the PLC is running and a name is given, the call
            // does nothing and reports nothing.
            if (ConnectionState == ConnectionState.Connected && AdsState == AdsState.Run && VariableName != string.Empty)
            {
                try
                {
                    // Looks the variable up by its full instance path.
                    var variable = Variables.Single(x => x.VariableName == VariableName);
                    
                    object value;
                    // The target type is the variable's PLC type (an array's element type), so the
                    // value keeps the variable's size, also before the first notification.
                    string type = variable.VariableType.ToLower();
                    // Convert rounds when narrowing, so a double 3.7 sent to an INT variable is
                    // written as (short)4. TIME and DATE are sent as 32-bit unsigned values. Any
                    // other type, strings included, is passed on unchanged.
                    if (type == "real")
                        value = Convert.ToSingle(obj);
                    else if (type == "lreal")
                        value = Convert.ToDouble(obj);
                    else if (type == "int")
                        value = Convert.ToInt16(obj);
                    else if (type == "dint")
                        value = Convert.ToInt32(obj);
                    else if (type == "uint" || type == "word")
                        value = Convert.ToUInt16(obj);
                    else if (type == "udint" || type == "dword" || type == "time" || type == "date")
                        value = Convert.ToUInt32(obj);
                    else if (type == "bool")
                        value = Convert.ToBoolean(obj);
                    else if (type == "byte" || type == "usint")
                        value = Convert.ToByte(obj);
                    else if (type == "sint")
                        value = Convert.ToSByte(obj);
                    else
                        value = obj;
                    // Any failure, including an unknown name or a failed conversion, is swallowed
                    // by the empty catch below.
                    TwincatClient.WriteAny(variable.IndexGroup, variable.IndexOffset, value);
                }
                catch { }
            }
        }
    }
}
