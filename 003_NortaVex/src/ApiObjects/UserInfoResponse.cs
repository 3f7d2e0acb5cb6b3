namespace NortaVex.ApiObjects
{
    /// <summary>
    /// User and Trial are pre-created so callers can read them on failure.
    /// </summary>
    public class UserInfoResponse : BaseResponse
    {
        public UserInfo User { get; set; }
        public TrialStatusInfo Trial { get; set; }

        public UserInfoResponse()
        {
            User = new UserInfo();
            Trial = new TrialStatusInfo();
        }
    }
}
