/*
 * Full-size preview of a downloaded wallpaper with a button that applies it as the desktop
 * background. The image is loaded from the view model's Path, so the file must already exist when
 * the window is built. SetWallpaperBtn_Click passes that path to WallpaperSetService.Set with the
 * stretched style. It shows a HorizonMessageBox only when the returned ErrorCode is nonzero.
 */
using Horizon.App.Services;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Horizon.App.WallpapersPack;
using System.Net.Http;
using LogHandler;

namespace Horizon.App.WallpapersPack.Views
{
    public partial class PreviewWallpaperWindow : Window
    {
        public WallpaperListItemViewModel wallpaperListItem { get; set; }
        public PreviewWallpaperWindow(WallpaperListItemViewModel wallpaper, bool hasOwner = false)
        {
            // An ownerless preview centers itself on screen once loaded.
            if (hasOwner == false)
                Loaded += (s, a) => GlobalWindowsMethods.CenterWindowOnScreen(this);
            wallpaperListItem = wallpaper;
            DataContext = wallpaperListItem;
            InitializeComponent();

            BitmapImage myImageSource = new BitmapImage();
            myImageSource.BeginInit();
            // OnLoad decodes the whole image during EndInit and releases the file afterwards.
            myImageSource.CacheOption = BitmapCacheOption.OnLoad;
            myImageSource.UriSource = new Uri(wallpaperListItem.Path);
            myImageSource.EndInit();

            ImageBorder.Background = new ImageBrush(myImageSource);
        }
        private void CloseBtn_MouseUp(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }

        private void SetWallpaperBtn_Click(object sender, RoutedEventArgs e)
        {
            StatusModel status = new StatusModel();

                // Set reports failures through the status rather than throwing, so a failed change
                // reaches the dialog below.
                status = WallpaperSetService.Set(wallpaperListItem.Path, WallpaperSetService.Style.Stretched);
                if (status.ErrorCode != 0)
                {
                    HorizonMessageBox horizonMessageBox = new HorizonMessageBox(status.Error, status.ErrorCode, true);
                    horizonMessageBox.Owner = this;
                    horizonMessageBox.ShowDialog();
                }
            
        }
    }
}
