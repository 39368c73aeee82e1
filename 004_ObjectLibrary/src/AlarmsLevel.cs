/*
 * Alarm severity levels, numbered upward from Unknown (0) to Error (3).
 */
namespace ObjectLibrary
{
    public enum AlarmsLevel
    {
        Unknown,
        Information,
        Warning,
        Error,
    }
}
