/*
 * Aggregate counters for one share, carried in SharedFileDetailsResponse.TrackDetails. Every count
 * is a long and is zero when the JSON omits it.
 */
namespace NortaVex.ApiObjects
{
    public class TrackDetails
    {
        public string ShareGuid { get; set; }
        public string UserEmail { get; set; }
        public string DocumentPath { get; set; }
        public long TotalViewCount { get; set; }
        public long TotalPrintCount { get; set; }
        public long TotalDownloadCount { get; set; }
        public long TotalViewSeconds { get; set; }
        public long TotalRecipientsCount { get; set; }
        public long TotalRecipientsViewed { get; set; }
    }
}
