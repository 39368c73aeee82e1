/*
 * Carries a value for one variable of one named device, typed only as object.
 */
using Prism.Events;

namespace ObjectLibrary
{
    public class DataChangeEvent
    {
        public string DeviceName { get; set; }
        public string VariableName { get; set; }
        public object Data {get;set;}
    }
}
