namespace NortaVex
{
    /// <summary>
    /// The enumeration for the results of the update share options
    /// </summary>
    public enum EnumUpdateShareOptionsStatus
    {
        /// <summary>
        /// Codes 12600 to 12605 must match the service; 12605 reports a failed update.
        /// </summary>
        Successfull = 12600,

        ShareGuidNull = 12601,

        ShareRecordNotFound = 12602,

        ShareRecordNotActive = 12603,

        WrongExpiryDate = 12604,

        UpdatingShareOptionsFailed = 12605



    }
}
