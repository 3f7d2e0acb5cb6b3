namespace NortaVex
{
    /// <summary>
    /// Enumeration for the results of the login operation
    /// </summary>
    public enum EnumLoginStatus
    {
        /// <summary>
        /// Each value equals the code the service returns; reordering is harmless, but changing a
        /// number breaks matching.
        /// </summary>
        Successfull=10000,

        IncorrectEmailOrPassword=10001,

        EmptyCredentials=10002,

        InvalidCredentials=10003,

        AccountNotActivated=10004,

        UserNotRegistered=10005,

        InvalidTokens=10008,

        UnauthorizedClient = 10009
    }
}
