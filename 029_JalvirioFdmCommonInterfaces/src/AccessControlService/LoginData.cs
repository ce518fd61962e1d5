/*
 * Holds a user id and password pair, both set once by the constructor and read-only afterwards.
 */
namespace Jalvirio.Fdm.Common.Interfaces.AccessControlService
{
    public class LoginData
    {        
        public string UserId { get; private set; }

        public string Password { get; private set; }

        public LoginData(string userId, string password)
        {
            UserId = userId;
            Password = password;
        }
    }
}
