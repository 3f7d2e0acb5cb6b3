/*
 * Loading placeholder control that serves as its own data context and exposes a settable text,
 * which starts as "Processing..." when the control is constructed.
 */
namespace Alnovio.Controls
{
    /// <summary>
    /// Interaction logic for LoadingPage.xaml
    /// </summary>
    public partial class LoadingPage : ControlBase
    {
        string _loadingText;
        public string LoadingText
        {
            get { return _loadingText; }
            set 
            { 
                _loadingText = value;
                // The notification lets bindings show text changed after construction, which the
                // field assignment alone would not do.
                NotifyPropertyChanged("LoadingText");
            }
        }

        public LoadingPage()
        {
            InitializeComponent();
            DataContext = this;

            LoadingText = "Processing...";
        }
    }
}
