using System;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Alnovio.Controls
{
    /// <summary>
    /// Interaction logic for SecureAttachmentsMessage.xaml
    /// </summary>
    public partial class SecureAttachmentsMessage : ControlBase
    {
        #region Public Events

        /// <summary>
        /// Event that fires when the user clicks the Ok button.
        /// </summary>
        public event EventHandler OnOkButtonClick;

        /// <summary>
        /// Event that fires when the user clicks on the settings link.
        /// </summary>
        public event EventHandler OnSettingsNavigate;

        #endregion

        #region Construction and Destruction

        /// <summary>
        /// The default SecureAttachmentsMessage constructor.
        /// </summary>
        public SecureAttachmentsMessage()
        {
            // Loads the XAML, which wires the Settings link to SettingsNavigate and the OK button
            // to OkButtonClick.
            InitializeComponent();
        }
        #endregion

        #region Control Handlers

        /// <summary>
        /// Called when the user clicks on the Settings link.
        /// </summary>
        /// <param name="sender">The object that raised this event.</param>
        /// <param name="e">Extended information about this event.</param>
        private void SettingsNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The link's NavigateUri is only about:blank, so that the Hyperlink raises
            // RequestNavigate. Nothing opens that address; the settings screen is whatever the
            // listener shows.
            if (OnSettingsNavigate != null)
            {
                // The sender is this control and carries no data, so listeners cannot learn which
                // link was clicked.
                OnSettingsNavigate(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Called when the user clicks on the OK button.
        /// </summary>
        /// <param name="sender">The object that raised this event.</param>
        /// <param name="e">Extended information about this event.</param>
        private void OkButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            // With no subscriber the click does nothing; dismissing the message is left to the
            // listener.
            if (OnOkButtonClick != null)
            {
                OnOkButtonClick(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}
