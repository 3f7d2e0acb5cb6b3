using System;
using Alnovio.DataStructures;
using Shared.Constants;
using Shared.Extensions;
using Shared.Helpers;

namespace Alnovio.ViewModels
{
    /// <summary>
    /// The share settings the links are about to be inserted with, as lines of text; a line that
    /// does not apply is empty.
    /// </summary>
    public class InsertBeforeSendMessageViewModel : ViewModelBase
    {
        private readonly FileShareSecuritySettings _settings;

        public InsertBeforeSendMessageViewModel(FileShareSecuritySettings settings)
        {
            _settings = settings;
        }

        public string Header
        {
            get { return "Links to your files will be inserted and the mail sent with these settings:"; }
        }

        public string PresetText
        {
            // An empty or null preset name gives an empty line rather than a bare "Preset: ".
            get { return string.IsNullOrEmpty(_settings.PresetName) ? "" : "Preset: {0}".Apply(_settings.PresetName); }
        }

        public string WhoCanViewText
        {
            get { return "Who can view: {0}".Apply(EnumHelper.GetDescription(_settings.WhoCanView)); }
        }

        public string WhoCanViewCheckboxText
        {
            // Empty unless the box is ticked; then it is the AdditionalCheckboxText attribute text
            // of the chosen member, or empty if that member has none.
            get { return CheckboxText(_settings.WhoCanView, _settings.WhoCanViewChecked); }
        }

        public string CopyProtectionText
        {
            get { return "Copy protection: {0}".Apply(EnumHelper.GetDescription(_settings.CopyProtection)); }
        }

        public string CopyProtectionCheckboxText
        {
            get { return CheckboxText(_settings.CopyProtection, _settings.CopyProtectionChecked); }
        }

        public string ExpiryText
        {
            get { return "Expiry: {0}".Apply(EnumHelper.GetDescription(_settings.Expiry)); }
        }

        public string ExpiryInfoText
        {
            get
            {
                // Only self-destruct and a fixed date have a detail to show; every other expiry
                // mode gives an empty line.
                switch (_settings.Expiry)
                {
                    case EnumExpiry.SelfDestruct:
                        // DestructSeconds is a count of seconds, e.g. 3600 becomes a one-hour span
                        // before it is formatted.
                        return "After {0}".Apply(TimeSpan.FromSeconds(_settings.DestructSeconds).ToPrettyFormat(false));
                    case EnumExpiry.ExpiryDate:
                        return "On {0}".Apply(_settings.ExpiryDate.ToAlnovioDisplayDateTimeString());
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// TEnum has no constraint, so this accepts any value that EnumHelper.GetAttributeValue
        /// accepts.
        /// </summary>
        private static string CheckboxText<TEnum>(TEnum value, bool isChecked)
        {
            return isChecked ? EnumHelper.GetAttributeValue(value, typeof(AdditionalCheckboxText), "") : "";
        }
    }
}
