using System;
using System.Windows;

namespace Alnovio.Controls
{
    /// <summary>
    /// Shown after a password reset; OK leads back to the login page.
    /// </summary>
    [AllowNotAuthorizedAccess]
    public partial class PasswordSentPage : ControlBase
    {
        public event EventHandler OnOkButtonClick;

        public PasswordSentPage()
        {
            InitializeComponent();
        }

        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            if (OnOkButtonClick != null)
                OnOkButtonClick(this, EventArgs.Empty);
        }
    }
}
