namespace NortaVex.ApiObjects
{
    /// <summary>
    /// The APIobject encapsulating the object returned when
    /// requesting for information
    /// </summary>
    public class UserInfoResponse:BaseResponse
    {
        public string AccessToken { get; set; }

        public UserInfo User { get; set; }

        public UserInfoResponse() : base()
        {
            // Created here so User is never null on a new response, even if the JSON has no user
            // object.
            User = new UserInfo();
        }
    }
}
