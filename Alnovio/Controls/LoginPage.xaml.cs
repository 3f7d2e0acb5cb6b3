/*
 * A self-bound WPF login page that collects an email and a password, checks that both are
 * non-empty, and raises OnLogIn with them for a subscriber to handle. The subscriber can then pass
 * the server's reply to CheckResponseHasError, which shows or clears the shared validation
 * message. The forgotten-password and not-a-user buttons only raise their events.
 * LoadingIndicatorVisibility follows IsEnabled, and OnIsEnabledChanged refreshes it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Alnovio.Helpers;
using Shared.Helpers;

namespace Alnovio.Controls
{
    [AllowNotAuthorizedAccess]
    public partial class LoginPage
    {
        public LoginPage()
        {
            InitializeComponent();
            // Bindings resolve against this instance, so EmailValue and LoadingIndicatorVisibility
            // are read from here.
            DataContext = this;
            // This must come after InitializeComponent, which creates the ValidationMessage
            // element.
            ValidationTextBlock = ValidationMessage;
        }

        public string EmailValue { get; set; }

        public event EventHandler OnForgotPasswordClick;
        public event EventHandler OnNotAUserClick;
        [SuppressMessage("ReSharper", "EventNeverSubscribedTo.Global")]
        public event EventHandler<GenericEventArgs<DataStructures.LoginData>> OnLogIn;

        /// <summary>
        /// Returns true and shows the message when there is no User or its StatusCode is 10001.
        /// Otherwise it clears the message, so an error from an earlier attempt disappears.
        /// </summary>
        private bool CheckResponseHasError(NortaVex.ApiObjects.LoginResponse loginData)
        {
            if (loginData.User == null || loginData.User.StatusCode == 10001)
            {
                SetValidationMessage("Incorrect email or password");
                return true;
            }

            SetValidationMessage("");

            return false;
        }

        private void ForgotPassword_Click(object sender, RoutedEventArgs e)
        {
            if (OnForgotPasswordClick != null)
                OnForgotPasswordClick(this, EventArgs.Empty);
        }

        private void NotAUser_Click(object sender, RoutedEventArgs e)
        {
            if (OnNotAUserClick != null)
                OnNotAUserClick(this, EventArgs.Empty);
        }

        public string GetPassword()
        {
            return passwordBox.Password;
        }

        /// <summary>
        /// The property has no setter, so bound views re-read it only when this notification fires.
        /// </summary>
        protected override void OnIsEnabledChanged()
        {
            NotifyPropertyChanged("LoadingIndicatorVisibility");
        }

        /// <summary>
        /// The indicator is Visible while the page is disabled and Hidden while it is enabled.
        /// Hidden keeps its layout space.
        /// </summary>
        public Visibility LoadingIndicatorVisibility
        {
            get
            {
                if (IsEnabled)
                {
                    return Visibility.Hidden;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// A null or empty email or password gets the same message as a rejected response, and no
        /// event is raised. The password is read from passwordBox because PasswordBox.Password
        /// cannot be bound.
        /// </summary>
        private void loginButton_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(EmailValue) ||
                string.IsNullOrEmpty(passwordBox.Password))
            {
                SetValidationMessage("Incorrect email or password");
                return;
            }

            // With no subscriber, a valid click does nothing further.
            if (OnLogIn != null)
                OnLogIn(this, new GenericEventArgs<DataStructures.LoginData>(
                    new DataStructures.LoginData
                    {
                        Email = EmailValue,
                        Password = passwordBox.Password
                    }));
        }
    }
}
