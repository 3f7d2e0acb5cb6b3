/*
 * Checks a new password and, when it passes, raises OnNewPassword with the password text as the
 * event argument. If a check fails, the errors are shown as one message with each error on its own
 * line, and no event is raised. The loading indicator shows while the page is disabled, and
 * OnIsEnabledChanged refreshes it.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Alnovio.Helpers;
using Shared.Helpers;

namespace Alnovio.Controls
{
    public partial class NewPasswordPage : ControlBase
    {
        public event EventHandler<GenericEventArgs<string>> OnNewPassword;

        public Visibility LoadingIndicatorVisibility
        {
            get { return IsEnabled ? Visibility.Hidden : Visibility.Visible; }
        }

        public NewPasswordPage()
        {
            InitializeComponent();
            DataContext = this;

            ValidationTextBlock = ValidationMessage;
        }

        private void SaveClick(object sender, RoutedEventArgs e)
        {
            var errMessages = PasswordValidationHelper.Validate(passwordBox.Password);
            if (errMessages.Count > 0)
            {
                SetValidationMessage(string.Join(Environment.NewLine, errMessages));
                return;
            }

            if (OnNewPassword != null)
            {
                OnNewPassword(this, new GenericEventArgs<string>(passwordBox.Password));
            }
        }

        protected override void OnIsEnabledChanged()
        {
            NotifyPropertyChanged("LoadingIndicatorVisibility");
        }
    }
}
