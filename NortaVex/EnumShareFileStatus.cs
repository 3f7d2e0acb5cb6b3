namespace NortaVex
{
    /// <summary>
    /// The enumeration for the results of the FileShare operation
    /// </summary>
    public enum EnumShareFileStatus
    {
        /// <summary>
        /// Values must equal the service's numeric codes; results with unlisted codes, such as
        /// 10207, still cast but match no name.
        /// </summary>
        Successfull = 10200,

        ShareRequestNull = 10201,

        ShareDocumentPathOrURLNull = 10202,

        RecipientEmailNull = 10203,

        SenderEmailNull = 10204,

        SenderGuidNull = 10205,

        ExpiryDateWrong = 10206,

        ShareDocumentError = 10209,

        UsageQuotaExceeded = 10210
    }
}
