/*
 * Collects a new first name, last name and password, checks them, and passes them on through
 * OnAccountUpdate as one AccountUpdateData. The name fields start from the stored settings, and
 * the page binds to itself. While the page is disabled, LoadingIndicatorVisibility is visible, and
 * OnIsEnabledChanged refreshes that binding.
 */
using System;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;

using Alnovio.Helpers;
using Shared.Helpers;
using Alnovio.DataStructures;

namespace Alnovio.Controls
{
    public partial class AccountUpdatePage : ControlBase
    {
        public event EventHandler<GenericEventArgs<AccountUpdateData>> OnAccountUpdate;

        public string FirstName {get; set;}
        public string LastName {get; set;}

        public AccountUpdatePage()
        {
            InitializeComponent();
            DataContext = this;

            ValidationTextBlock = ValidationMessage;

            FirstName = Settings.Instance.FirstName;
            LastName = Settings.Instance.LastName;
        }

        public Visibility LoadingIndicatorVisibility
        {
            // Hidden rather than Collapsed, so the indicator keeps its layout space while the page
            // is enabled.
            get { return IsEnabled ? Visibility.Hidden : Visibility.Visible; }
        }

        protected override void OnIsEnabledChanged()
        {
            NotifyPropertyChanged("LoadingIndicatorVisibility");
        }

        private void AccountUpdateButtonClick(object sender, RoutedEventArgs e)
        {
            // Password errors come first and any name errors are appended. For example, an empty
            // last name plus one password error shows as a two-line message, and no event is
            // raised.
            var errMessages = PasswordValidationHelper.Validate(passwordBox.Password);
            if (string.IsNullOrEmpty(FirstName))
            {
                errMessages.Add("First name is empty");
            }

            if (string.IsNullOrEmpty(LastName))
            {
                errMessages.Add("Last name is empty");
            }
            
            if (errMessages.Count > 0)
            {
                SetValidationMessage(string.Join(Environment.NewLine, errMessages));
                return;
            }

            // With no subscriber, a valid click does nothing.
            if (OnAccountUpdate != null)
            {
                OnAccountUpdate(this, new GenericEventArgs<AccountUpdateData>(new AccountUpdateData() {NewFirstName = FirstName, NewLastName = LastName, NewPassword = passwordBox.Password}));
            }
        }
    }
}
