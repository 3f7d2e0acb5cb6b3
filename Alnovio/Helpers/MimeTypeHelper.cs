using System.Web;

namespace Alnovio.Helpers
{
    public static class MimeTypeHelper
    {
        /// <summary>
        /// Decided by the file name's extension, for example "a.PDF" or "b.png" give true.
        /// </summary>
        public static bool IsPDFOrImage(string fileName)
        {
            var mimeType = MimeMapping.GetMimeMapping(fileName);
            return mimeType == "application/pdf" || mimeType.StartsWith("image/");
        }
    }
}
