/*
 * Body for an account name update, and its reply. The client lower-cases Email, and the reply's
 * User is pre-created, so it is present even when the call fails.
 */
namespace NortaVex.ApiObjects
{
    public class UpdateAccountDetailsRequest
    {
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }

    public class UpdateAccountDetailsResponse : BaseResponse
    {
        public UserInfo User { get; set; }

        public UpdateAccountDetailsResponse()
        {
            User = new UserInfo();
        }
    }
}
