/*
 * Code-behind of the About window: after loading its XAML it binds the window to a new
 * AboutViewModel.
 */
using System.Windows;

namespace Flasher_UserInterface.Views
{
    /// <summary>
    /// Interaction logic for AboutView.xaml
    /// </summary>
    public partial class AboutView : Window
    {
        public AboutView()
        {
            InitializeComponent();
            this.DataContext = new Flasher_UserInterface.ViewModels.AboutViewModel();
        }
    }
}
