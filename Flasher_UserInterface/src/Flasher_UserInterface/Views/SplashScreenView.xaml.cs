/*
 * Code-behind of the splash window: loads its XAML, then sets a new SplashScreenViewModel as the
 * data context for its bindings.
 */
using System.Windows;

namespace Flasher_UserInterface.Views
{
    /// <summary>
    /// Interaction logic for SplashScreenView.xaml
    /// </summary>
    public partial class SplashScreenView : Window
    {
        public SplashScreenView()
        {
            InitializeComponent();
            this.DataContext = new Flasher_UserInterface.ViewModels.SplashScreenViewModel();
        }
    }
}
