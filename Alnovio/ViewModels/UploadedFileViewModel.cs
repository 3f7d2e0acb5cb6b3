/*
 * Tracks one file being uploaded: its local path, display name, an AWSPath value, and a percentage
 * that raises a change notification each time it is set.
 */
using System.IO;

namespace Alnovio.ViewModels
{
    public class UploadedFileViewModel : ViewModelBase
    {
        private int _uploadPercent;

        public string FilePath { get; set; }
        public string FileName { get; set; }
        public string AWSPath { get; set; }
        
        public UploadedFileViewModel(string filePath, string fileName = null)
        {
            FilePath = filePath;
            // Without an explicit name, the last segment of the path is used, so C:\docs\a.pdf
            // gives a.pdf.
            FileName = fileName ?? Path.GetFileName(FilePath);
        }

        public int UploadPercent
        {
            get { return _uploadPercent; }
            set
            {
                _uploadPercent = value;
                NotifyPropertyChanged("UploadPercent");
            }
        }
    }
}
