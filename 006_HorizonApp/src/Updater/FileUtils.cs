using System.IO.Compression;

namespace HorizonUpdater;

public static class FileUtils
{
	/// <summary>
	/// Extracts every entry of the archive under destination, keeping its folders; overwrite
	/// replaces files that are already there.
	/// </summary>
	public static void ExtractToDirectory(ZipArchive archive, string destination, bool overwrite)
	{
		using (archive)
		{
			archive.ExtractToDirectory(destination, overwrite);
		}
	}
}
