namespace NortaVex
{
    /// <summary>
    /// The enumeration for the results of the ShareDisable operation
    /// </summary>
    public enum EnumDisableShareStatus
    {
        /// <summary>
        /// Parallels the enable codes, offset by ten; each value must match the service.
        /// </summary>
        Successfull = 10260,

        ShareGuidNull = 10261,

        UserGuidNull = 10262,

        UnableToDisableAccess = 10263,

        SenderNotFound = 10264,

        FileIsExpired = 10265
    }
}
