/*
 * Window listing the available wallpapers in a grid. Window_Loaded starts LoadWallpapersList. It
 * fetches the list from WallpaperPacksServices and downloads any thumbnail not already on disk. It
 * then adds one WallpaperListItem for each wallpaper whose thumbnail is available, logging and
 * skipping the others. A ConnectionState is the DataContext and drives a status banner. The banner
 * shows a loading message during the fetch, stays visible with the error when the list request
 * fails, and is hidden after a successful load. Exceptions raised while loading are logged, not
 * shown.
 */
using Horizon.App.Services;
using LogHandler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Horizon.App.WallpapersPack.Views
{
    public partial class WallpapersWindow : Window
    {
        private ConnectionState connectionState { get; set; }

        /// <summary>
        /// With no owner the window centers itself after loading. A call with no arguments binds to
        /// the parameterless constructor below, which never centers.
        /// </summary>
        public WallpapersWindow(bool hasOwner = false)
        {
            connectionState = new ConnectionState();
            InitializeComponent();
            if (hasOwner == false)
                Loaded += (s, a) => GlobalWindowsMethods.CenterWindowOnScreen(this);
            DataContext = connectionState;
        }
        public WallpapersWindow()
        {
            connectionState = new ConnectionState();
            InitializeComponent();
            DataContext = connectionState;
        }

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            LoadWallpapersList();
        }
        /// <summary>
        /// async void, so Window_Loaded returns as soon as the first await yields.
        /// </summary>
        private async void LoadWallpapersList()
        {
            try
            {

                connectionState.Error = "Getting wallpapers from the server ...";
                connectionState.Visibility = Visibility.Visible;

                WallpaperPacksServices wallpaperPacksServices = new WallpaperPacksServices();
                var res = await wallpaperPacksServices.GetWallpapers();
                if (res.ErrorCode != 0)
                {
                    HorizonMessageBox horizonMessageBox = new HorizonMessageBox(res.Error, res.ErrorCode, true);
                    horizonMessageBox.Owner = this;
                    // Show is non-modal, so the banner update and return happen while the box is
                    // still open.
                    horizonMessageBox.Show();
                    connectionState.Error = res.Error;
                    connectionState.Visibility = Visibility.Visible;
                    return;
                }

                // Items are placed in grid columns 2 and 0 by turns, starting with column 2.
                int col = 2;
                int row = 0;

                // The first item sits alone in row 0 and the rest fill rows in pairs, so rows = 1
                // + ceil((n - 1) / 2). For 5 wallpapers that is 1 + 2 = 3 rows, and for 4 it is
                // also 1 + 2 = 3.
                int rows = (res.Wallpapers.Count - 1) % 2 == 0 ? ((res.Wallpapers.Count - 1) / 2 + 1) : ((res.Wallpapers.Count - 1) / 2 + 2);
                MyGrid.SetRowCountC(MainGrid, rows);
                for (int i = 0; i < res.Wallpapers.Count; i++)
                {
                    StatusModel wallpaperStatus = new StatusModel();
                    // A thumbnail already on disk skips the download.
                    if (wallpaperPacksServices.CheckThumbnailExists(res.Wallpapers[i].FileName) == false)
                    {
                        wallpaperStatus = await wallpaperPacksServices.GetWallpaperThumbnail(res.Wallpapers[i].FileName);
                    }
                    if (wallpaperStatus.ErrorCode == 0)
                    {
                        UserControls.WallpaperListItem wallpaperListItem = new UserControls.WallpaperListItem(res.Wallpapers[i], this);
                        // Odd indices start a new row: i = 1 moves to row 1 and i = 3 to row 2.
                        // The test uses the list index, while col flips only for added items, so a
                        // skipped thumbnail changes the later pairing.
                        if (i % 2 != 0)
                            row++;
                        wallpaperListItem.SetValue(Grid.RowProperty, row);
                        wallpaperListItem.SetValue(Grid.ColumnProperty, col);

                        if (col == 2)
                            col = 0;
                        else col = 2;

                        MainGrid.Children.Add(wallpaperListItem);

                    }
                    else
                    {
                        ErrorLogger.LogError("GetWallpaper-" + res.Wallpapers[i].FileName, new System.Collections.Generic.List<StatusModel> { wallpaperStatus });
                    }
                }
                connectionState.Error = res.Error;
                connectionState.Visibility = Visibility.Hidden;
            }
            catch (System.Exception ex)
            {
                // The banner is left showing the loading message, because Visibility is not reset
                // here.
                StatusModel status = new StatusModel { ErrorCode = -1, Error = ex.ToString() };
                ErrorLogger.LogError("LoadWallpapersList", new System.Collections.Generic.List<StatusModel> { status });
            }
        }

        private void CloseBtn_MouseUp(object sender, MouseButtonEventArgs e)
        {
            this.Close();
        }
    }
}
