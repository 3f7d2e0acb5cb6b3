/*
 * Login request body; Credentials holds the string that Login builds from the login and the
 * password.
 */
namespace NortaVex.ApiObjects
{
    public class LoginRequest
    {
        public string Credentials { get; set; }
        public string AppPlatform { get; set; }
        public string AppVersion { get; set; }
        public string Device { get; set; }
    }
}
