/*
 * Hosts the insert-before-send message view. Its view model is built from the file-share security
 * settings passed to the constructor and becomes the data context.
 */
using Alnovio.DataStructures;
using Alnovio.ViewModels;

namespace Alnovio.Controls
{
    /// <summary>
    /// Interaction logic for InsertBeforeSendMessage.xaml
    /// </summary>
    public partial class InsertBeforeSendMessage : ControlBase
    {
        public InsertBeforeSendMessage(FileShareSecuritySettings settings)
        {
            InitializeComponent();
            DataContext = new InsertBeforeSendMessageViewModel(settings);
        }
    }
}
