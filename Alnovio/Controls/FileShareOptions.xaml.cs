/*
 * A WPF control for choosing who can view a share, its copy protection and its expiry. It converts
 * those choices to and from the saved FileShareSecuritySettings, server ShareInfo option strings,
 * team preset UIInfo rules and the UploadFilesData option list. Each loader sets the controls
 * while _isOptionsLoading is true, then stores a GetSecuritySettings snapshot.
 * HandleOptionsChanged compares later state against that snapshot before raising OptionsChanged.
 * For team-tier accounts, presets are fetched into ShareFilesModeCombo; choosing one applies its
 * rules and may lock combos, and SelectSuitablePreset scores presets against an existing share.
 */
using Alnovio.DataStructures;
using Alnovio.Helpers;
using Alnovio.ViewModels;
using NortaVex.ApiObjects;
using Shared.Constants;
using Shared.Dialogs;
using Shared.Extensions;
using Shared.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Alnovio.Controls
{
    public partial class FileShareOptions : ControlBase
    {
        #region Events

        /// <summary>
        /// Raised by HandleOptionsChanged, only when the current settings differ from the last
        /// loaded snapshot and no load is running.
        /// </summary>
        public event EventHandler OptionsChanged;
        /// <summary>
        /// Raised when the chosen mode item carries a TeamPresetInfo tag, before that preset's
        /// settings are applied.
        /// </summary>
        public event EventHandler PresetSelected;

        #endregion Events

        #region Exclusion Fields

        /// <summary>
        /// Who-can-view choices mapped to copy-protection values that LoadCopyProtectionCombo drops
        /// from its list; with Anyone or EmailTrackingLink chosen, Secret is not offered. Choices
        /// missing from the map yield a null exclusion list through SafeGetValue.
        /// </summary>
        private Dictionary<EnumWhoCanView, List<EnumCopyProtection>> _excludeWhoCanViewCopyProtectionValues =
            new Dictionary<EnumWhoCanView, List<EnumCopyProtection>>()
            {
                { EnumWhoCanView.Anyone, new List<EnumCopyProtection>() { EnumCopyProtection.Secret } },
                { EnumWhoCanView.EmailTrackingLink, new List<EnumCopyProtection>() { EnumCopyProtection.Secret } }
            };

        #endregion Exclusion Fields

        #region Fields

        /// <summary>
        /// Baseline stored at the end of every LoadShareSettings overload. While it is null,
        /// HandleOptionsChanged raises nothing.
        /// </summary>
        private FileShareSecuritySettings _oldFileShareSecuritySettings;
        /// <summary>
        /// Option strings carried from the chosen preset into GetShareOptions. Only a preset's
        /// "showonViewer:" entry is kept. The list is replaced on every mode selection, so choosing
        /// a non-preset item empties it.
        /// </summary>
        private List<string> _predefinedShareOptions = new List<string>();

        /// <summary>
        /// While true, the change handlers still call HandleOptionsChanged, but it returns without
        /// comparing anything.
        /// </summary>
        private bool _isOptionsLoading;
        /// <summary>
        /// Backing field for TeamSettingsLoading; set it through the property so the dependent
        /// visibilities get notified.
        /// </summary>
        private bool _isTeamSettingsLoading;

        #endregion Fields

        #region Constructors

        public FileShareOptions()
        {
            InitializeComponent();

            // Lets the XAML bind to this control's own computed properties, such as the
            // visibilities, checkbox texts and time-unit bounds.
            DataContext = this;

            // The combos are filled from the saved settings before any handler below is attached,
            // so this first population raises no OptionsChanged.
            LoadWhoCanViewCombo(Settings.Instance.ShareSecuritySettings.WhoCanView);
            // LoadCopyProtectionCombo reads WhoCanViewCombo's selection to pick its exclusions, so
            // it has to run after the who-can-view combo is loaded.
            LoadCopyProtectionCombo(Settings.Instance.ShareSecuritySettings.CopyProtection);

            ExpiryCombo.LoadFromEnum(EnumExpiry.NeverExpire);
            ShareTimeUnits.LoadFromEnum(EnumShareTimeUnits.Minutes);

            // Also stores the first baseline snapshot that later changes are compared against.
            LoadShareSettings(Settings.Instance.ShareSecuritySettings);

            // A fixed pattern and the invariant culture keep month names and AM/PM text from
            // following the user's locale.
            ExpiryDateTime.Format = Xceed.Wpf.Toolkit.DateTimeFormat.Custom;
            ExpiryDateTime.FormatString = "MMM d, yyyy h:mm tt";

            ExpiryDateTime.TimeFormat = Xceed.Wpf.Toolkit.DateTimeFormat.Custom;
            ExpiryDateTime.TimeFormatString = "h:mm tt";

            ExpiryDateTime.CultureInfo = System.Globalization.CultureInfo.InvariantCulture;

            // A disabled control gets no date range, default amount or handlers. It only shows
            // values and never raises OptionsChanged.
            if (this.IsEnabled)
            {
                // The earliest allowed expiry, and the default, is one day after construction
                // time; the latest is three years after. Both are fixed when the control is built.
                ExpiryDateTime.Value = ExpiryDateTime.Minimum = DateTime.Now.AddDays(1);
                ExpiryDateTime.Maximum = DateTime.Now.AddYears(3);
                ShareTimeAmount.Value = 1;

                // A who-can-view change rebuilds the copy-protection list first, because the
                // excluded values depend on who can view.
                WhoCanViewCombo.SelectionChanged += (s, e) =>
                {
                    LoadCopyProtectionCombo();
                    HandleOptionsChanged();

                    // WhoCanViewCombo.SelectionChanged => CopyProtectionCombo.SelectionChanged => HandleOptionsChanged
                    NotifyPropertyChanged("WhoCanViewCheckBoxVisibility",
                        "WhoCanViewCheckBoxText",
                        "WhoCanViewPasskeyVisibility",
                        "CopyProtectionItemsSource");
                };
                // Changing copy protection can show or hide the extra checkbox and warning, so
                // their texts and visibilities are refreshed.
                CopyProtectionCombo.SelectionChanged += (s, e) =>
                {
                    HandleOptionsChanged();
                    NotifyPropertyChanged("CopyProtectionCheckBoxVisibility",
                        "CopyProtectionCheckBoxText",
                        "CopyProtectionWarningVisibility",
                        "CopyProtectionWarningText");
                };
                // The expiry kind decides whether the duration inputs or the date picker are
                // shown.
                ExpiryCombo.SelectionChanged += (s, e) =>
                {
                    HandleOptionsChanged();
                    NotifyPropertyChanged("ExpiryTimeVisibility", "ExpiryDatePickerVisibility");
                };
                // Each time unit carries its own minimum and maximum attributes, so the amount
                // bounds are rebound on a unit change.
                ShareTimeUnits.SelectionChanged += (s, e) =>
                {
                    HandleOptionsChanged();
                    NotifyPropertyChanged("TimeUnitMinimum", "TimeUnitMaximum");
                };
                ShareTimeAmount.ValueChanged += (s, e) => { HandleOptionsChanged(); };
                ExpiryDateTime.ValueChanged += (s, e) => { HandleOptionsChanged(); };
                WhoCanViewCheckbox.Checked += (s, e) => { HandleOptionsChanged(); };
                WhoCanViewCheckbox.Unchecked += (s, e) => { HandleOptionsChanged(); };
                CopyProtectionCheckBox.Checked += (s, e) => { HandleOptionsChanged(); };
                CopyProtectionCheckBox.Unchecked += (s, e) => { HandleOptionsChanged(); };

                // The preset handler is attached only here. SelectSuitablePreset detaches it for a
                // while and then reattaches it.
                ShareFilesModeCombo.SelectionChanged += ShareFilesModeCombo_SelectionChanged;
            }

            // IsPresetEnabled is read while TeamSettingsLoading is still false. It requires an
            // enabled control and a Team-tier account.
            if (IsPresetEnabled)
            {
                // Setting this to true collapses the settings grid and the preset selector until
                // the callback below clears it.
                TeamSettingsLoading = true;
                CallUiAction(() => RetrievingTeam.Visibility = Visibility.Visible);

                // The callback changes the UI only through CallUiAction. It clears the loading
                // flag before looking at the result status.
                Helpers.AlnovioActionsHelper.GetTeamPresets((data) =>
                {
                    TeamSettingsLoading = false;
                    CallUiAction(() => RetrievingTeam.Visibility = Visibility.Collapsed);

                    if (data.Status.StatusCode == 40800) // ok
                    {
                        CallUiAction(() =>
                        {
                            // Presets are added in ascending Order. Selecting index 0 fires
                            // ShareFilesModeCombo_SelectionChanged, which applies the first preset
                            // and raises PresetSelected.
                            foreach (var preset in data.Presets.OrderBy((x) => x.Order))
                            {
                                ShareFilesModeCombo.Items.Add(new ComboBoxItem() { Content = preset.PresetName, Tag = preset });
                            }

                            if (ShareFilesModeCombo.Items.Count > 0)
                            {
                                ShareFilesModeCombo.SelectedIndex = 0;
                            }
                        });
                    }
                    else
                    {
                        // On any other status the server's message is shown in a dialog, and no
                        // preset items are added.
                        CallUiAction(() => SimpleDialog.ShowInfo(data.Status.StatusMessage, true, 300, 300));
                    }
                });
            }
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Text comes from an attribute on the selected copy-protection enum member. A null or
        /// empty value hides the checkbox through CopyProtectionCheckBoxVisibility.
        /// </summary>
        public string CopyProtectionCheckBoxText
        {
            get { return CopyProtectionCombo.GetSelectedEnumItemStringAttribute<EnumCopyProtection, AdditionalCheckboxText>(); }
        }

        public Visibility CopyProtectionCheckBoxVisibility
        {
            get
            {
                string text = CopyProtectionCheckBoxText;
                return String.IsNullOrEmpty(text) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// Visible only when the selected copy-protection member has a non-empty warning attribute.
        /// </summary>
        public Visibility CopyProtectionWarningVisibility
        {
            get
            {
                string text = CopyProtectionWarningText;
                return String.IsNullOrEmpty(text) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        public string CopyProtectionWarningText
        {
            get { return CopyProtectionCombo.GetSelectedEnumItemStringAttribute<EnumCopyProtection, WarningText>(); }
        }

        /// <summary>
        /// Only ExpireOnDate shows the date picker. Other values, including an unknown selection,
        /// collapse it.
        /// </summary>
        public Visibility ExpiryDatePickerVisibility
        {
            get
            {
                EnumExpiry selectedEnum = ExpiryCombo.GetSelectedEnumItem<EnumExpiry>();

                return selectedEnum == EnumExpiry.ExpireOnDate ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Only DestroyAfterTime shows the amount and unit inputs.
        /// </summary>
        public Visibility ExpiryTimeVisibility
        {
            get
            {
                EnumExpiry selectedEnum = ExpiryCombo.GetSelectedEnumItem<EnumExpiry>();

                return selectedEnum == EnumExpiry.DestroyAfterTime ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// False while presets are being fetched, so IsPresetsVisible stays collapsed until the
        /// fetch finishes, whatever its result.
        /// </summary>
        public bool IsPresetEnabled
        {
            get { return !TeamSettingsLoading && this.IsEnabled && Settings.Instance.AccountTierCode == EnumAccountTier.Team; }
        }

        /// <summary>
        /// True only when the current mode item is a ComboBoxItem tagged with a TeamPresetInfo, not
        /// a plain entry.
        /// </summary>
        public bool IsPresetSelected
        {
            get { return this.IsEnabled && ShareFilesModeCombo.SelectedItem is ComboBoxItem && ((ComboBoxItem)ShareFilesModeCombo.SelectedItem).Tag is TeamPresetInfo; }
        }

        public Visibility IsPresetsVisible
        {
            get
            {
                return IsPresetEnabled ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Upper bound for ShareTimeAmount, read from an attribute on the selected unit. It is
        /// renotified whenever the unit changes.
        /// </summary>
        public int TimeUnitMaximum
        {
            get { return this.ShareTimeUnits.GetSelectedEnumItemIntAttribute<EnumShareTimeUnits, ShareTimeUnitMaximum>(); }
        }

        /// <summary>
        /// Lower bound for ShareTimeAmount, read from an attribute on the selected unit in the same
        /// way as the maximum.
        /// </summary>
        public int TimeUnitMinimum
        {
            get { return this.ShareTimeUnits.GetSelectedEnumItemIntAttribute<EnumShareTimeUnits, ShareTimeUnitMinimum>(); }
        }

        /// <summary>
        /// A non-empty text makes WhoCanViewCheckBoxVisibility visible; null or empty hides the
        /// checkbox.
        /// </summary>
        public string WhoCanViewCheckBoxText
        {
            get { return WhoCanViewCombo.GetSelectedEnumItemStringAttribute<EnumWhoCanView, AdditionalCheckboxText>(); }
        }

        public Visibility WhoCanViewCheckBoxVisibility
        {
            get
            {
                string text = WhoCanViewCheckBoxText;
                return String.IsNullOrEmpty(text) ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// Written into the "password:" option by SetWhoCanViewOptions when EmailTrackingLink is
        /// chosen. Nothing here checks or changes it.
        /// </summary>
        public string WhoCanViewPasskey { get; set; }

        /// <summary>
        /// The passkey field is shown only for EmailTrackingLink.
        /// </summary>
        public Visibility WhoCanViewPasskeyVisibility
        {
            get
            {
                EnumWhoCanView selectedEnum = WhoCanViewCombo.GetSelectedEnumItem<EnumWhoCanView>();

                return selectedEnum == EnumWhoCanView.EmailTrackingLink ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The setter notifies both visibilities that depend on the flag; IsPresetEnabled reads it
        /// as well.
        /// </summary>
        public bool TeamSettingsLoading
        {
            get { return _isTeamSettingsLoading; }
            set
            {
                _isTeamSettingsLoading = value;

                NotifyPropertyChanged("SettingsGridVisibility", "IsPresetsVisible");
            }
        }

        public Visibility SettingsGridVisibility
        {
            get
            {
                return TeamSettingsLoading ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Replaces the carried options first. A preset item raises PresetSelected, keeps the
        /// preset's first option starting with "showonViewer:" and applies the preset's UIInfo
        /// rules. Any other ComboBoxItem reloads the saved user settings and unlocks all controls.
        /// A null selection changes nothing.
        /// </summary>
        void ShareFilesModeCombo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ShareFilesModeCombo.SelectedItem != null && ShareFilesModeCombo.SelectedItem is ComboBoxItem)
            {
                _predefinedShareOptions = new List<string>();

                ComboBoxItem selectedItem = ShareFilesModeCombo.SelectedItem as ComboBoxItem;

                if (selectedItem.Tag is TeamPresetInfo)
                {
                    var preset = selectedItem.Tag as TeamPresetInfo;

                    if (this.PresetSelected != null) { this.PresetSelected(this, EventArgs.Empty); }

                    // The prefix match is case-sensitive, and only the first matching entry is
                    // kept.
                    var showOnViewer = preset.ParsedPresetOptions.ShareOptions.FirstOrDefault(x => x.StartsWith("showonViewer:"));
                    if (!String.IsNullOrEmpty(showOnViewer))
                    {
                        _predefinedShareOptions.Add(showOnViewer);
                    }

                    LoadShareSettings(preset.ParsedPresetOptions.UI);
                }
                else
                {
                    LoadShareSettings(Settings.Instance.ShareSecuritySettings);
                }
            }
        }

        /// <summary>
        /// Reads the current control state into a new settings object. It serves as the change
        /// baseline and as the scoring input. PresetName is the mode combo's displayed text.
        /// DestructSeconds is the amount times the unit's TotalSeconds attribute; for example,
        /// amount 5 with a unit whose attribute is 60 gives 300. An empty amount counts as 0, and
        /// an empty date becomes DateTime.MinValue.
        /// </summary>
        public FileShareSecuritySettings GetSecuritySettings()
        {
            FileShareSecuritySettings shareSecuritySettings = new FileShareSecuritySettings();

            shareSecuritySettings.PresetName = this.ShareFilesModeCombo.Text;
            shareSecuritySettings.WhoCanView = this.WhoCanViewCombo.GetSelectedEnumItem<EnumWhoCanView>();
            shareSecuritySettings.WhoCanViewChecked = WhoCanViewCheckbox.IsChecked == true;

            shareSecuritySettings.CopyProtection = this.CopyProtectionCombo.GetSelectedEnumItem<EnumCopyProtection>();
            shareSecuritySettings.CopyProtectionChecked = CopyProtectionCheckBox.IsChecked == true;

            shareSecuritySettings.Expiry = this.ExpiryCombo.GetSelectedEnumItem<EnumExpiry>();
            shareSecuritySettings.DestructSeconds = (this.ShareTimeAmount.Value ?? 0) * this.ShareTimeUnits.GetSelectedEnumItemLongAttribute<EnumShareTimeUnits, TotalSeconds>();
            shareSecuritySettings.ExpiryDate = this.ExpiryDateTime.Value ?? DateTime.MinValue;

            return shareSecuritySettings;
        }

        /// <summary>
        /// Applies a preset's rules. A combo is locked when the preset fixes that field. The
        /// baseline is taken afterwards, so applying a preset never counts as a user change.
        /// </summary>
        public void LoadShareSettings(UIInfo uiInfo)
        {
            CallUiAction(() =>
            {
                _isOptionsLoading = true;

                // Share Options
                LoadWhoCanViewOptions(uiInfo);

                // Copy Protection Options
                LoadCopyProtectionOptions(uiInfo);

                // Expiry Options
                LoadExpiryOptions(uiInfo);

                _oldFileShareSecuritySettings = GetSecuritySettings();

                _isOptionsLoading = false;
            });
        }

        /// <summary>
        /// Applies an existing share's option strings and destruct or expiry values, with every
        /// combo unlocked.
        /// </summary>
        public void LoadShareSettings(ShareInfo options)
        {
            CallUiAction(() =>
            {
                _isOptionsLoading = true;

                // Share Options
                LoadWhoCanViewOptions(options.ShareOptions);

                // Copy Protection Options
                LoadCopyProtectionOptions(options.ShareOptions);

                // Expiry Options
                LoadExpiryOptions(options);

                _oldFileShareSecuritySettings = GetSecuritySettings();

                _isOptionsLoading = false;
            });
        }

        /// <summary>
        /// Loads the existing share, then scores each preset against it. A preset named "custom"
        /// (any case, trimmed) starts at 0 and every other at 100. Each check adds 1 when the
        /// preset matches or leaves that field open, and sets int.MinValue on a conflict. The first
        /// preset with a positive score is taken. A later preset replaces it only with a score of
        /// at least 100, which a "custom" preset can't reach. For example, a "custom" scoring 3
        /// wins only if no non-custom preset scores 100 or more.
        /// </summary>
        public bool SelectSuitablePreset(NortaVex.ApiObjects.ShareInfo options)
        {
            NotifyPropertyChanged("IsPresetsVisible");

            LoadShareSettings(options);

            var newSettings = GetSecuritySettings();

            TeamPresetInfo maxPreset = null;
            int maxScore = 100;
            ComboBoxItem maxComboBoxItem = null;

            foreach (ComboBoxItem item in ShareFilesModeCombo.Items)
            {
                if (item != null && item.Tag != null && item.Tag is TeamPresetInfo)
                {
                    var preset = item.Tag as TeamPresetInfo;

                    // custom preset only serves as a fallback
                    int presetScore = preset.PresetName.Trim().ToLower().Equals("custom") ? 0 : 100;

                    // After an int.MinValue, the later checks either skip or add 1 to it, so a
                    // rejected preset's score stays negative.
                    CheckWhoCanViewOptions(newSettings, preset.ParsedPresetOptions.UI, ref presetScore);

                    // CopyProtection check will be done only when WhoCanView was valid
                    CheckCopyProtectionOptions(newSettings, preset.ParsedPresetOptions.UI, ref presetScore);

                    CheckExpiryOptions(newSettings, preset.ParsedPresetOptions.UI, ref presetScore);

                    // found perfectly valid preset option
                    if ((presetScore > 0 && maxPreset == null) || presetScore >= maxScore)
                    {
                        maxPreset = preset;
                        maxComboBoxItem = item;
                    }
                }
            }

            // The handler is detached so that setting SelectedItem doesn't raise PresetSelected,
            // reset the carried options or reload saved settings. The preset's rules are then
            // applied. Checkboxes the preset leaves editable get back the existing share's values.
            if (maxPreset != null)
            {
                this.ShareFilesModeCombo.SelectionChanged -= ShareFilesModeCombo_SelectionChanged;

                ShareFilesModeCombo.SelectedItem = maxComboBoxItem;
                LoadShareSettings(maxPreset.ParsedPresetOptions.UI);

                if (WhoCanViewCheckbox.IsEnabled)
                {
                    WhoCanViewCheckbox.IsChecked = newSettings.WhoCanViewChecked;
                }

                if (CopyProtectionCheckBox.IsEnabled)
                {
                    CopyProtectionCheckBox.IsChecked = newSettings.CopyProtectionChecked;
                }

                this.ShareFilesModeCombo.SelectionChanged += ShareFilesModeCombo_SelectionChanged;

                return true;
            }

            // When no preset fits, the mode combo is hidden and the controls keep the existing
            // share's settings.
            CallUiAction(() => { ShareFilesModeCombo.Visibility = Visibility.Collapsed; });

            return false;
        }

        /// <summary>
        /// Skipped once the score is negative. "download" needs AllowDownload and no watermark
        /// rule. "nodownload" needs AllowPrintAndBlockDownload when AllowPrint is false; otherwise
        /// it needs BlockDownload with no watermark rule. "secret" needs Secret. Any other value,
        /// including null, leaves the field open and adds 1.
        /// </summary>
        private void CheckCopyProtectionOptions(Alnovio.DataStructures.FileShareSecuritySettings fileShareSecuritySettings, UIInfo uiInfo, ref int score)
        {
            if (score >= 0)
            {
                switch (uiInfo.CopyProtection)
                {
                    case "download":
                        score = (fileShareSecuritySettings.CopyProtection == EnumCopyProtection.AllowDownload && uiInfo.ApplyWatermark == null) ? score + 1 : int.MinValue;
                        break;

                    case "nodownload":
                        if (uiInfo.AllowPrint == false)
                        {
                            score = (fileShareSecuritySettings.CopyProtection == EnumCopyProtection.AllowPrintAndBlockDownload) ? score + 1 : int.MinValue;
                        }
                        else
                        {
                            score = (fileShareSecuritySettings.CopyProtection == EnumCopyProtection.BlockDownload && uiInfo.ApplyWatermark == null) ? score + 1 : int.MinValue;
                        }
                        break;

                    case "secret":
                        score = (fileShareSecuritySettings.CopyProtection == EnumCopyProtection.Secret) ? score + 1 : int.MinValue;
                        break;
                    default:
                        score += 1;

                        break;
                }
            }
        }

        /// <summary>
        /// "restricted" needs SelectedEmails and no visitor-email rule. "passkey" needs
        /// EmailTrackingLink with neither a forwarding nor a visitor-email rule. "public" needs
        /// Anyone and no forwarding rule. Any other value adds 1.
        /// </summary>
        private void CheckWhoCanViewOptions(Alnovio.DataStructures.FileShareSecuritySettings fileShareSecuritySettings, UIInfo uiInfo, ref int score)
        {
            switch (uiInfo.WhoCanView)
            {
                case "restricted":
                    score = (fileShareSecuritySettings.WhoCanView == EnumWhoCanView.SelectedEmails && uiInfo.RequestVisitorEmail == null) ? score + 1 : int.MinValue;

                    break;

                case "passkey":
                    score = ((fileShareSecuritySettings.WhoCanView == EnumWhoCanView.EmailTrackingLink)
                                && (uiInfo.RestrictForwarding == null && uiInfo.RequestVisitorEmail == null)) ? score + 1 : int.MinValue;

                    break;

                case "public":
                    score = ((fileShareSecuritySettings.WhoCanView == EnumWhoCanView.Anyone) && uiInfo.RestrictForwarding == null) ? score + 1 : int.MinValue;

                    break;

                default:
                    score += 1;
                    break;
            }
        }

        /// <summary>
        /// Each preset expiry value requires the matching EnumExpiry. An unset or unknown value
        /// adds 1.
        /// </summary>
        private void CheckExpiryOptions(Alnovio.DataStructures.FileShareSecuritySettings fileShareSecuritySettings, UIInfo uiInfo, ref int score)
        {
            switch (uiInfo.SetExpiry)
            {
                case "off":
                    score = fileShareSecuritySettings.Expiry == EnumExpiry.NeverExpire ? score + 1 : int.MinValue;

                    break;

                case "destruct":
                    score = fileShareSecuritySettings.Expiry == EnumExpiry.DestroyAfterTime ? score + 1 : int.MinValue;

                    break;

                case "expiry":
                    score = fileShareSecuritySettings.Expiry == EnumExpiry.ExpireOnDate ? score + 1 : int.MinValue;

                    break;

                default:
                    score += 1;
                    break;
            }
        }

        /// <summary>
        /// Restores the saved user settings with every control unlocked. The copy-protection list
        /// is rebuilt after who-can-view is set, so its exclusions follow the new who-can-view
        /// choice. Only the expiry kind is set here; the date and duration inputs keep their
        /// current values.
        /// </summary>
        public void LoadShareSettings(FileShareSecuritySettings fileShareSecuritySettings)
        {
            CallUiAction(() =>
            {
                _isOptionsLoading = true;

                // Share Options
                WhoCanViewCombo.IsEnabled = WhoCanViewCheckbox.IsEnabled = true;

                WhoCanViewCombo.SetSelectedEnumItem(fileShareSecuritySettings.WhoCanView);
                WhoCanViewCheckbox.IsChecked = fileShareSecuritySettings.WhoCanViewChecked;

                // Copy Protection Options
                CopyProtectionCombo.IsEnabled = CopyProtectionCheckBox.IsEnabled = true;
                LoadCopyProtectionCombo();

                CopyProtectionCombo.SetSelectedEnumItem(fileShareSecuritySettings.CopyProtection);
                CopyProtectionCheckBox.IsChecked = fileShareSecuritySettings.CopyProtectionChecked;

                // Expiry Options
                ExpiryCombo.IsEnabled = true;

                ExpiryCombo.SetSelectedEnumItem(fileShareSecuritySettings.Expiry);

                _oldFileShareSecuritySettings = GetSecuritySettings();

                _isOptionsLoading = false;
            });
        }

        /// <summary>
        /// Option strings are appended in order. First come the preset-carried ones, then "outlook"
        /// and "suppressinitialemail", then the who-can-view, copy-protection and expiry entries.
        /// Expiry fields are set on the object rather than listed.
        /// </summary>
        public UploadFilesData GetShareOptions()
        {
            //Add inheredted share options
            UploadFilesData options = new UploadFilesData();

            options.ShareOptions.AddRange(_predefinedShareOptions);
            options.ShareOptions.AddRange(new List<string>() { "outlook", "suppressinitialemail" });

            SetWhoCanViewOptions(ref options);

            SetCopyProtectionOptions(ref options);

            SetExpiryOptions(ref options);

            return options;
        }

        /// <summary>
        /// The who-can-view list is rebuilt under the loading flag, and then one comparison is
        /// made. A forced change of selection is therefore reported at most once.
        /// </summary>
        public void UpdateOptions(IEnumerable<UploadedFileViewModel> files = null)
        {
            _isOptionsLoading = true;

            LoadWhoCanViewCombo(null, files);

            _isOptionsLoading = false;

            HandleOptionsChanged();
        }

        /// <summary>
        /// Keeps the given selection, or the current one when value is null. Passing no files
        /// excludes nothing. The copy-protection selection is read before the rebuild and passed
        /// back, so the rebuilt list keeps it where allowed.
        /// </summary>
        private void LoadWhoCanViewCombo(EnumWhoCanView? value = null, IEnumerable<UploadedFileViewModel> files = null)
        {
            // Passkey links are offered only when all files are PDFs or images

            EnumWhoCanView selectedEnum = value ?? WhoCanViewCombo.GetSelectedEnumItem<EnumWhoCanView>();
            List<EnumWhoCanView> exclude = new List<EnumWhoCanView>();

            if (files != null)
            {
                if (files.Any(x => !MimeTypeHelper.IsPDFOrImage(x.FileName)))
                {
                    exclude.Add(EnumWhoCanView.EmailTrackingLink);
                }
            }

            var selectedCopyProtectionEnum = CopyProtectionCombo.GetSelectedEnumItem<EnumCopyProtection>();

            WhoCanViewCombo.LoadFromEnum(selectedEnum, exclude, false);
            LoadCopyProtectionCombo(selectedCopyProtectionEnum);
        }

        /// <summary>
        /// With no value, the current selection is kept. Exclusions come from the map for the
        /// current who-can-view choice, and unmapped choices exclude nothing.
        /// </summary>
        private void LoadCopyProtectionCombo(EnumCopyProtection? value = null)
        {
            EnumCopyProtection selectedEnum = value ?? CopyProtectionCombo.GetSelectedEnumItem<EnumCopyProtection>();
            List<EnumCopyProtection> exclude = _excludeWhoCanViewCopyProtectionValues.SafeGetValue(
                WhoCanViewCombo.GetSelectedEnumItem<EnumWhoCanView>(), null);
            CopyProtectionCombo.LoadFromEnum(selectedEnum, exclude, false);
        }

        /// <summary>
        /// The combo stays editable only when the preset leaves WhoCanView empty. For "restricted"
        /// the checkbox follows RestrictForwarding, and for "public" it follows
        /// RequestVisitorEmail. In both, the checkbox is locked when the rule is set and is checked
        /// only when it is true. "passkey" leaves the checkbox as it was. An empty or unknown value
        /// unlocks and unchecks it.
        /// </summary>
        private void LoadWhoCanViewOptions(UIInfo uiInfo)
        {
            WhoCanViewCombo.IsEnabled = String.IsNullOrEmpty(uiInfo.WhoCanView);

            switch (uiInfo.WhoCanView)
            {
                case "restricted":
                    {
                        WhoCanViewCombo.SetSelectedEnumItem(EnumWhoCanView.SelectedEmails);
                        WhoCanViewCheckbox.IsEnabled = uiInfo.RestrictForwarding == null;
                        WhoCanViewCheckbox.IsChecked = uiInfo.RestrictForwarding == true;
                        break;
                    }
                case "passkey":
                    {
                        WhoCanViewCombo.SetSelectedEnumItem(EnumWhoCanView.EmailTrackingLink);
                        break;
                    }
                case "public":
                    {
                        WhoCanViewCombo.SetSelectedEnumItem(EnumWhoCanView.Anyone);
                        WhoCanViewCheckbox.IsEnabled = uiInfo.RequestVisitorEmail == null;
                        WhoCanViewCheckbox.IsChecked = uiInfo.RequestVisitorEmail == true;
                        break;
                    }
                default:
                    {
                        WhoCanViewCheckbox.IsEnabled = true;
                        WhoCanViewCheckbox.IsChecked = false;
                        break;
                    }
            }
        }

        /// <summary>
        /// Matching is case-insensitive. "public" without any "password" entry gives Anyone, with
        /// the checkbox set from "visitoremail". "public" with one gives EmailTrackingLink. Without
        /// "public", SelectedEmails is chosen and the checkbox is checked unless "forwarding" is
        /// present. For example, ["PUBLIC", "VisitorEmail"] gives Anyone, checked.
        /// </summary>
        private void LoadWhoCanViewOptions(List<string> options)
        {
            WhoCanViewCombo.IsEnabled = WhoCanViewCheckbox.IsEnabled = true;

            var allOptions = options.Select((x) => x.ToLower());

            // Share Options

            if (allOptions.Contains("public"))
            {
                // Either Email or Passkey
                if (allOptions.FirstOrDefault((x) => x.StartsWith("password")) == null)
                {
                    WhoCanViewCombo.SetSelectedEnumItem(EnumWhoCanView.Anyone);
                    WhoCanViewCheckbox.IsChecked = allOptions.Contains("visitoremail");
                }
                else
                {
                    WhoCanViewCombo.SetSelectedEnumItem(EnumWhoCanView.EmailTrackingLink);
                }
            }
            else
            {
                WhoCanViewCombo.SetSelectedEnumItem(EnumWhoCanView.SelectedEmails);
                WhoCanViewCheckbox.IsChecked = !(allOptions.Contains("forwarding"));
            }
        }

        /// <summary>
        /// Writes the inverse of LoadWhoCanViewOptions(List&lt;string&gt;). Both link types add
        /// "public" and a placeholder recipient. SelectedEmails adds no recipient here, and its
        /// checkbox being checked means "forwarding" is left out.
        /// </summary>
        private void SetWhoCanViewOptions(ref UploadFilesData options)
        {
            switch (WhoCanViewCombo.GetSelectedEnumItem<EnumWhoCanView>())
            {
                case EnumWhoCanView.Anyone:
                    options.ShareOptions.Add("public");
                    options.RecipientEmails.Add(new RecipientData() { Email = "public@recipients.example" });

                    // Requires email?
                    if (WhoCanViewCheckbox.IsChecked == true)
                    {
                        options.ShareOptions.Add("visitoremail");
                    }

                    break;

                case EnumWhoCanView.EmailTrackingLink:
                    options.RecipientEmails.Add(new RecipientData() { Email = "public@recipients.example" });

                    options.ShareOptions.Add("public");

                    // The passkey goes in as "password:" followed by its text; a null passkey
                    // still writes the prefix.
                    options.ShareOptions.Add("password:{0}".Apply(WhoCanViewPasskey));

                    break;

                case EnumWhoCanView.SelectedEmails:

                    if (WhoCanViewCheckbox.IsChecked != true)
                    {
                        options.ShareOptions.Add("forwarding");
                    }

                    break;
            }
        }

        /// <summary>
        /// The combo stays editable only when the preset leaves CopyProtection empty. "download"
        /// reloads the list with AllowDownload selected. "nodownload" drops Secret and
        /// AllowDownload from the list. "secret" selects Secret and, like the no-print case, locks
        /// the watermark checkbox when a watermark rule is set. An unknown value unlocks and
        /// unchecks the checkbox.
        /// </summary>
        private void LoadCopyProtectionOptions(UIInfo uiInfo)
        {
            CopyProtectionCombo.IsEnabled = String.IsNullOrEmpty(uiInfo.CopyProtection);
            // The list is rebuilt first, as an earlier "nodownload" preset may have removed values.
            LoadCopyProtectionCombo();

            switch (uiInfo.CopyProtection)
            {
                case "download":
                    CopyProtectionCombo.LoadFromEnum(EnumCopyProtection.AllowDownload);

                    break;

                case "nodownload":
                    {
                        List<EnumCopyProtection> exclude = new List<EnumCopyProtection> { EnumCopyProtection.Secret, EnumCopyProtection.AllowDownload };

                        if (uiInfo.AllowPrint == false)
                        {
                            CopyProtectionCombo.LoadFromEnum(EnumCopyProtection.AllowPrintAndBlockDownload, exclude, false);
                            CopyProtectionCheckBox.IsEnabled = uiInfo.ApplyWatermark == null;
                            CopyProtectionCheckBox.IsChecked = uiInfo.ApplyWatermark == true;
                        }
                        else
                        {
                            CopyProtectionCombo.LoadFromEnum(EnumCopyProtection.BlockDownload, exclude, false);
                        }

                        break;
                    }

                case "secret":
                    CopyProtectionCombo.SetSelectedEnumItem(EnumCopyProtection.Secret);

                    CopyProtectionCheckBox.IsEnabled = uiInfo.ApplyWatermark == null;
                    CopyProtectionCheckBox.IsChecked = uiInfo.ApplyWatermark == true;
                    break;

                default:
                    CopyProtectionCheckBox.IsEnabled = true;
                    CopyProtectionCheckBox.IsChecked = false;
                    break;
            }
        }

        /// <summary>
        /// Case-insensitive. Without "webview" the result is Secret. "webview" + "printing" +
        /// "download" gives AllowDownload. "webview" + "printing" + "watermark" gives
        /// AllowPrintAndBlockDownload with the checkbox checked. "webview" + "printing" alone gives
        /// BlockDownload. "webview" without "printing" gives AllowPrintAndBlockDownload, checked
        /// only with "watermark".
        /// </summary>
        private void LoadCopyProtectionOptions(List<string> options)
        {
            CopyProtectionCombo.IsEnabled = CopyProtectionCheckBox.IsEnabled = true;
            LoadCopyProtectionCombo();

            var allOptions = options.Select((x) => x.ToLower());

            // Copy Protection Options
            if (allOptions.Contains("webview"))
            {
                if (allOptions.Contains("printing"))
                {
                    if (allOptions.Contains("download"))
                    {
                        // All Options
                        CopyProtectionCombo.SetSelectedEnumItem(EnumCopyProtection.AllowDownload);
                    }
                    else
                    {
                        // No Download
                        if (allOptions.Contains("watermark"))
                        {
                            // Hide
                            CopyProtectionCombo.SetSelectedEnumItem(EnumCopyProtection.AllowPrintAndBlockDownload);
                            CopyProtectionCheckBox.IsChecked = true;
                        }
                        else
                        {
                            // Show
                            CopyProtectionCombo.SetSelectedEnumItem(EnumCopyProtection.BlockDownload);
                        }
                    }
                }
                else
                {
                    // No Print
                    CopyProtectionCombo.SetSelectedEnumItem(EnumCopyProtection.AllowPrintAndBlockDownload);
                    CopyProtectionCheckBox.IsChecked = allOptions.Contains("watermark");
                }
            }
            else
            {
                // Secret
                CopyProtectionCombo.SetSelectedEnumItem(EnumCopyProtection.Secret);

                CopyProtectionCheckBox.IsChecked = allOptions.Contains("watermark");
            }
        }

        /// <summary>
        /// Writes the inverse of LoadCopyProtectionOptions(List&lt;string&gt;). Secret writes no
        /// "webview", which is how the loader recognises it. AllowPrintAndBlockDownload writes
        /// "webview" without "printing".
        /// </summary>
        private void SetCopyProtectionOptions(ref UploadFilesData options)
        {
            switch (CopyProtectionCombo.GetSelectedEnumItem<EnumCopyProtection>())
            {
                case EnumCopyProtection.AllowDownload:
                    options.ShareOptions.AddRange(
                        new List<string>
                        {
                            "webview",
                            "printing",
                            "download"
                        });
                    break;

                case EnumCopyProtection.BlockDownload:
                    options.ShareOptions.AddRange(
                        new List<string>
                        {
                            "webview",
                            "printing"
                        });

                    break;

                case EnumCopyProtection.AllowPrintAndBlockDownload:
                    // Watermarking
                    if (CopyProtectionCheckBox.IsChecked == true)
                    {
                        options.ShareOptions.AddRange(
                            new List<string>
                            {
                                "webview",
                                "watermark" // NOTE: Strict option. Always requires "webview"
                            });
                    }
                    else
                    {
                        options.ShareOptions.AddRange(
                            new List<string>
                            {
                                "webview"
                            });
                    }

                    break;

                case EnumCopyProtection.Secret:
                    if (CopyProtectionCheckBox.IsChecked == true)
                    {
                        options.ShareOptions.AddRange(
                            new List<string>
                            {
                                "watermark"
                            });
                    }

                    break;
            }
        }

        /// <summary>
        /// The combo is locked when the preset sets an expiry. An unknown value locks it but leaves
        /// the current selection.
        /// </summary>
        private void LoadExpiryOptions(UIInfo uiInfo)
        {
            ExpiryCombo.IsEnabled = String.IsNullOrEmpty(uiInfo.SetExpiry);

            switch (uiInfo.SetExpiry)
            {
                case "off":
                    ExpiryCombo.SetSelectedEnumItem(EnumExpiry.NeverExpire);

                    break;

                case "destruct":
                    ExpiryCombo.SetSelectedEnumItem(EnumExpiry.DestroyAfterTime);

                    break;

                case "expiry":
                    ExpiryCombo.SetSelectedEnumItem(EnumExpiry.ExpireOnDate);

                    break;
            }
        }

        /// <summary>
        /// Decodes the server's expiry fields. Negative seconds mean never expire. Zero with a real
        /// date means expire on that date. Anything else is a duration; for example, 0 seconds with
        /// no date falls through to DestroyAfterTime with amount 0. A disabled control widens its
        /// date range so a past date can be shown. An enabled one shows a stored date earlier than
        /// its minimum as the minimum instead.
        /// </summary>
        private void LoadExpiryOptions(ShareInfo options)
        {
            ExpiryCombo.IsEnabled = true;

            if (options.DestructSeconds < 0)
            {
                ExpiryCombo.SetSelectedEnumItem(EnumExpiry.NeverExpire);
            }
            else if (options.DestructSeconds == 0 && options.ExpiryDate > DateTime.MinValue)
            {
                ExpiryCombo.SetSelectedEnumItem(EnumExpiry.ExpireOnDate);

                if (!this.IsEnabled)
                {
                    ExpiryDateTime.Minimum = DateTime.MinValue;
                    ExpiryDateTime.Maximum = DateTime.MaxValue;
                }

                ExpiryDateTime.Value = options.ExpiryDate.ToLocalTime() < ExpiryDateTime.Minimum ? ExpiryDateTime.Minimum : options.ExpiryDate.ToLocalTime();
            }
            else
            {
                ExpiryCombo.SetSelectedEnumItem(EnumExpiry.DestroyAfterTime);

                LoadShareTimeFromSeconds(options.DestructSeconds);
            }
        }

        /// <summary>
        /// When the seconds divide evenly by the Days unit's TotalSeconds, the amount is shown in
        /// Days; otherwise it is shown in Minutes. Integer division drops any leftover seconds
        /// under a minute. Zero divides evenly, so it shows as 0 Days. A missing attribute falls
        /// back to Int64.MaxValue.
        /// </summary>
        private void LoadShareTimeFromSeconds(long destructSeconds)
        {
            var maxTimeSeconds = EnumHelper.GetAttributeValue<EnumShareTimeUnits, long>(EnumShareTimeUnits.Days, typeof(TotalSeconds), Int64.MaxValue);
            var minTimeSeconds = EnumHelper.GetAttributeValue<EnumShareTimeUnits, long>(EnumShareTimeUnits.Minutes, typeof(TotalSeconds), Int64.MaxValue);

            if (destructSeconds % maxTimeSeconds == 0)
            {
                ShareTimeAmount.Value = (int)(destructSeconds / maxTimeSeconds);
                ShareTimeUnits.SetSelectedEnumItem(EnumShareTimeUnits.Days);
            }
            else
            {
                ShareTimeAmount.Value = (int)(destructSeconds / minTimeSeconds);
                ShareTimeUnits.SetSelectedEnumItem(EnumShareTimeUnits.Minutes);
            }
        }

        /// <summary>
        /// Uses the same encoding LoadExpiryOptions(ShareInfo) decodes: -1 for never, amount × unit
        /// seconds for a duration, and 0 plus a UTC date string for a date. An empty date picker
        /// leaves ExpiryDate unset.
        /// </summary>
        private void SetExpiryOptions(ref UploadFilesData options)
        {
            switch (ExpiryCombo.GetSelectedEnumItem<EnumExpiry>())
            {
                case EnumExpiry.NeverExpire:
                    options.DestructSeconds = -1;

                    break;

                case EnumExpiry.DestroyAfterTime:
                    options.DestructSeconds = (this.ShareTimeAmount.Value ?? 0) * this.ShareTimeUnits.GetSelectedEnumItemLongAttribute<EnumShareTimeUnits, TotalSeconds>();

                    break;

                case EnumExpiry.ExpireOnDate:
                    options.DestructSeconds = 0;
                    if (this.ExpiryDateTime.Value != null)
                    {
                        options.ExpiryDate = (this.ExpiryDateTime.Value ?? DateTime.Now).ToUniversalTime().ToAlnovioDateTimeString();
                    }

                    break;
            }
        }

        /// <summary>
        /// The baseline is not updated after the event. Changes are always measured against the
        /// last load, so returning to the loaded values raises nothing, and each later differing
        /// change raises again. The result depends on FileShareSecuritySettings.Equals.
        /// </summary>
        void HandleOptionsChanged()
        {
            if (!_isOptionsLoading && this.OptionsChanged != null && _oldFileShareSecuritySettings != null)
            {
                FileShareSecuritySettings shareSecuritySettings = GetSecuritySettings();

                bool areEqual = _oldFileShareSecuritySettings.Equals(shareSecuritySettings);

                if (!areEqual)
                {
                    this.OptionsChanged(this, EventArgs.Empty);
                }
            }
        }

        #endregion Methods
    }
}
