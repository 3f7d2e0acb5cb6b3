namespace NortaVex
{
    /// <summary>
    /// The enumeration for the results of requesting for shared file records
    /// </summary>
    public enum EnumShareRecordsStatus
    {
        /// <summary>
        /// Only two codes are listed; any other reply value matches no name.
        /// </summary>
        Successfull = 10220,

        NoShareRecords = 10224
    }
}
