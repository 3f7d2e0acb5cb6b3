using System.ComponentModel;

namespace Alnovio.ViewModels
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(params string[] propertyNames)
        {
            // Copied to a local so a handler removed during the loop cannot leave a null to call.
            var handler = PropertyChanged;
            if (handler != null)
            {
                // Each name raises its own event, in the order given; no names raise nothing.
                foreach (var propertyName in propertyNames)
                {
                    handler(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }
    }
}
