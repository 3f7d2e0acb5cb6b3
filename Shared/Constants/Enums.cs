using System.ComponentModel;

namespace Shared.Constants
{
    public enum EnumUseAlnovioForLocalFiles
    {
        Always,
        NoAsk
    }

    public enum EnumInsertLinksIntoEmail
    {
        Enabled,
        NeverAsk
    }

    /// <summary>
    /// Values are the service's AccountTierCode.
    /// </summary>
    public enum EnumAccountTier
    {
        [PlanName("Free")]
        Free = 0,
        [PlanName("Team")]
        Team
    }

    /// <summary>
    /// Off, OnlyPeopleIChoose, Emails and Passkey are the names the saved settings use for the
    /// same choices.
    /// </summary>
    public enum EnumWhoCanView
    {
        [Description("Anyone with the link")]
        [AdditionalCheckboxText("Ask visitors for their email")]
        Anyone = 0,
        Off = Anyone,

        [Description("Only people I choose")]
        [AdditionalCheckboxText("Block forwarding")]
        SelectedEmails = 1,
        OnlyPeopleIChoose = SelectedEmails,
        Emails = SelectedEmails,

        [Description("Anyone with the passkey")]
        EmailTrackingLink = 2,
        Passkey = EmailTrackingLink
    }

    /// <summary>
    /// Automatic, Off, MacOnly and HighProtection are the names the saved settings use for the
    /// same choices.
    /// </summary>
    public enum EnumCopyProtection
    {
        [Description("View, print and download")]
        AllowDownload = 0,

        [Description("View and print")]
        BlockDownload = 1,
        Automatic = BlockDownload,

        [Description("View only")]
        [AdditionalCheckboxText("Apply watermark")]
        AllowPrintAndBlockDownload = 2,
        Off = AllowPrintAndBlockDownload,

        [Description("Secret")]
        [AdditionalCheckboxText("Apply watermark")]
        [WarningText("Recipients need to download the Alnovio app and log in to view.")]
        Secret = 3,
        MacOnly = Secret,
        HighProtection = Secret
    }

    /// <summary>
    /// Off, SelfDestruct and ExpiryDate are the names the saved settings use for the same choices.
    /// </summary>
    public enum EnumExpiry
    {
        [Description("Never expire")]
        NeverExpire = 0,
        Off = NeverExpire,

        [Description("Destroy after time")]
        DestroyAfterTime = 1,
        SelfDestruct = DestroyAfterTime,

        [Description("Expire on date")]
        ExpireOnDate = 2,
        ExpiryDate = ExpireOnDate
    }

    public enum EnumShareTimeUnits
    {
        [Description("minutes")]
        [ShareTimeUnitMinimum(1)]
        [ShareTimeUnitMaximum(1440)]
        [TotalSeconds(60)]
        Minutes,

        [Description("days")]
        [ShareTimeUnitMinimum(1)]
        [ShareTimeUnitMaximum(365)]
        [TotalSeconds(86400)]
        Days
    }

    public enum EnumFilterMode
    {
        [Description("All")]
        All,
        [Description("Sent")]
        Sent
    }

    /// <summary>
    /// The service's status codes the add-in checks (see NortaVex's status enums).
    /// </summary>
    public enum EnumStatusCodes
    {
        ShareRemoved = 10260,
        ShareUpdated = 10270,
        SharedFileDetailsRetrieved = 10480,
        ShareOptionsEdited = 12600
    }
}
