/*
 * Declares a bare control. Overriding DefaultStyleKey makes WPF take its template from a theme
 * style keyed to UserProgressBar.
 */
using System.Windows;
using System.Windows.Controls;

namespace Flasher_UserInterface.UserControls
{
    public class UserProgressBar : Control
    {
        static UserProgressBar() {

            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(UserProgressBar), new FrameworkPropertyMetadata(typeof(UserProgressBar)));
        }
    }
}
