namespace NortaVex
{
    /// <summary>
    /// The enumeration for getting Shared File Statistics
    /// </summary>
    public enum EnumSharedFileStatisticsStatus
    {
        /// <summary>
        /// Fixed numeric codes from the service; do not renumber.
        /// </summary>
        Successfull = 10450,

        ShareGuidNull = 10451,

        RecipientGuidNull = 10452
    }
}
