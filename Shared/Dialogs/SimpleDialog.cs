using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Shared.Extensions;

namespace Shared.Dialogs
{
    /// <summary>
    /// A small window with a message or a control and an OK button. It opens without blocking the
    /// caller; with autoClose it closes itself after a few seconds.
    /// </summary>
    public class SimpleDialog : Window
    {
        /// <summary>
        /// Counted from when the window has loaded, not from construction.
        /// </summary>
        private static readonly TimeSpan AutoCloseDelay = TimeSpan.FromSeconds(5);

        private SimpleDialog(string title, UIElement content, bool showOkButton, bool autoClose, int width, int height)
        {
            Title = title;
            Width = width;
            Height = height;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            ResizeMode = ResizeMode.NoResize;
            // Topmost keeps this non-blocking dialog above other windows, including the one that
            // opened it.
            Topmost = true;

            var panel = new DockPanel { Margin = new Thickness(10) };
            if (showOkButton)
            {
                // IsDefault lets Enter press OK, which closes the window.
                var okButton = new Button { Content = "OK", MinWidth = 75, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 10, 0, 0), IsDefault = true };
                okButton.Click += (s, e) => Close();
                // The button is docked and added before the content, so the content, the last
                // child, fills the space that remains.
                DockPanel.SetDock(okButton, Dock.Bottom);
                panel.Children.Add(okButton);
            }
            panel.Children.Add(content);
            Content = panel;

            if (autoClose)
            {
                var timer = new DispatcherTimer { Interval = AutoCloseDelay };
                // Stopped on the first tick, so the timer closes the window only once.
                timer.Tick += (s, e) => { timer.Stop(); Close(); };
                // Starting on Loaded makes the delay count from when the window is shown.
                Loaded += (s, e) => timer.Start();
            }
        }

        private static SimpleDialog ShowMessage(string title, string message, bool autoClose, int width, int height)
        {
            var dialog = new SimpleDialog(title, new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap }, true, autoClose, width, height);
            // Show, not ShowDialog: the call returns at once and the caller does not wait for OK.
            dialog.Show();
            return dialog;
        }

        public static void ShowInfo(string message, bool autoClose = false, int width = 300, int height = 200)
        {
            ShowMessage(Constants.ProductInfo.FriendlyName, message, autoClose, width, height);
        }

        public static void ShowError(string message, bool autoClose = false, int width = 300, int height = 200)
        {
            ShowMessage("{0} - Error".Apply(Constants.ProductInfo.FriendlyName), message, autoClose, width, height);
        }

        /// <summary>
        /// The control brings its own buttons; the caller closes the returned dialog.
        /// </summary>
        public static SimpleDialog ShowWithContent(UIElement content, bool autoClose = false, int width = 300, int height = 200)
        {
            // No OK button here: without autoClose, only the content or the caller can close the
            // dialog.
            var dialog = new SimpleDialog(Constants.ProductInfo.FriendlyName, content, false, autoClose, width, height);
            dialog.Show();
            return dialog;
        }
    }
}
