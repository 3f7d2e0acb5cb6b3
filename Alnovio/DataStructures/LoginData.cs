/*
 * Holds an email and password pair, both starting as null.
 */
namespace Alnovio.DataStructures
{
    public class LoginData
    {
        public string Email { get; set; }
        public string Password { get; set; }

        public LoginData()
        {
        }
    }
}
