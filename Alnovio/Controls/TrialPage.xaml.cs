/*
 * Offers a trial. A click raises OnTrialRequest with empty arguments and does nothing else, so
 * handling the request is up to the subscriber. The page binds to itself, so its loading
 * indicator, visible while the page is disabled, updates when OnIsEnabledChanged raises the
 * property change.
 */
using System;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;

using Alnovio.Helpers;
using Shared.Helpers;

namespace Alnovio.Controls
{
    public partial class TrialPage : ControlBase
    {
        public Visibility LoadingIndicatorVisibility
        {
            get { return IsEnabled ? Visibility.Hidden : Visibility.Visible; }
        }

        public event EventHandler OnTrialRequest;

        public TrialPage()
        {
            InitializeComponent();
            DataContext = this;

            ValidationTextBlock = ValidationMessage;
        }

        protected override void OnIsEnabledChanged()
        {
            NotifyPropertyChanged("LoadingIndicatorVisibility");
        }

        private void TrialButtonClick(object sender, RoutedEventArgs e)
        {
            if (OnTrialRequest != null)
            {
                OnTrialRequest(this, EventArgs.Empty);
            }
        }
    }
}
