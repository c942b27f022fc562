/*
 * Code-behind of the subsystem selection window: loads its XAML, then binds it to a new
 * SubsystemSelectionViewModel.
 */
using System.Windows;

namespace Flasher_UserInterface.Views
{
    /// <summary>
    /// Interaction logic for SubsystemSelectionView.xaml
    /// </summary>
    public partial class SubsystemSelectionView : Window
    {
        public SubsystemSelectionView()
        {
            InitializeComponent();
            this.DataContext = new Flasher_UserInterface.ViewModels.SubsystemSelectionViewModel();
        }
    }
}
