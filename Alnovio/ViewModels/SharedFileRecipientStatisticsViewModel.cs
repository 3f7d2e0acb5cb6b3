/*
 * Backs one recipient row in a shared file's statistics. The totals come from the RecipientInfo
 * and show as empty when zero or less. HasStatistics drives the name's link styling and whether
 * the toggle shows. IsLoading switches the row between the loading indicator and the details, and
 * IsRecipientStatisticsVisible shows or hides the per-event records in RecipientStatisticRecords.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using NortaVex.ApiObjects;
using Shared.Extensions;

namespace Alnovio.ViewModels
{
    public class SharedFileRecipientStatisticsViewModel : ViewModelBase
    {
        private bool _isLoading;
        private bool _isRecipientStatisticsVisible;

        public bool IsRecipientStatisticsLoaded { get; set; }

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                // Background, indicator and details visibility are all computed from this flag, so
                // naming them here makes them refresh together.
                NotifyPropertyChanged("RecordBackground", "LoadingIndicatorVisibility", "RecipientDetailsVisibility");
            }
        }

        public RecipientInfo Recipient { get; private set; }

        public string FullName
        {
            // Trimming removes the space left by a missing part, so first name Ann with an empty
            // last name gives "Ann".
            get { return "{0} {1}".Apply(Recipient.RecipientFirstName, Recipient.RecipientLastName).Trim(); }
        }

        public string TotalViewed
        {
            // A count of 3 shows as "3x". Prints and downloads use the same pattern.
            get { return Recipient.RecipientTotalViewCount <= 0 ? "" : "{0}x".Apply(Recipient.RecipientTotalViewCount); }
        }

        public string TotalTime
        {
            // Seconds are turned into a TimeSpan before formatting, so 90 becomes one minute
            // thirty.
            get { return Recipient.RecipientTotalViewSeconds <= 0 ? "" : TimeSpan.FromSeconds(Recipient.RecipientTotalViewSeconds).ToShortPrettyFormat(); }
        }  
        
        public string TotalPrinted
        {
            get { return Recipient.RecipientTotalPrintCount <= 0 ? "" : "{0}x".Apply(Recipient.RecipientTotalPrintCount); }
        }
        
        public string TotalDownloaded
        {
            get { return Recipient.RecipientTotalDownloadCount <= 0 ? "" : "{0}x".Apply(Recipient.RecipientTotalDownloadCount); }
        }

        public Visibility RecipientStatisticsToggleButtonVisibility
        {
            // Hidden rather than Collapsed keeps the button's layout space reserved on rows
            // without statistics.
            get { return Recipient.HasStatistics ? Visibility.Visible : Visibility.Hidden; }
        }

        public Brush FullNameColor
        {
            // Recipients with statistics get a blue name and a hand cursor (below), styled as a
            // link; others stay black with an arrow.
            get { return new SolidColorBrush(Recipient.HasStatistics ? Color.FromRgb(60, 147, 206) : Colors.Black); }
        }

        public Cursor FullNameCursor
        {
            get { return Recipient.HasStatistics ? Cursors.Hand : Cursors.Arrow; }
        }

        public bool IsRecipientStatisticsVisible
        {
            get { return _isRecipientStatisticsVisible; }
            set
            {
                _isRecipientStatisticsVisible = value;
                NotifyPropertyChanged("IsRecipientStatisticsVisible", "RecipientStatisticsVisibility");
            }
        }

        public Visibility RecipientStatisticsVisibility
        {
            get { return IsRecipientStatisticsVisible ? Visibility.Visible : Visibility.Collapsed; }
        }

        public ObservableCollection<RecipientStatisticRecordViewModel> RecipientStatisticRecords { get; set; }

        public Visibility LoadingIndicatorVisibility
        {
            get { return IsLoading ? Visibility.Visible : Visibility.Collapsed; }
        }

        public Visibility RecipientDetailsVisibility
        {
            get { return IsLoading ? Visibility.Collapsed : Visibility.Visible; }
        }

        public Brush RecordBackground
        {
            // Fully transparent while loading, light gray otherwise.
            get { return IsLoading ? new SolidColorBrush(Color.FromArgb(0, 0, 0, 0)) : new SolidColorBrush(Color.FromArgb(255, 245, 245, 245)); }
        }

        public SharedFileRecipientStatisticsViewModel(RecipientInfo recipient)
        {
            Recipient = recipient;
            // Records start empty, so the row has no per-event data until the collection is
            // filled.
            RecipientStatisticRecords = new ObservableCollection<RecipientStatisticRecordViewModel>();
        }
    }
}
