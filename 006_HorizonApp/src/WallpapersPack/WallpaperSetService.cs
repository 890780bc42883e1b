/*
 * Sets the Windows desktop wallpaper. Set writes WallpaperStyle and TileWallpaper under the
 * current user's Control Panel\Desktop registry key. It then calls SystemParametersInfo with
 * SPI_SETDESKWALLPAPER to apply the image, save the change to the user profile and broadcast it.
 * Any exception comes back as ErrorCode -1 with the exception text. The class is used only through
 * its static Set.
 */
using LogHandler;
using System;
using System.Runtime.InteropServices;

namespace Horizon.App.WallpapersPack
{
    public sealed class WallpaperSetService
    {
        /// <summary>
        /// SPI_SETDESKWALLPAPER is action 20. The two flags combine to 0x03, which writes the
        /// setting to the profile and broadcasts the change.
        /// </summary>
        private const int SPI_SETDESKWALLPAPER = 20;
        private const int SPIF_UPDATEINIFILE = 0x01;
        private const int SPIF_SENDWININICHANGE = 0x02;

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int SystemParametersInfo(int uAction, int uParam, string lpvParam, int fuWinIni);

        private WallpaperSetService()
        {
        }

        /// <summary>
        /// The registry values written are WallpaperStyle/TileWallpaper: Stretched 2/0, Centered
        /// 1/0, Tiled 1/1.
        /// </summary>
        public enum Style : int
        {
            Tiled,
            Centered,
            Stretched
        }

        public static StatusModel Set(string wallpaperPath, Style style = Style.Stretched)
        {
            StatusModel status = new StatusModel();
            try
            {
                // OpenSubKey returns null when the key is missing. The first SetValue then throws
                // and the catch reports it.
                var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Control Panel\Desktop", true);
                if (style == Style.Stretched)
                {
                    key.SetValue(@"WallpaperStyle", 2.ToString());
                    key.SetValue(@"TileWallpaper", 0.ToString());
                }
                else if (style == Style.Centered)
                {
                    key.SetValue(@"WallpaperStyle", 1.ToString());
                    key.SetValue(@"TileWallpaper", 0.ToString());
                }
                else if (style == Style.Tiled)
                {
                    key.SetValue(@"WallpaperStyle", 1.ToString());
                    key.SetValue(@"TileWallpaper", 1.ToString());
                }
                else
                {
                    // Any value outside the three named styles falls back to the stretched
                    // settings.
                    key.SetValue(@"WallpaperStyle", 2.ToString());
                    key.SetValue(@"TileWallpaper", 0.ToString());
                }

                // The registry values come first, because the style is read from them when the
                // wallpaper is applied.
                SystemParametersInfo(SPI_SETDESKWALLPAPER, 0, wallpaperPath, SPIF_UPDATEINIFILE | SPIF_SENDWININICHANGE);
                return status;
            }
            catch (Exception ex)
            {
                status.ErrorCode = -1;
                status.Error = ex.ToString();
                return status;
            }
        }
    }
}
