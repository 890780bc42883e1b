/*
 * Data models for wallpapers: metadata, a list of entries, and file-stream holders for thumbnails
 * and images, each carrying StatusModel's error code and message.
 */
using LogHandler;

namespace Horizon.App;
public class Wallpaper : StatusModel
{
	public string FileName { get; set; } = "";
	public string Title { get; set; } = "";
	public string Author { get; set; } = "";
	public string Path { get; set; } = "";
	public uint Size { get; set; }
	public string ThumbnailPath { get; set; } = "";
}
public class WallpapersList : StatusModel
{
	public List<Wallpaper> Wallpapers { get; set; }
}
public class ThumbnailModel : StatusModel
{
	public FileStream Image { get; set; }
}
public class ImageModel : StatusModel
{
	public FileStream Image { get; set; }
}
