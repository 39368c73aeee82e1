/*
 * Links a device's read variable and description to an integer Value.
 */
namespace ObjectLibrary
{
    public class JournalValue
    {
        public string ReadVariable { get; set; }
        public string Description { get; set; }
        public string DeviceName { get; set; }
        public int Value { get; set; }
    }
}
