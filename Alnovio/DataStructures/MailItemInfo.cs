/*
 * Describes a mail item: whether it is in the sent folder, plus its ShareGuids, starting as an
 * empty list.
 */
using System.Collections.Generic;


namespace Alnovio.DataStructures
{
    public class MailItemInfo
    {
        public bool IsSentFolder { get; set; }
        public List<string> ShareGuids { get; set; }

        public MailItemInfo()
        {
            ShareGuids = new List<string>();
        }
    }
}
