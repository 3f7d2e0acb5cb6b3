/*
 * A share as the service returns it, used by several replies. ShareStatus starts as "" so it is
 * not null by default, while ShareOptions stays null unless the JSON supplies it.
 */
using System;
using System.Collections.Generic;

namespace NortaVex.ApiObjects
{
    public class ShareInfo
    {
        public string ShareGuid { get; set; }
        public string UserGuid { get; set; }
        public string DocumentPath { get; set; }
        public string DocumentUrl { get; set; }
        public string ShareUrl { get; set; }
        public string LinkMessage { get; set; }
        public string ShareStatus { get; set; }
        public DateTime ShareTime { get; set; }
        public long TotalViewedCount { get; set; }
        public long DestructSeconds { get; set; }
        public DateTime ExpiryDate { get; set; }
        public List<string> ShareOptions { get; set; }

        public ShareInfo()
        {
            ShareStatus = "";
        }
    }
}
