using System.ComponentModel;

namespace Flasher_UserInterface.Helper
{
    /// <summary>
    /// Base of the view models: tells the views which property changed
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            // ?. reads the event only once, so a handler removed between the check and the call
            // cannot cause a null call.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
