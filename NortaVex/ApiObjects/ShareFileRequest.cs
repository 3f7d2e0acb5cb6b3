/*
 * Request body for sharing a document, and the reply carrying the resulting share.
 * NortaVexClient.ShareFile overwrites Source, DocumentPath and DocumentUrl, so callers fill in the
 * other fields. ShareOptions starts as an empty array, so an unfilled request serializes it as []
 * rather than null.
 */
namespace NortaVex.ApiObjects
{
    public class ShareFileRequest
    {
        public string Source { get; set; }

        public string DocumentPath { get; set; }

        public string DocumentUrl { get; set; }

        public long DestructSeconds { get; set; }

        public string ExpiryDate { get; set; }

        public string Message { get; set; }

        public string MimeType { get; set; }

        public string RecipientEmails { get; set; }

        public string[] ShareOptions { get; set; }

        public string SourceTokens { get; set; }

        public ShareFileRequest()
        {
            this.ShareOptions = new string[0];
        }
    }

    public class ShareFileResponse : BaseResponse
    {
        public ShareInfo Share { get; set; }

        public ShareFileResponse()
        {
            Share = new ShareInfo();
        }
    }
}
