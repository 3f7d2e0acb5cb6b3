namespace NortaVex
{
    /// <summary>
    /// The enumeration for the results of getting UserInfo
    /// </summary>
    public enum EnumUserInfoStatus
    {
        /// <summary>
        /// Fixed service codes; 10123 means the guid does not match the email.
        /// </summary>
        Successfull = 10120,
        UserEmailNull = 10121,

        UserGuidNull = 10122,

        UserGuidNotMatch = 10123,

        IncorrectEmail = 10124
    }
}
