/*
 * Holds process-wide static settings. Every location is built from the application base directory,
 * and each theme has WPF brushes for its UI roles plus hex strings for primary, secondary, blue
 * and text.
 */
using System.Windows.Media;

namespace Horizon.App;
public static class Paths
{
	/// <summary>
	/// These are settable static fields, so assigning one changes the path for every later reader.
	/// </summary>
	public static string DBPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LocalDBs");
	public static string LogPath = Path.Combine(AppContext.BaseDirectory, "Logs");
	public static string VersionPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ver.txt");
	/// <summary>
	/// SplashScreen treats this file's existence as the sign that the app has run before.
	/// </summary>
	public static string ProfilesResourcesPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ProfileResources.resx");
	public static string IconsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Icons");
	/// <summary>
	/// WallpaperPacksServices creates this folder and its Thumbnails subfolder on demand, and
	/// resolves downloaded file names inside it.
	/// </summary>
	public static string WallpapersPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Wallpapers");
	public static string CurrentPath = AppDomain.CurrentDomain.BaseDirectory;
}

public static class ThemeColors
{
	/// <summary>
	/// Each brush is a single shared instance, so changing its Color affects every element that
	/// uses it.
	/// </summary>
	public static SolidColorBrush DarkTheme_Primary = new SolidColorBrush(Color.FromRgb(41, 44, 48));
	public static SolidColorBrush DarkTheme_Secondary = new SolidColorBrush(Color.FromRgb(83, 83, 83));
	public static SolidColorBrush DarkTheme_DarkBlue = new SolidColorBrush(Color.FromRgb(42, 134, 164));
	public static SolidColorBrush DarkTheme_Text = new SolidColorBrush(Color.FromRgb(255, 255, 255));
	public static SolidColorBrush DarkTheme_EmptySliderTrack = new SolidColorBrush(Color.FromRgb(255, 255, 255));
	public static SolidColorBrush DarkTheme_MainButtonBackground = new SolidColorBrush(Color.FromRgb(83, 83, 83));
	public static SolidColorBrush DarkTheme_MainButtonText = new SolidColorBrush(Color.FromRgb(255, 255, 255));
	/// <summary>
	/// The hex strings are separate literals, not derived from the brushes, so changing a colour
	/// means editing both.
	/// </summary>
	public static string DarkTheme_PrimaryCode = "#333333";
	public static string DarkTheme_SecondaryCode = "#535353";
	public static string DarkTheme_DarkBlueCode = "#2A86A4";
	public static string DarkTheme_TextCode = "#FFFFFF";

	/// <summary>
	/// The light theme mirrors the dark theme's fields name for name and keeps the same blue accent
	/// value.
	/// </summary>
	public static SolidColorBrush LightTheme_Primary = new SolidColorBrush(Color.FromRgb(217, 217, 217));
	public static SolidColorBrush LightTheme_Secondary = new SolidColorBrush(Color.FromRgb(255, 255, 255));
	public static SolidColorBrush LightTheme_DarkBlue = new SolidColorBrush(Color.FromRgb(42, 134, 164));
	public static SolidColorBrush LightTheme_Text = new SolidColorBrush(Color.FromRgb(51, 51, 51));
	public static SolidColorBrush LightTheme_EmptySliderTrack = new SolidColorBrush(Color.FromRgb(159, 159, 159));
	public static SolidColorBrush LightTheme_MainButtonBackground = new SolidColorBrush(Color.FromRgb(223, 223, 223));
	public static SolidColorBrush LightTheme_MainButtonText = new SolidColorBrush(Color.FromRgb(60, 59, 59));

	public static string LightTheme_PrimaryCode = "#D5D5D5";
	public static string LightTheme_SecondaryCode = "#FFFFFF";
	public static string LightTheme_DarkBlueCode = "#2A86A4";
	public static string LightTheme_TextCode = "#333333";
}
