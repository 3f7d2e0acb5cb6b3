namespace NortaVex.ApiObjects
{
    /// <summary>
    /// AccessToken is the bearer token used to construct NortaVexClient.
    /// </summary>
    public class LoginResponse : BaseResponse
    {
        public string AccessToken { get; set; }
        public UserInfo User { get; set; }
        public HashInfo Hash { get; set; }

        public LoginResponse()
        {
            User = new UserInfo();
            Hash = new HashInfo();
        }
    }
}
