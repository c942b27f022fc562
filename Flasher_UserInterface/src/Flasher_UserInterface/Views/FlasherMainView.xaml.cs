/*
 * Code-behind for the main window. It creates the FlasherViewModel and binds it, lets a
 * left-button press anywhere drag the window, and opens a button's context menu on left click
 * instead of right click. Each time the window loses activation, it keeps itself topmost if an
 * AboutView window is open.
 */
using Flasher_UserInterface.Views;
using FlasherCommunicator.FlasherDefinitions;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;

namespace Flasher_UserInterface.Views
{
    /// <summary>
    /// Interaction logic for FlasherMainView.xaml
    /// </summary>
    public partial class FlasherMainView : Window
    {
        private Flasher_UserInterface.ViewModels.FlasherViewModel flasherViewModel;

        public FlasherMainView()
        {
            InitializeComponent();
            this.MouseDown += Window_MouseDown;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            flasherViewModel = new Flasher_UserInterface.ViewModels.FlasherViewModel();
            this.DataContext = flasherViewModel;
        }
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }
        /// <summary>
        /// Marking the right-button release as handled keeps the default right-click context menu
        /// from opening, so menus open only through the left-click handler.
        /// </summary>
        private void Button_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }
        /// <summary>
        /// Highlights the About button in the view model, then opens the button's menu. The
        /// ContextMenu lives outside the window's visual tree, so the button's DataContext is
        /// copied to it first, which keeps the menu's bindings working.
        /// </summary>
        private void Button_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            flasherViewModel.highLightButton("About");
            Button b = sender as Button;
            if(b != null)
            {
                b.ContextMenu.DataContext = b.DataContext;
                b.ContextMenu.IsOpen = true;
            }
        }

        /// <summary>
        /// Stops right-button releases inside the menu from bubbling on.
        /// </summary>
        private void ContextMenu_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        /// <summary>
        /// Runs when focus moves away. Topmost stays set while any AboutView exists and is cleared
        /// otherwise.
        /// </summary>
        void Window_Deactivated(object sender, EventArgs e)
        {
            var about_window = Application.Current.Windows.OfType<AboutView>().FirstOrDefault();
            ((Window)sender).Topmost = about_window != null;
        }

    }
}
