/*
 * A WPF control that shows the signed-in user's name, email and plan usage, and offers two
 * settings choices as radio groups built from enum values. The XAML binds to the control itself.
 * Clicking a radio button only records the choice in a private field. The Update button copies
 * both fields into Settings in a single save and then raises OnUpdateButtonClick. After a short
 * deferred step, a logged-in user's info is fetched, and the three display properties are
 * announced as changed so the bindings read Settings again. Sign-out is left entirely to
 * subscribers of OnSignOutButtonClick.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

using NortaVex.ApiObjects;

using Alnovio.Helpers;

using Constants = Shared.Constants;
using Shared.Dialogs;
using Shared.Extensions;
using Shared.Helpers;

namespace Alnovio.Controls
{
    /// <summary>
    /// Interaction logic for AccountDetails.xaml
    /// </summary>
    public partial class AccountDetails : ControlBase
    {
        /// <summary>
        /// These hold the pending choices shown in the radio groups. The Checked handlers write
        /// them, and UpdateButtonClick is the only place that reads them into Settings.
        /// </summary>
        private Constants.EnumUseAlnovioForLocalFiles _useAlnovioForLocalFiles;
        private Constants.EnumInsertLinksIntoEmail _insertLinksIntoEmail;

        public string UserName { get { return string.Format("{0} {1}", Settings.Instance.FirstName, Settings.Instance.LastName); } }
        public string Email { get { return Settings.Instance.UserEmail; } }
        /// <summary>
        /// The plan name comes from an attribute on the tier enum value. Environment.NewLine splits
        /// the text so the usage figures appear on a second line.
        /// </summary>
        public string PlanInformation{get { return string.Format("You're on the {0} Plan {1} {2} of {3} used", Settings.Instance.AccountTierCode.GetStringAttributeValue(typeof(Constants.PlanName), ""), Environment.NewLine, Settings.Instance.UsageStorageConsumed.ToPrettyStorageSize(2), Settings.Instance.UsageStorageQuota.ToPrettyStorageSize(2)); } }

        public event EventHandler OnSignOutButtonClick;
        public event EventHandler OnUpdateButtonClick;

        public AccountDetails()
        {
            // The data context is set before InitializeComponent, so the XAML bindings already
            // resolve to this control's properties while they are created.
            this.DataContext = this;
            InitializeComponent();

            // Each group is seeded from the saved setting. Pressing Update with no clicks
            // therefore writes the same values back.
            this.InsertRadioButtons<Constants.EnumUseAlnovioForLocalFiles>(ManageRadioGroup, "ManageSettingsRadio",
                Settings.Instance.UseAlnovioForLocalFiles,
                value => _useAlnovioForLocalFiles = value );

            this.InsertRadioButtons<Constants.EnumInsertLinksIntoEmail>(LinkSettingsRadioGroup, "LinkSettingsRadio",
                Settings.Instance.InsertLinksIntoEmail,
                value => _insertLinksIntoEmail = value);

            // The fetch is deferred through Utility.DoWithDelay and runs only when Settings holds
            // an access token.
            Utility.DoWithDelay(1, () =>
            {
                if(Settings.Instance.IsUserLoggedIn())
                {
                    AlnovioActionsHelper.GetUserInfo((UserInfoResponse data) =>
                        {
                            // A non-success status shows the server's message in a dialog,
                            // dispatched through CallUiAction. The property-change notification
                            // below still fires in either case.
                            if (data.Status.StatusCode != (int)NortaVex.EnumUserInfoStatus.Successfull)
                            {
                                CallUiAction(() =>
                                    {
                                        SimpleDialog.ShowInfo(data.Status.StatusMessage, true, 300, 300);
                                    });
                            }
                            NotifyPropertyChanged("PlanInformation", "Email", "UserName");
                        });
                }
            });
        }

        /// <summary>
        /// Creates one radio button for each value that Enum.GetValues returns, all sharing
        /// groupName so checking one clears the others. IsChecked is set before the Checked handler
        /// is attached, so the initially selected button never calls setValue. That is why
        /// setValue(selectedValue) is called explicitly first. Content shows the enum value's text,
        /// and Tag keeps the value itself.
        /// </summary>
        private void InsertRadioButtons<TEnum>(Panel container, string groupName, TEnum selectedValue, Action<TEnum> setValue) where TEnum : struct
        {
            Style normalRadioStyle = Resources["FlatRadioButton"] as Style;

            setValue(selectedValue);
            foreach (TEnum val in  Enum.GetValues(typeof(TEnum)))
            {
                // Create the radio button
                RadioButton radioButton = new RadioButton()
                {
                    Content = val,
                    IsChecked = val.Equals(selectedValue),
                    Style = normalRadioStyle,
                    Tag = val,
                    GroupName = groupName,
                    Margin = new Thickness(0, 2, 0, 2)
                };

                // Add event handler
                radioButton.Checked += delegate(object s, RoutedEventArgs e)
                {
                    // Each handler captures its own loop value, because a foreach variable is
                    // fresh on every iteration. Only Checked is handled, since unchecking one
                    // button always comes with checking another in the same group.
                    setValue(val);
                };

                // Insert into container
                container.Children.Add(radioButton);
            }
        }

        /// <summary>
        /// Both choices go through BulkUpdateProperties, so the settings file is written once
        /// rather than once per property.
        /// </summary>
        private void UpdateButtonClick(object sender, RoutedEventArgs e)
        {
            Settings.Instance.BulkUpdateProperties(
                (settings) =>
                {
                    settings.UseAlnovioForLocalFiles = _useAlnovioForLocalFiles;
                    settings.InsertLinksIntoEmail = _insertLinksIntoEmail;
                });

            // The event is raised only when it has subscribers. Otherwise the click just saves.
            if (OnUpdateButtonClick != null)
                OnUpdateButtonClick(this, EventArgs.Empty);
        }

        private void SignOutButtonClick(object sender, RoutedEventArgs e)
        {
            if (OnSignOutButtonClick != null)
                OnSignOutButtonClick(this, EventArgs.Empty);
        }

        private void EmailSupportClick(object sender, RoutedEventArgs e)
        {
            OutlookInfo.CreateSupportMailItem();
        }

        private void HelpCenterClick(object sender, RoutedEventArgs e)
        {
            Process.Start("https://alnovio.com");
        }
    }
}
