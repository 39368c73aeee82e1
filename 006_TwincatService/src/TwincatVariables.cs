/*
 * Struct for one registered PLC symbol: its name and type, index group and offset, notification
 * handle and buffer, and last decoded value. Copies share the same dataStream.
 */
using TwinCAT.Ads;
using TwinCAT.Ads.ValueAccess;
using TwinCAT.Ads.TypeSystem;
using TwinCAT.TypeSystem;

namespace TwincatService
{
    public struct TwincatVariables
    {        
        public string VariableName;
        public string VariableType;
        public long IndexGroup;
        public long IndexOffset;
        public int DataSize;
        public TwinCAT.TypeSystem.DataTypeCategory Category;
        public int NumberOfSymbols;
        public object Data;
        public int Handle;
        public AdsStream dataStream;
    }
}
