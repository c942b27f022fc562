/*
 * Loads SplashScreen.png from the entry assembly's folder on construction and exposes it as
 * SplashScreenImage, whose setter raises PropertyChanged for binding.
 */
using Flasher_UserInterface.Helper;
using System;
using System.IO;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Flasher_UserInterface.ViewModels
{
    class SplashScreenViewModel : ViewModelBase
    {
        private ImageSource splash_screen_image;
        private const string SPLASH_SCREEN_IMAGE = "SplashScreen.png";

        public SplashScreenViewModel() {

            BitmapImage bitmap_image = new BitmapImage();
            bitmap_image.BeginInit();
            bitmap_image.UriSource = new Uri(Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), SPLASH_SCREEN_IMAGE));
            // With both decode sizes set, the image is decoded at exactly 400 by 300, stretched if
            // its aspect ratio differs. This also bounds the memory the bitmap takes.
            bitmap_image.DecodePixelHeight = 300;
            bitmap_image.DecodePixelWidth = 400;
            bitmap_image.EndInit();
            SplashScreenImage = bitmap_image;
        }
        public ImageSource SplashScreenImage
        {
            get
            {
                return splash_screen_image;
            }
            set
            {
                splash_screen_image = value;
                this.RaisePropertyChanged(nameof(SplashScreenImage));
            }
        }
    }
}
