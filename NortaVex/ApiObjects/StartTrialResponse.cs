/*
 * Reply to a trial start; User is pre-created for failed calls.
 */
namespace NortaVex.ApiObjects
{
    public class StartTrialResponse : BaseResponse
    {
        public UserInfo User { get; set; }

        public StartTrialResponse()
        {
            User = new UserInfo();
        }
    }
}
