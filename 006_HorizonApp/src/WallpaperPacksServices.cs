/*
 * Fetches wallpaper data from a remote API: the wallpaper list, thumbnails saved into a Thumbnails
 * subfolder, and full wallpapers streamed to disk with progress. The async methods report failure
 * through a StatusModel-based result instead of throwing; -1000 marks a failed connection check
 * and -1 a caught exception. Thumbnail and wallpaper file paths pass through ResolveInFolder, so a
 * file name stays inside its folder. Download progress reaches DownloadedPercent through Handler
 * as a whole percentage.
 */
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using Horizon.App.Utilities;
using LogHandler;
using Newtonsoft.Json;

namespace Horizon.App;
public class WallpaperPacksServices
{
	public async Task<WallpapersList> GetWallpapers()
	{
		WallpapersList WallpapersList = new();
		try
		{
			// GetWallpaperThumbnail never creates the Thumbnails folder, so it relies on this
			// having run. Without it, creating the file throws and the result is reported as -1.
			if (!Directory.Exists(Paths.WallpapersPath))
			{
				Directory.CreateDirectory(Paths.WallpapersPath);
			}

			if (!Directory.Exists(Path.Combine(Paths.WallpapersPath, "Thumbnails")))
			{
				Directory.CreateDirectory(Path.Combine(Paths.WallpapersPath, "Thumbnails"));
			}

			if (!HttpClientExtensions.CheckNet())
			{
				WallpapersList.ErrorCode = -1000;
				WallpapersList.Error = "No Internet Connection!";
				ErrorLogger.LogError(nameof(GetWallpapers), new List<StatusModel>() { WallpapersList }); return WallpapersList;
			}

			using (var client = new HttpClient())
			{
				client.Timeout = TimeSpan.FromSeconds(30);
				client.BaseAddress = new Uri("https://api.wallpaper-service.example/api/Wallpapers/GetWallpapers");

				// Setup header to hint what content we're after
				client.DefaultRequestHeaders.Accept.Add(
				new MediaTypeWithQualityHeaderValue("application/octet-stream")
				);

				HttpResponseMessage response = await client.GetAsync(client.BaseAddress);

				// On a non-success status, the error code and message come from the response body
				// and are logged; a successful list is not logged.
				if (!response.IsSuccessStatusCode)
				{
					WallpapersList = await response.Content.ReadAsAsync<WallpapersList>();
					ErrorLogger.LogError(nameof(GetWallpapers), new List<StatusModel>() { WallpapersList });
					return WallpapersList;
				}
				WallpapersList = await response.Content.ReadAsAsync<WallpapersList>();
			}
			return WallpapersList;
		}
		catch (Exception ex)
		{
			WallpapersList.ErrorCode = -1;
			WallpapersList.Error = ex.Message;
			ErrorLogger.LogError(nameof(GetWallpapers), new List<StatusModel>() { WallpapersList });
			return WallpapersList;
		}
	}
	public async Task<ThumbnailModel> GetWallpaperThumbnail(string fileName)
	{
		ThumbnailModel tmb = new();
		try
		{
			if (!HttpClientExtensions.CheckNet())
			{
				tmb.ErrorCode = -1000;
				tmb.Error = "No Internet Connection!";
				ErrorLogger.LogError(nameof(GetWallpaperThumbnail), new List<StatusModel>() { tmb }); return tmb;
			}

			using (var client = new HttpClient())
			{
				client.BaseAddress = new Uri("https://api.wallpaper-service.example/api/Wallpapers/GetWallpaperThumbnail/" + fileName);

				// Setup header to hint what content we're after
				client.DefaultRequestHeaders.Accept.Add(
				new MediaTypeWithQualityHeaderValue("application/octet-stream")
				);

				HttpResponseMessage response = await client.GetAsync(client.BaseAddress);

				if (response.IsSuccessStatusCode)
				{
					// Thumbnail names replace every "-wp" with "-wp-tmb", so "sunset-wp.jpg"
					// becomes "sunset-wp-tmb.jpg".
					string thumbnailPath = ResolveInFolder(Path.Combine(Paths.WallpapersPath, "Thumbnails"), fileName.Replace("-wp", "-wp-tmb"));
					if (File.Exists(thumbnailPath))
					{
						File.Delete(thumbnailPath);
					}
					Stream content = await response.Content.ReadAsStreamAsync();
					tmb.Image = new FileStream(thumbnailPath, FileMode.Create);
					content.CopyTo(tmb.Image);
					// The returned Image is already closed; only properties such as its Name
					// remain usable.
					tmb.Image.Close();

					return tmb;
				}
				// A server error body is returned as-is and, unlike the exception path, is not
				// logged.
				tmb = await response.Content.ReadAsAsync<ThumbnailModel>();
				return tmb;
			}
		}
		catch (Exception ex)
		{
			tmb.ErrorCode = -1;
			tmb.Error = ex.Message;
			ErrorLogger.LogError(nameof(GetWallpaperThumbnail), new List<StatusModel>() { tmb });
			return tmb;
		}
	}
	/// <summary>
	/// Checks the same derived path that GetWallpaperThumbnail writes. A name resolving outside the
	/// folder throws, is logged, and yields false.
	/// </summary>
	public bool CheckThumbnailExists(string fileName)
	{
		try
		{
			if (File.Exists(ResolveInFolder(Path.Combine(Paths.WallpapersPath, "Thumbnails"), fileName.Replace("-wp", "-wp-tmb"))))
			{
				return true;
			}
			else
				return false;
		}
		catch (Exception ex)
		{
			StatusModel tmb = new()
			{
				ErrorCode = -1,
				Error = ex.ToString(),
			};
			ErrorLogger.LogError(nameof(CheckThumbnailExists), new List<StatusModel>() { tmb });
			return false;
		}
	}

