namespace NortaVex.ApiObjects
{
    /// <summary>
    /// The APIobject encapsulating the object returned when
    /// requesting for information.
    /// User and Trial are pre-created so callers can read them on failure.
    /// </summary>
    public class UserInfoResponse : BaseResponse
    {
        public string AccessToken { get; set; }

        public UserInfo User { get; set; }
        public TrialStatusInfo Trial { get; set; }

        public UserInfoResponse() : base()
        {
            // Created here so User is never null on a new response, even if the JSON has no user
            // object.
            User = new UserInfo();
            Trial = new TrialStatusInfo();
        }
    }
}
