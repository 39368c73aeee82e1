/*
 * User access levels, numbered upward from None (0) to Admin (4).
 */
namespace ObjectLibrary
{
    public enum UserLevels
    {
        None,
        Operator,        
        Technical,
        Technologist,
        Admin,
    }
}