	/// <summary>
	/// Raised by Handler with whole percentages during GetWallpaper.
	/// </summary>
	public EventHandler<int> DownloadedPercent { get; set; }
	public async Task<StatusModel> GetWallpaper(string fileName, CancellationToken token)
	{
		var WallpaperModel = new StatusModel();

		try
		{
			using (var client = new HttpClient())
			{
				// Five minutes for full wallpapers, compared with 30 seconds for the list and
				// HttpClient's default timeout for thumbnails.
				client.Timeout = TimeSpan.FromMinutes(5);

				string Url = "https://api.wallpaper-service.example/api/Wallpapers/GetWallpaper/" + fileName;

				string wallpaperPath = ResolveInFolder(Paths.WallpapersPath, fileName);

				if (File.Exists(wallpaperPath))
				{
					File.Delete(wallpaperPath);
				}

				// FileShare.Delete lets the file be deleted while this stream is open; await using
				// disposes it when the method returns.
				await using var file = new FileStream(wallpaperPath, FileMode.Create, FileAccess.Write, FileShare.Delete);
				try
				{
					WallpaperModel = await client.DownloadAsync(Url, file, new Progress<float>(x => Handler(x)), token);
					return WallpaperModel;
				}
				catch (Exception ex)
				{
					WallpaperModel.ErrorCode = -1;
					WallpaperModel.Error = ex.ToString();
					ErrorLogger.LogError(nameof(GetWallpaper), new List<StatusModel>() { WallpaperModel });
					return WallpaperModel;
				}
			}
		}
		catch (Exception ex)
		{
			WallpaperModel.ErrorCode = -1;
			WallpaperModel.Error = ex.Message;
			ErrorLogger.LogError(nameof(GetWallpaper), new List<StatusModel>() { WallpaperModel });
			return WallpaperModel;
		}
	}
	void Handler(float obj)
	{
		// The progress fraction is scaled and truncated, so 0.425 becomes 42.
		DownloadedPercent?.Invoke(this, (int)(obj * 100));
	}
	/// <summary>
	/// Normalises the folder to a full path ending in a separator, then requires the combined,
	/// normalised path to start with it, comparing case-insensitively. For example, "..\x.jpg"
	/// under C:\App\Wallpapers resolves to C:\App\x.jpg and throws. The trailing separator stops
	/// C:\App\WallpapersX from matching.
	/// </summary>
	private static string ResolveInFolder(string folder, string fileName)
	{
		string root = Path.GetFullPath(folder);
		if (!Path.EndsInDirectorySeparator(root))
			root += Path.DirectorySeparatorChar;
		string full = Path.GetFullPath(Path.Combine(root, fileName));
		if (!full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
			throw new UnauthorizedAccessException("File name points outside its folder: " + fileName);
		return full;
	}
}
