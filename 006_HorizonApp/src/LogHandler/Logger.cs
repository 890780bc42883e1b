using Horizon.App;

namespace LogHandler;

/// <summary>
/// Appends dated lines to a daily file under Paths.LogPath. Logging never throws to its caller.
/// </summary>
public static class Logger
{
	private static readonly object FileLock = new();

	public static void LogMessage(string source, string message) => Write("INFO", source, message);

	internal static void Write(string level, string source, string message)
	{
		try
		{
			lock (FileLock)
			{
				Directory.CreateDirectory(Paths.LogPath);
				File.AppendAllText(Path.Combine(Paths.LogPath, $"log-{DateTime.Now:yyyyMMdd}.txt"),
					$"{DateTime.Now:yyyy-MM-dd HH:mm:ss} [{level}] {source}: {message}{Environment.NewLine}");
			}
		}
		catch (Exception)
		{
		}
	}
}
