/*
 * Tells the user an update is required and exposes the download URL given to the constructor for
 * binding. Clicking the link opens that URL, and the OK button only raises OnOkButtonClick.
 */
using System;
using System.Windows;
using System.Diagnostics;

namespace Alnovio.Controls
{
    public partial class UpdateRequiredPage : ControlBase
    {
        private readonly string _downloadLink;
        public string DownloadLink
        {
            get
            {
                return _downloadLink;
            }
        }

        public event EventHandler OnOkButtonClick;
        public UpdateRequiredPage(string url)
        {
            _downloadLink = url;
            InitializeComponent();
            DataContext = this;
        }

        private void DownloadLinkClick(object sender, RoutedEventArgs e)
        {
            // Process.Start with a URL hands it to the shell's default handler.
            Process.Start(_downloadLink);
        }

        private void OkButtonClick(object sender, RoutedEventArgs e)
        {
            if (OnOkButtonClick != null)
                OnOkButtonClick(this, EventArgs.Empty);
        }
    }
}
