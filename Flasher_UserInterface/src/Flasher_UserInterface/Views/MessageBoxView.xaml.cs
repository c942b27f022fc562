/*
 * Hosts the message dialog. It binds a MessageBoxViewModel built from the given message type and
 * lets a left-button press drag the window. Once the window has loaded, it removes the system menu
 * style through user32, which takes away the caption buttons and leaves the dialog's own buttons
 * for answering.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Animation;

namespace Flasher_UserInterface.Views
{
    public partial class MessageBoxView : Window
    {
        [DllImport("user32.dll", SetLastError = true)]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);
        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// GWL_STYLE selects the window style word, and WS_SYSMENU is the bit in it that gives the
        /// title bar its system menu and caption buttons.
        /// </summary>
        private const int GWL_STYLE = -16;
        private const int WS_SYSMENU = 0x80000;

        public MessageBoxView(Enum message_type)
        {
            InitializeComponent();
            this.Loaded += MessageBoxView_Loaded;
            this.MouseDown += Window_MouseDown;
            this.DataContext = new Flasher_UserInterface.ViewModels.MessageBoxViewModel(message_type);
        }

        /// <summary>
        /// Runs on Loaded because the native handle must already exist before its style can be read
        /// or changed.
        /// </summary>
        private void MessageBoxView_Loaded(object sender, RoutedEventArgs e)
        {
            var hwnd = new WindowInteropHelper(this).Handle;
            // Reads the current style, clears only the WS_SYSMENU bit with AND NOT, and writes the
            // result back, leaving all the other style bits unchanged.
            SetWindowLong(hwnd, GWL_STYLE, GetWindowLong(hwnd, GWL_STYLE) & ~WS_SYSMENU);
        }

        /// <summary>
        /// Only a left-button press starts DragMove; other buttons are ignored.
        /// </summary>
        private void Window_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
            {
                this.DragMove();
            }
        }
    }
}
