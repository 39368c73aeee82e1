/*
 * Carries a user name together with that user's UserLevels value.
 */
namespace ObjectLibrary
{
    public class UserChangeEvent
    {
        public string UserName { get; set; }
        public UserLevels userLevels { get; set; }
    }
}
