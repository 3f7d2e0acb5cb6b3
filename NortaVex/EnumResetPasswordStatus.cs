namespace NortaVex
{
    /// <summary>
    /// The enumeration for reseting password
    /// </summary>
    public enum EnumResetPasswordStatus
    {
        /// <summary>
        /// Values are the service's codes, so each must stay fixed.
        /// </summary>
        EmailSent = 10160,

        EmailEmpty = 10161,

        UserAccountNotActivated = 10162,

        UnregisteredEmailAddress = 10163
    }
}
