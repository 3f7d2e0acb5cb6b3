/*
 * Cursor paging of shares. A reply's LastShareGuid and LastShareTime are sent back as ShareGuid
 * and ShareTime in the next request, and SharePageSize sets the page length.
 */
using System.Collections.Generic;

namespace NortaVex.ApiObjects
{
    public class ShareRecordsRequest
    {
        public string ShareGuid { get; set; }
        public string ShareTime { get; set; }
        public long SharePageSize { get; set; }
    }

    public class ShareRecordsResponse : BaseResponse
    {
        public string LastShareGuid { get; set; }
        public string LastShareTime { get; set; }
        public List<ShareInfo> Shares { get; set; }
        public long SharesCount { get; set; }

        public ShareRecordsResponse()
        {
            Shares = new List<ShareInfo>();
        }
    }
}
