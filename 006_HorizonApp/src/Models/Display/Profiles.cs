using LogHandler;

namespace Horizon.App.Models.Display;

/// <summary>
/// A saved set of monitor values, stored as JSON in the profiles resource file and in exported
/// profile files. System profiles can't be edited or deleted.
/// </summary>
public class Profiles
{
	public int Id { get; set; }
	public string Name { get; set; } = "";
	public uint Brightness { get; set; }
	public uint Contrast { get; set; }
	public uint Red { get; set; }
	public uint Green { get; set; }
	public uint Blue { get; set; }
	public bool IsSystemProfile { get; set; }
}

public class ProfilesModel : StatusModel
{
	public Profiles? Profile { get; set; }
}

public class ProfilesListModel : StatusModel
{
	public List<ProfilesModel> Profiles { get; set; } = new();
}

/// <summary>
/// The built-in system profiles that ProfilesServices seeds on a first run and SplashScreen adds
/// after "Default". Their values are not in these files (the designer's "Profiles" resource is
/// left as it is), so the list starts empty and only "Default" is created from the monitor.
/// </summary>
public static class DefaultProfiles
{
	public static List<ProfilesModel> Profiles = new();
}
