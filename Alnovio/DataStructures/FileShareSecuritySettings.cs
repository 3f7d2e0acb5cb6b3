/*
 * Holds the security options for a file share. Its equality compares a dependent field only when
 * the governing mode makes that field matter. Settings keeps one instance and saves it as XML, and
 * a property change there is skipped when this Equals reports equal. The hash code uses only the
 * three mode enums. Equal objects always agree on those enums, so the hash stays consistent with
 * Equals.
 */
using Constants = Shared.Constants;
using Shared.Helpers;
using System;


namespace Alnovio.DataStructures
{
    public class FileShareSecuritySettings
    {
        public Constants.EnumWhoCanView WhoCanView { get; set; }
        public bool WhoCanViewChecked { get; set; }

        public Constants.EnumCopyProtection CopyProtection { get; set; }
        public bool CopyProtectionChecked { get; set; }

        public Constants.EnumExpiry Expiry { get; set; }
        public long DestructSeconds { get; set; }
        public DateTime ExpiryDate { get; set; }

        public string PresetName { get; set; }

        /// <summary>
        /// Defaults: viewing Off, copy protection Automatic, expiry Off, 60 destruct seconds, and
        /// an expiry date one day after creation.
        /// </summary>
        public FileShareSecuritySettings()
        {
            WhoCanView = Constants.EnumWhoCanView.Off;
            CopyProtection = Constants.EnumCopyProtection.Automatic;
            Expiry = Constants.EnumExpiry.Off;
            DestructSeconds = 60;
            ExpiryDate = DateTime.Now.AddDays(1);
        }

        /// <summary>
        /// Each mode is compared first. Once result is false it stays false, because later steps
        /// only AND into it. PresetName is never compared. Example: both objects have Expiry Off
        /// but DestructSeconds of 60 and 300; neither expiry branch runs, so they are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            FileShareSecuritySettings other = obj as FileShareSecuritySettings;
            
            if (other == null)
            {
                return false;
            }
            
            bool result = true;

            result &= CompareHelper.CompareItems(WhoCanView, other.WhoCanView);

            if (result)
            {
                // The Checked flag counts only when WhoCanView is Off or OnlyPeopleIChoose. With
                // any other mode, differing flags do not affect equality.
                if (WhoCanView == Constants.EnumWhoCanView.Off || WhoCanView == Constants.EnumWhoCanView.OnlyPeopleIChoose)
                {
                    result &= CompareHelper.CompareItems(WhoCanViewChecked, other.WhoCanViewChecked);
                }
            }

            result &= CompareHelper.CompareItems(CopyProtection, other.CopyProtection);

            if (result)
            {
                // Likewise, CopyProtectionChecked counts only for the Off and MacOnly modes.
                if (CopyProtection == Constants.EnumCopyProtection.Off || CopyProtection == Constants.EnumCopyProtection.MacOnly)
                {
                    result &= CompareHelper.CompareItems(CopyProtectionChecked, other.CopyProtectionChecked);
                }
            }

            result &= CompareHelper.CompareItems(Expiry, other.Expiry);

            // At most one of the next two checks runs, since Expiry holds a single value. Only
            // SelfDestruct compares seconds, and only ExpiryDate compares the date.
            if (result && Expiry == Constants.EnumExpiry.SelfDestruct)
            {
                result &= CompareHelper.CompareItems(DestructSeconds, other.DestructSeconds);
            }

            if (result && Expiry == Constants.EnumExpiry.ExpiryDate)
            {
                result &= CompareHelper.CompareItems(ExpiryDate, other.ExpiryDate);
            }
            
            return result;
        }

        public override int GetHashCode()
        {
            return WhoCanView.GetHashCode() ^ CopyProtection.GetHashCode() ^ Expiry.GetHashCode();
        }
    }
}
