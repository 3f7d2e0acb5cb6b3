/*
 * Keeps a list of share GUID strings on an Outlook mail item as JSON in a named MAPI string
 * property. Get and set swallow every exception, so a missing property or unreadable JSON reads as
 * an empty list and a failed write is silently dropped. AddShareGuid is a read-modify-write built
 * on the two.
 */
using Microsoft.Office.Interop.Outlook;
using Newtonsoft.Json;
using System.Collections.Generic;


namespace Alnovio.Extensions
{
    public static class MailItemExtensions
    {
        private const string SharedFilesHeaderProperty = "http://schemas.microsoft.com/mapi/string/{00020386-0000-0000-C000-000000000046}/X-Alnovio-Shared-Files";

        public static List<string> GetShareGuids(this MailItem mailItem)
        {
            List<string> guids = new List<string>();

            try
            {
                // If GetProperty or the deserialization throws, guids keeps the empty list created
                // above.
                guids = JsonConvert.DeserializeObject<List<string>>((string)mailItem.PropertyAccessor.GetProperty(SharedFilesHeaderProperty));
            }
            catch
            {  }
            
            return guids;
        }
        public static void SetShareGuids(this MailItem mailItem, List<string> guids)
        {
            try
            {
                mailItem.PropertyAccessor.SetProperty(SharedFilesHeaderProperty, JsonConvert.SerializeObject(guids));
            }
            catch
            {  }
        }

        public static void AddShareGuid(this MailItem mailItem, string shareGuid)
        {
            List<string> guids = MailItemExtensions.GetShareGuids(mailItem);
            // Duplicates are not checked, so adding the same GUID twice stores it twice.
            guids.Add(shareGuid);
            MailItemExtensions.SetShareGuids(mailItem, guids);
        }
    }
}
