/*
 * One tile in the wallpaper list, showing a thumbnail and a single button that either downloads
 * the full image or opens a preview. The constructor picks the starting state from disk. An
 * existing file whose byte count equals Wallpaper.Size counts as downloaded, and an existing file
 * of any other length is deleted. A download disables the button and calls
 * WallpaperPacksServices.GetWallpaper with a token tied to the owner window's closing. The
 * progress bar follows DownloadedPercent events. A failure shows a HorizonMessageBox and resets
 * the tile.
 */
using LogHandler;
using Horizon.App.WallpapersPack.Views;
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace Horizon.App.WallpapersPack.UserControls
{
    public partial class WallpaperListItem : UserControl
    {
        public WallpaperListItemViewModel wallpaperListItem { get; set; }
        private Window _ownerWindow = new Window();
        /// <summary>
        /// One source serves all downloads from this tile. It is cancelled when the owner window
        /// starts closing.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();


        public WallpaperListItem(Wallpaper wallpaper, Window ownerWindow)
        {
            _ownerWindow = ownerWindow;
            wallpaperListItem = new WallpaperListItemViewModel() { Wallpaper = wallpaper };
            // Uses Closing, so the token is cancelled as soon as the window begins to close.
            _ownerWindow.Closing += OwnerWindowClosed;
            DataContext = wallpaperListItem;
            InitializeComponent();

            if (File.Exists(wallpaperListItem.Path))
            {
                // Reads the whole file only to compare its length. Example: Size 4,194,304 with
                // 1,000,000 bytes on disk, so the file is deleted and the download is offered
                // again.
                if (File.ReadAllBytes(wallpaperListItem.Path).Length == wallpaperListItem.Wallpaper.Size)
                {
                    // 100 fills the inner bar to the full outer width.
                    UpdateDownloadProgress(100);
                    SetButtonToPreviewBtn();
                }
                else
                {
                    File.Delete(wallpaperListItem.Path);
                    SetButtonToDownloadBtn();
                }
            }
            else
                SetButtonToDownloadBtn();

            System.Windows.Media.Imaging.BitmapImage myImageSource = new System.Windows.Media.Imaging.BitmapImage();
            myImageSource.BeginInit();
            // OnLoad decodes the image during EndInit and does not keep the thumbnail file open
            // afterwards.
            myImageSource.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
            myImageSource.UriSource = new Uri(wallpaperListItem.ThumbnailPath);
            myImageSource.EndInit();

            ImageBorder.Background = new System.Windows.Media.ImageBrush(myImageSource);
        }

        private void OwnerWindowClosed(object sender, EventArgs e)
        {
            _cancellationTokenSource?.Cancel();
        }

        private async void DownloadWallpaper(object sender, RoutedEventArgs e)
        {
            // Detaches both click handlers and disables the button, so a second click can't start
            // another download while this one runs.
            SetButtonToDownloadingBtn();
            WallpaperPacksServices wallpaperPacksServices = new WallpaperPacksServices();
            wallpaperPacksServices.DownloadedPercent += HandleDownloadProggressBar;
            var status = await wallpaperPacksServices.GetWallpaper(wallpaperListItem.FileName, _cancellationTokenSource.Token);
            // A nonzero code, including the cancellation result, shows the error and returns the
            // tile to its download state.
            if (status.ErrorCode == 0)
            {
                SetButtonToPreviewBtn();
            }
            else
            {
                HorizonMessageBox horizonMessageBox = new HorizonMessageBox(status.Error, status.ErrorCode, true);
                // The box is owned by the list window's own Owner, not by the list window.
                horizonMessageBox.Owner = _ownerWindow.Owner;
                horizonMessageBox.ShowDialog();
                UpdateDownloadProgress(0);
                SetButtonToDownloadBtn();
            }
        }
        /// <summary>
        /// Stores the percentage, then queues the bar update on this control's dispatcher at
        /// Background priority. This lets the event be raised from any thread without waiting for
        /// the UI.
        /// </summary>
        private void HandleDownloadProggressBar(object sender, int e)
        {
            wallpaperListItem.DownloadedPercentage = e;
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => UpdateDownloadProgress(e)));
        }
        private void PreviewWallpaper(object sender, RoutedEventArgs e)
        {
            // Passing true stops the preview from centering itself, since it is given an owner
            // just below.
            PreviewWallpaperWindow previewWallpaperWindow = new PreviewWallpaperWindow(wallpaperListItem, true);
            previewWallpaperWindow.Owner = _ownerWindow;
            previewWallpaperWindow.ShowDialog() ;
        }

        /// <summary>
        /// Each button setter removes both handlers before adding one, so exactly one of download
        /// or preview is attached whatever the prior state. Removing a handler that isn't attached
        /// does nothing.
        /// </summary>
        private void SetButtonToDownloadBtn()
        {
            WallpaperBtn.IsEnabled = true;
            WallpaperBtn.Style = System.Windows.Application.Current.Resources["DownloadButtonStyle"] as Style;
            WallpaperBtn.Click -= PreviewWallpaper;
            WallpaperBtn.Click -= DownloadWallpaper;
            WallpaperBtn.Click += DownloadWallpaper;
        }
        private void SetButtonToDownloadingBtn()
        {
            WallpaperBtn.IsEnabled = false;
            WallpaperBtn.Click -= PreviewWallpaper;
            WallpaperBtn.Click -= DownloadWallpaper;
            WallpaperBtn.Style = System.Windows.Application.Current.Resources["DownloadingButtonStyle"] as Style;
        }
        private void SetButtonToPreviewBtn()
        {
            WallpaperBtn.IsEnabled = true;
            WallpaperBtn.Style = System.Windows.Application.Current.Resources["PreviewImageButtonStyle"] as Style;
            WallpaperBtn.Click -= PreviewWallpaper;
            WallpaperBtn.Click -= DownloadWallpaper;
            WallpaperBtn.Click += PreviewWallpaper;
        }

        /// <summary>
        /// e is a percentage from 0 to 100. With an outer width of 200 and e = 37, the inner width
        /// is 37 * 200 / 100 = 74. The outer Width must be set explicitly, because an auto (NaN)
        /// width gives NaN.
        /// </summary>
        private void UpdateDownloadProgress(int e)
        {
            DownloadProgressInner.Width = (e * DownloadProgressOuter.Width) / 100;
        }
    }
}
