/*
 * Bundles a target Device, a variable name, a UserLevels value and an untyped object Value for a
 * write.
 */
namespace ObjectLibrary
{
    public class WriteDataChangeEvent
    {
        public Device device { get; set; }
        public string VariableName { get; set; }
        public UserLevels userLevel { get; set; }
        public object Value { get; set; }
    }
}
