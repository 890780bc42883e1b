/*
 * Display data for one wallpaper tile, all derived when Wallpaper is assigned. This covers title,
 * author, file name, size as a megabyte string, and local paths for the image and its thumbnail
 * under Paths.WallpapersPath. The properties raise no change notifications, so bindings pick up
 * their values only when first read. WallpaperListItem writes DownloadedPercentage during
 * downloads.
 */
using System;
using System.Windows.Media;

namespace Horizon.App.WallpapersPack
{
    public class WallpaperListItemViewModel
    {
        private Wallpaper _Wallpaper;
        private uint _DownloadedBytes = 0;
        public string Title { get; set; }
        public string FileName { get; set; }
        public string ThumbnailFileName { get; set; }
        public string Path { get; set; }
        public string ThumbnailPath { get; set; }
        public string FileSize { get; set; }
        public string Author { get; set; }
        public ImageSource? ImageSource { get; set; }
        public int DownloadedPercentage { get; set; }
        public Wallpaper Wallpaper
        {
            get
            {
                return _Wallpaper;
            }
            set
            {
                _Wallpaper = value;
                Title = value.Title;
                FileName = value.FileName;
                FileSize = ConvertBytesToMegabytes(value.Size).ToString() + " MB";
                // Replaces every "-wp" with "-wp-tmb": "sunset-wp.jpg" becomes
                // "sunset-wp-tmb.jpg".
                ThumbnailFileName = value.FileName.Replace("-wp", "-wp-tmb");
                Author = value.Author;
                // A rejected name throws from this setter after the fields above have already been
                // assigned.
                Path = CombineWithFileName(Paths.WallpapersPath, value.FileName);
                ThumbnailPath = CombineWithFileName(System.IO.Path.Combine(Paths.WallpapersPath, "Thumbnails"), ThumbnailFileName);
            }
        }

        /// <summary>
        /// The name must equal its own GetFileName result. "a.jpg" passes, while "../a.jpg",
        /// "sub\a.jpg", "", "." and ".." throw.
        /// </summary>
        private static string CombineWithFileName(string folder, string fileName)
        {
            string name = System.IO.Path.GetFileName(fileName);
            if (string.IsNullOrEmpty(name) || name == "." || name == ".." || name != fileName)
                throw new ArgumentException("Invalid wallpaper file name.", nameof(fileName));
            return System.IO.Path.Combine(folder, name);
        }

        private float ConvertBytesToMegabytes(long bytes)
        {
            // Rounds to two decimals: 5,500,000 bytes is 5.2452 MB, times 100 is 524.52, which
            // rounds to 525, giving 5.25.
            return (float)Math.Round((bytes / 1024f / 1024f) * 100) / 100;
        }
    }
}
