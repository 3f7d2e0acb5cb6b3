/*
 * Password change body; the client sends the new password in Status.
 */
namespace NortaVex.ApiObjects
{
    public class UpdatePasswordRequest
    {
        public string Email { get; set; }
        public string Password { get; set; }
        public string Status { get; set; }
    }
}
