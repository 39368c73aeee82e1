// Stand-in for a Beckhoff PLC: a simulated ADS target registered by AmsNetId in this process, with its
// run state, its link and a symbol table whose values it holds as little-endian bytes. Tests set it up
// and change its values as the PLC program would; a started program gets the targets of the file that
// the environment variable ADS_SIMULATION names (see Simulation.xml beside this file).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using TwinCAT.Ads.TypeSystem;
using TwinCAT.TypeSystem;

namespace TwinCAT.Ads
{
    public class SimulatedTarget
    {
        private const long FileIndexGroup = 0x4020;
        private static readonly Dictionary<string, SimulatedTarget> targets = new Dictionary<string, SimulatedTarget>();

        private readonly List<Symbol> symbols = new List<Symbol>();
        private readonly List<TcAdsClient> clients = new List<TcAdsClient>();
        private AdsState adsState = AdsState.Run;
        private bool connected = true;

        static SimulatedTarget()
        {
            LoadFile();
        }

        public static SimulatedTarget Register(string amsNetId)
        {
            lock (targets) return targets[amsNetId] = new SimulatedTarget();
        }

        public static void Unregister(string amsNetId)
        {
            lock (targets) targets.Remove(amsNetId);
        }

        internal static SimulatedTarget Find(string amsNetId)
        {
            if (amsNetId == null) return null;
            lock (targets) return targets.TryGetValue(amsNetId, out SimulatedTarget target) ? target : null;
        }

        /// <summary>
        /// Registers the targets of the file that ADS_SIMULATION names, if any, before the first
        /// target is looked up: index offsets are given out in file order, values are read with the
        /// invariant culture.
        /// </summary>
        private static void LoadFile()
        {
            string file = Environment.GetEnvironmentVariable("ADS_SIMULATION");
            if (string.IsNullOrEmpty(file)) return;
            foreach (XElement element in XElement.Load(file).Elements("Target"))
            {
                SimulatedTarget target = Register((string)element.Attribute("AmsNetId"));
                target.adsState = (AdsState)Enum.Parse(typeof(AdsState), (string)element.Attribute("AdsState") ?? "Run");
                long offset = 0;
                foreach (XElement symbol in element.Elements("Symbol"))
                {
                    string path = (string)symbol.Attribute("Path"), type = (string)symbol.Attribute("Type"), value = (string)symbol.Attribute("Value");
                    int size = (int)symbol.Attribute("Size");
                    int? count = (int?)symbol.Attribute("Count");
                    if (count == null)
                        target.AddSymbol(path, type, FileIndexGroup, offset, size);
                    else
                        target.AddArray(path, type, size, count.Value, FileIndexGroup, offset);
                    if (value != null)
                        target.SetValue(path, count == null ? Parse(type, value) : value.Split(',').Select(v => Parse(type, v.Trim())).ToArray());
                    offset += size * (count ?? 1);
                }
            }
        }

        private static object Parse(string type, string text)
        {
            CultureInfo invariant = CultureInfo.InvariantCulture;
            switch (type.ToUpperInvariant())
            {
                case "BOOL": return bool.Parse(text);
                case "BYTE": case "USINT": return byte.Parse(text, invariant);
                case "SINT": return sbyte.Parse(text, invariant);
                case "WORD": case "UINT": return ushort.Parse(text, invariant);
                case "INT": return short.Parse(text, invariant);
                case "DWORD": case "UDINT": return uint.Parse(text, invariant);
                case "DINT": return int.Parse(text, invariant);
                case "REAL": return float.Parse(text, invariant);
                case "LREAL": return double.Parse(text, invariant);
                case "STRING": return text;
                case "TIME": return TimeSpan.Parse(text, invariant);
                case "DATE": return DateTime.Parse(text, invariant);
                default: throw new ArgumentException("No PLC type " + type);
            }
        }

        /// <summary>Setting it raises AdsStateChanged on every connected client.</summary>
        public AdsState AdsState
        {
            get { return adsState; }
            set
            {
                adsState = value;
                foreach (var client in Clients()) client.RaiseAdsStateChanged(value);
            }
        }

        /// <summary>Whether the link answers; a change raises ConnectionStateChanged on every client.</summary>
        public bool Connected
        {
            get { return connected; }
            set
            {
                if (connected == value) return;
                connected = value;
                ConnectionState newState = value ? ConnectionState.Connected : ConnectionState.Lost;
                foreach (var client in Clients()) client.RaiseConnectionStateChanged(newState);
            }
        }

        /// <summary>Adds a variable of an IEC type such as INT, REAL, BOOL or STRING.</summary>
        public void AddSymbol(string instancePath, string typeName, long indexGroup, long indexOffset, int byteSize)
        {
            Add(NewSymbol(instancePath, typeName, DataTypeCategory.Primitive, indexGroup, indexOffset, byteSize));
        }

