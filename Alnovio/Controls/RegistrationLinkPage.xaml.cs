using System;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Security.Permissions;

namespace Alnovio.Controls
{
    /// <summary>
    /// Interaction logic for RegistrationLinkPage.xaml
    /// </summary>
    [AllowNotAuthorizedAccess]
    public partial class RegistrationLinkPage : ControlBase
    {
        #region Public Interface

        /// <summary>
        /// Occurs when the Ok button in the control is clicked.
        /// </summary>
        public event EventHandler OnOkButtonClick;

        /// <summary>
        /// The default RegistrationLinkPage constructor.
        /// </summary>
        public RegistrationLinkPage()
        {
            // Loads the XAML, which wires the Hyperlink to RegistrationRequestNavigate and the OK
            // button to OkButton_Click; neither handler fires without this call.
            InitializeComponent();
        }

        #endregion;

        #region Control Handlers

        /// <summary>
        /// The Ok button was pressed. Hide this dialog
        /// </summary>
        /// <param name="sender">Object that raised the event.</param>
        /// <param name="e">Information about the event that was raised.</param>
        private void OkButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // With no subscriber the click does nothing; this control never hides itself, so the
            // listener must close it.
            if (OnOkButtonClick != null)
            {
                OnOkButtonClick(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Event handler for when the re-registartion link is clicked.
        /// </summary>
        /// <param name="sender">Object that raised the event.</param>
        /// <param name="e">Information about the event that was raised.</param>
        private void RegistrationRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // A Hyperlink outside a navigation host does not open its target, so the default
            // browser is started here. This address is hard-coded apart from e.Uri and must be
            // kept equal to NavigateUri in the XAML.
            Process.Start(@"https://accounts.example/a/#/access/register");
        }
        #endregion
    }
}
