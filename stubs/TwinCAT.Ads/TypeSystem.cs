// Stand-in for the Beckhoff ADS client 4.x: the symbol table of the simulated target, as TwincatDevice
// loads it.
using System.Collections.Generic;
using TwinCAT.Ads.ValueAccess;
using TwinCAT.TypeSystem;

namespace TwinCAT.TypeSystem
{
    public enum DataTypeCategory
    {
        Unknown,
        Primitive,
        Array,
        Struct,
        String,
    }

    public enum SymbolsLoadMode
    {
        Flat,
        VirtualTree,
    }

    public interface ISymbol
    {
        string InstancePath { get; }
    }

    public interface ISymbolLoader
    {
        IEnumerable<ISymbol> Symbols { get; }
    }

    /// <summary>Accepted; the simulated target always gives its flat symbol table.</summary>
    public class SymbolLoaderSettings
    {
        public SymbolLoaderSettings(SymbolsLoadMode mode, ValueAccessMode valueAccessMode)
        {
        }
    }
}

namespace TwinCAT.Ads.TypeSystem
{
    /// <summary>An IEC type; ToString gives its name, such as INT.</summary>
    public class DataType
    {
        public DataType(string name) { Name = name; }

        public string Name { get; private set; }

        public override string ToString() { return Name; }
    }

    /// <summary>A variable of the target: primitive, or an array with one sub-symbol per element.</summary>
    public class Symbol : ISymbol
    {
        public string InstancePath { get; internal set; }
        public DataType DataType { get; internal set; }
        public DataTypeCategory Category { get; internal set; }
        public long IndexGroup { get; internal set; }
        public long IndexOffset { get; internal set; }
        public int ByteSize { get; internal set; }
        public int Size { get { return ByteSize; } }
        public List<Symbol> SubSymbols { get; } = new List<Symbol>();
        internal byte[] Bytes;
    }

    public static class SymbolLoaderFactory
    {
        public static ISymbolLoader Create(TcAdsClient client, SymbolLoaderSettings settings)
        {
            return new SymbolLoader(client.Target());
        }

        private class SymbolLoader : ISymbolLoader
        {
            private readonly SimulatedTarget target;

            public SymbolLoader(SimulatedTarget target) { this.target = target; }

            public IEnumerable<ISymbol> Symbols { get { return target.Symbols(); } }
        }
    }
}
