using System.Diagnostics;
using System.Windows;

namespace Alnovio.Controls
{
    /// <summary>
    /// Shown to a free account whose trial has ended; the link opens the plans in the browser.
    /// </summary>
    public partial class UpgradePage : ControlBase
    {
        public UpgradePage()
        {
            InitializeComponent();
        }

        private void UpgradeClick(object sender, RoutedEventArgs e)
        {
            Process.Start("https://alnovio.com");
        }
    }
}
