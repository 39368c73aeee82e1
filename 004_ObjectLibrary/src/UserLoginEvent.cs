/*
 * Holds a user name and password pair, both as plain strings.
 */
using Prism.Events;

namespace ObjectLibrary
{
    public class UserLoginEvent 
    {
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
