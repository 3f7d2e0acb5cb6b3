/*
 * Password reset request body; the client lower-cases Email before sending it.
 */
namespace NortaVex.ApiObjects
{
    public class ResetPasswordRequest
    {
        public string Email { get; set; }
    }
}
