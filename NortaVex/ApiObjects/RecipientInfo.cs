/*
 * Per-recipient counters for a shared file and the two replies that carry them.
 * SharedFileDetailsResponse lists the recipients next to the share and its totals, and
 * RecipientStatisticsResponse lists the TrackInfo records for one recipient of a share.
 */
using System.Collections.Generic;

namespace NortaVex.ApiObjects
{
    public class RecipientInfo
    {
        public string RecipientUserEmail { get; set; }
        public string RecipientUserGuid { get; set; }
        public string RecipientFirstName { get; set; }
        public string RecipientLastName { get; set; }
        public long RecipientTotalViewCount { get; set; }
        public long RecipientTotalPrintCount { get; set; }
        public long RecipientTotalDownloadCount { get; set; }
        public long RecipientTotalViewSeconds { get; set; }

        /// <summary>
        /// True when any of the view, print or download counts is positive; view seconds are
        /// ignored. For example, 0 views, 0 prints and 1 download gives true, and a recipient with
        /// only RecipientTotalViewSeconds set gives false.
        /// </summary>
        public bool HasStatistics
        {
            get
            {
                return RecipientTotalDownloadCount + RecipientTotalPrintCount + RecipientTotalViewCount > 0;
            }
        }
    }

    public class RecipientStatisticsResponse : BaseResponse
    {
        public List<TrackInfo> Tracks { get; set; }

        public RecipientStatisticsResponse()
        {
            Tracks = new List<TrackInfo>();
        }
    }

    public class SharedFileDetailsResponse : BaseResponse
    {
        public List<RecipientInfo> Recipients { get; set; }
        public ShareInfo Share { get; set; }
        public TrackDetails TrackDetails { get; set; }

        public SharedFileDetailsResponse()
        {
            Recipients = new List<RecipientInfo>();
        }
    }
}
