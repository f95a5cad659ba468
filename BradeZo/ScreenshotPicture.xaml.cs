/*
 * Shows one screenshot loaded from the address in Link, and opens that same address through the
 * shell when the image is clicked. Link has to be set before the Loaded event, because loading
 * builds the image from it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Diagnostics;

namespace BradeZo
{
    public partial class ScreenshotPicture : UserControl
    {
        public ScreenshotPicture()
        {
            InitializeComponent();
        }

        private string link;
        public string Link
        {
            get { return link; }
            set { link = value; }
        }

        private void img_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Process.Start hands the address to the shell, which opens it with the default
            // handler for its scheme.
            Process.Start(Link);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            img.Source = null;
                Uri screenshotUri = new Uri(Link);
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.UriSource = screenshotUri;
                image.EndInit();
                this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate()
                {
                    img.Source = image;

                }));
        }
    }
}