        /// <summary>Adds an array of count elements of an IEC type, each elementSize bytes long.</summary>
        public void AddArray(string instancePath, string elementType, int elementSize, int count, long indexGroup, long indexOffset)
        {
            Symbol array = NewSymbol(instancePath, "ARRAY [0.." + (count - 1) + "] OF " + elementType, DataTypeCategory.Array, indexGroup, indexOffset, elementSize * count);
            for (int i = 0; i < count; i++)
                array.SubSymbols.Add(NewSymbol(instancePath + "[" + i + "]", elementType, DataTypeCategory.Primitive, indexGroup, indexOffset + i * elementSize, elementSize));
            Add(array);
        }

        /// <summary>A changed symbol table raises AdsSymbolVersionChanged on every connected client, as a PLC does after a download.</summary>
        private void Add(Symbol symbol)
        {
            lock (symbols) symbols.Add(symbol);
            foreach (var client in Clients()) client.RaiseAdsSymbolVersionChanged();
        }

        /// <summary>Changes a value as the PLC program would; clients with a notification on it are told.</summary>
        public void SetValue(string instancePath, object value)
        {
            Symbol symbol = FindSymbol(instancePath) ?? throw new AdsErrorException("Symbol not found: " + instancePath);
            Store(symbol, value);
        }

        /// <summary>The bytes the PLC holds for a variable.</summary>
        public byte[] GetBytes(string instancePath)
        {
            Symbol symbol = FindSymbol(instancePath) ?? throw new AdsErrorException("Symbol not found: " + instancePath);
            lock (symbol) return (byte[])symbol.Bytes.Clone();
        }

        internal IEnumerable<ISymbol> Symbols()
        {
            lock (symbols) return symbols.ToList();
        }

        internal Symbol FindSymbol(string instancePath)
        {
            lock (symbols) return symbols.FirstOrDefault(s => s.InstancePath == instancePath);
        }

        internal void Write(long indexGroup, long indexOffset, object value)
        {
            Symbol symbol;
            lock (symbols) symbol = symbols.FirstOrDefault(s => s.IndexGroup == indexGroup && s.IndexOffset == indexOffset);
            if (symbol == null)
                throw new AdsErrorException("No symbol at " + indexGroup + ":" + indexOffset);
            Store(symbol, value);
        }

        internal void Attach(TcAdsClient client)
        {
            lock (clients) clients.Add(client);
        }

        internal void Detach(TcAdsClient client)
        {
            lock (clients) clients.Remove(client);
        }

        private TcAdsClient[] Clients()
        {
            lock (clients) return clients.ToArray();
        }

        private static Symbol NewSymbol(string instancePath, string typeName, DataTypeCategory category, long indexGroup, long indexOffset, int byteSize)
        {
            return new Symbol { InstancePath = instancePath, DataType = new DataType(typeName), Category = category, IndexGroup = indexGroup, IndexOffset = indexOffset, ByteSize = byteSize, Bytes = new byte[byteSize] };
        }

        /// <summary>Stores the value's bytes; a value of another size than the variable is refused.</summary>
        private void Store(Symbol symbol, object value)
        {
            byte[] bytes = ToBytes(value);
            if (value is string && bytes.Length < symbol.ByteSize)
                Array.Resize(ref bytes, symbol.ByteSize);
            if (bytes.Length != symbol.ByteSize)
                throw new AdsErrorException("Invalid size: " + bytes.Length + " bytes for " + symbol.InstancePath + " of " + symbol.ByteSize);
            lock (symbol)
            {
                if (bytes.SequenceEqual(symbol.Bytes)) return;
                symbol.Bytes = bytes;
            }
            foreach (var client in Clients()) client.SymbolChanged(symbol);
        }

        private static byte[] ToBytes(object value)
        {
            switch (value)
            {
                case bool b: return new[] { (byte)(b ? 1 : 0) };
                case byte b: return new[] { b };
                case sbyte b: return new[] { (byte)b };
                case short s: return BitConverter.GetBytes(s);
                case ushort s: return BitConverter.GetBytes(s);
                case int i: return BitConverter.GetBytes(i);
                case uint i: return BitConverter.GetBytes(i);
                case long l: return BitConverter.GetBytes(l);
                case float f: return BitConverter.GetBytes(f);
                case double d: return BitConverter.GetBytes(d);
                case string s: return Encoding.Latin1.GetBytes(s + "\0");
                case TimeSpan t: return BitConverter.GetBytes((uint)t.TotalMilliseconds);
                case DateTime d: return BitConverter.GetBytes((uint)(d - new DateTime(1970, 1, 1)).TotalSeconds);
                case Array a:
                    MemoryStream all = new MemoryStream();
                    foreach (object element in a)
                    {
                        byte[] part = ToBytes(element);
                        all.Write(part, 0, part.Length);
                    }
                    return all.ToArray();
                default: throw new ArgumentException("No PLC type for " + value?.GetType().Name);
            }
        }
    }
}
