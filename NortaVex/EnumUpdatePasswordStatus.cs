namespace NortaVex
{
    /// <summary>
    /// The enumeration for updating PAssowrd operation
    /// </summary>
    public enum EnumUpdatePasswordStatus
    {
        /// <summary>
        /// Numbers must equal the service's codes for casting to work.
        /// </summary>
        UpdatedSuccessfully = 10180,

        EmailEmpty = 10181,

        PasswordIsNull = 10182,

        IncorrectUserPassword = 10183,

        UnregisteredEmailAddress = 10184
    }
}
