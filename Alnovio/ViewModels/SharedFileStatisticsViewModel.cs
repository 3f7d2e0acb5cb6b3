/*
 * Wraps a shared-file details response for the statistics view. It exposes the file name from the
 * share's document path and one recipient row view model per recipient, in the response's order.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using NortaVex.ApiObjects;

namespace Alnovio.ViewModels
{
    public class SharedFileStatisticsViewModel : ViewModelBase
    {
        public SharedFileDetailsResponse SharedFileDetails { get; private set; }

        public string FileName
        {
            get { return Path.GetFileName(SharedFileDetails.Share.DocumentPath); }
        }

        public ObservableCollection<SharedFileRecipientStatisticsViewModel> RecipientsStatisticsRecords { get; set; }

        public SharedFileStatisticsViewModel(SharedFileDetailsResponse data)
        {
            SharedFileDetails = data;
            // The rows are built once, here. The collection is a copy, so later changes to the
            // response's recipient list do not appear in it.
            RecipientsStatisticsRecords = new ObservableCollection<SharedFileRecipientStatisticsViewModel>(SharedFileDetails.Recipients.Select(x => new SharedFileRecipientStatisticsViewModel(x)));
        }
    }
}
