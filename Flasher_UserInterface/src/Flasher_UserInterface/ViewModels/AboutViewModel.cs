/*
 * Backs the about window: its CloseWindow command sets IsAboutView to false on the FlasherModel
 * this class creates, then closes the open window whose DataContext is this view model.
 */
using Flasher_UserInterface.Helper;
using Flasher_UserInterface.Models;
using Flasher_UserInterface.Views;
using System.Windows;

namespace Flasher_UserInterface.ViewModels
{
    public class AboutViewModel : ViewModelBase
    {
        AboutView aboutView;
        private FlasherModel flasherModel = new FlasherModel();
        public RelayCommand CloseWindow { get; set; }

        public AboutViewModel()
        {
            CloseWindow = new RelayCommand(Shutdown);
        }

        private void Shutdown(object obj)
        {
            flasherModel.IsAboutView = false;
            // Windows are matched by DataContext reference, so only the window bound to this
            // instance closes, and the loop stops at the first match.
            foreach (Window window in Application.Current.Windows)
            {
                if (window.DataContext == this)
                {
                    window.Close();
                    break;
                }
            }
            
        }
    }
}
