/*
 * Shows statistics for a shared file and loads each recipient's view tracks on demand. A click on
 * a recipient row toggles that recipient's detail panel when the recipient has statistics.
 * ShowStatistics fetches a recipient's details using the share GUID from the control's view model.
 * On success it fills the recipient's record list; on failure it hides the panel and shows the
 * status message.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Alnovio.Helpers;
using Alnovio.ViewModels;

namespace Alnovio.Controls
{
    /// <summary>
    /// Interaction logic for SharedFileStatistics.xaml
    /// </summary>
    public partial class SharedFileStatistics : ControlBase
    {
        /// <summary>
        /// Kept so the statistics handler can read the share GUID of the displayed file.
        /// </summary>
        SharedFileStatisticsViewModel _viewModel;
        public double MoreInfoColumnWidth
        {
            get { return 30; }
        }
        public double DetailsColumnWidth
        {
            get { return 40; }
        }

        public SharedFileStatistics(SharedFileStatisticsViewModel context)
        {
            InitializeComponent();
            DataContext = _viewModel = context;
        }

        private void ShowStatistics(object sender, RoutedEventArgs e)
        {
            DoWithViewModel<SharedFileRecipientStatisticsViewModel>(sender, model =>
            {
                // A recipient that is already loaded or mid-fetch is left alone. A failed fetch
                // leaves the loaded flag false, so a later call retries.
                if(!model.IsRecipientStatisticsLoaded && !model.IsLoading)
                {
                    model.IsLoading = true;
                    // Fetched once per recipient. Until the reply arrives the loading flag stops
                    // a second check from starting another fetch.
                    AlnovioActionsHelper.GetRecipientDetails(_viewModel.SharedFileDetails.Share.ShareGuid, model.Recipient.RecipientUserGuid, data =>
                    {
                        CallUiAction(() =>
                        {
                            // Cleared before the status check so that both the failure path and
                            // the success path release the flag.
                            model.IsLoading = false;

                            if(data.Status.StatusCode != (int)NortaVex.EnumSharedFileStatisticsStatus.Successfull)
                            {
                                // On failure the detail panel is hidden and the status message is
                                // shown in a 300 by 300 info dialog.
                                model.IsRecipientStatisticsVisible = false;
                                Shared.Dialogs.SimpleDialog.ShowInfo(data.Status.StatusMessage, true, 300, 300);
                                return;
                            }

                            // Tracks are added newest first, ordered by view start time.
                            foreach (var track in data.Tracks.OrderByDescending(x => x.ViewStartTime))
                            {
                                model.RecipientStatisticRecords.Add(new RecipientStatisticRecordViewModel(track));
                            }
                            // Set only after every track is added, which stops any later call from
                            // fetching and appending the same records again.
                            model.IsRecipientStatisticsLoaded = true;
                        });
                    });
                }
            });
        }

        private void RecipientStatisticsClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            DoWithViewModel<SharedFileRecipientStatisticsViewModel>(sender, model => {
                // Clicks on recipients without statistics are ignored. Toggling only shows or
                // hides the panel; loading happens in ShowStatistics.
                if (model.Recipient.HasStatistics)
                {
                    model.IsRecipientStatisticsVisible = !model.IsRecipientStatisticsVisible;
                }
            });
        }
    }
}
