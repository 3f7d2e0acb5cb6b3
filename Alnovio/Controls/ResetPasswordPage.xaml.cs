/*
 * Asks for an email address and raises OnResetButtonClick with that address, or raises
 * OnCancelButtonClick when the user backs out. Because the page binds to itself, EmailValue is
 * filled from the view. The loading indicator shows while the page is disabled, and
 * OnIsEnabledChanged refreshes it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Net.NetworkInformation;

using Alnovio.Helpers;
using Shared.Helpers;

namespace Alnovio.Controls
{
    [AllowNotAuthorizedAccess]
    public partial class ResetPasswordPage : ControlBase
    {
        public string EmailValue { get; set; }

        public Visibility LoadingIndicatorVisibility
        {
            get { return IsEnabled ? Visibility.Hidden : Visibility.Visible; }
        }

        public event EventHandler OnCancelButtonClick;
        public event EventHandler<GenericEventArgs<string>> OnResetButtonClick;

        public ResetPasswordPage()
        {
            InitializeComponent();
            DataContext = this;

            ValidationTextBlock = ValidationMessage;
        }

        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            if (OnCancelButtonClick != null)
            {
                OnCancelButtonClick(this, EventArgs.Empty);
            }
        }

        private void ResetButtonClick(object sender, RoutedEventArgs e)
        {
            // Only a null or empty value is rejected. The text is not otherwise checked for email
            // form, so any non-empty string is passed to the handler.
            if(string.IsNullOrEmpty(EmailValue))
            {
                SetValidationMessage("Incorrect email");
                return;
            }

            if (OnResetButtonClick != null)
            {
                OnResetButtonClick(this, new GenericEventArgs<string>(EmailValue));
            }
        }

        protected override void OnIsEnabledChanged()
        {
            NotifyPropertyChanged("LoadingIndicatorVisibility");
        }
    }
}
