namespace NortaVex
{
    /// <summary>
    /// The enumeration for the results of requesting for share file details
    /// </summary>
    public enum EnumSharedFileDetailsStatus
    {
        /// <summary>
        /// Values come from the service and must stay as numbered.
        /// </summary>
        Successfull = 10480,

        ShareGuidNull = 10481,

        UserGuidNull = 10482,

        NoShareRecords = 10483
    }
}
