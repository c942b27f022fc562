/*
 * Starts the program by showing the splash screen, building and showing the main window, then
 * closing the splash, so the splash is visible while the main window's constructor and first Show
 * run.
 */
using System.Windows;
using Flasher_UserInterface.Views;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace Flasher_UserInterface
{
    /// <summary>
    /// Shows the splash screen while the main window is made
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            SplashScreenView splashScreen = new SplashScreenView();
            splashScreen.Show();
            this.MainWindow = new FlasherMainView();
            this.MainWindow.Show();
            splashScreen.Close();
        }
    }
}
