namespace NortaVex
{
    /// <summary>
    /// The enumeration for the results of the ShareEnable operation
    /// </summary>
    public enum EnumEnableShareStatus
    {
        /// <summary>
        /// Parallels the disable codes, offset by ten; values must match the service.
        /// </summary>
        Successfull = 10270,

        ShareGuidNull = 10271,

        UserGuidNull = 10272,

        UnableToEnableAccess = 10273,

        SenderNotFound = 10274,

        FileIsExpired = 10275
    }
}
