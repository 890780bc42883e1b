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
/// after "Default".
/// </summary>
public static class DefaultProfiles
{
	public static List<ProfilesModel> Profiles = new()
	{
		new ProfilesModel { Profile = new Profiles { Id = 1, Name = "Reading", Brightness = 40, Contrast = 50, Red = 50, Green = 48, Blue = 40, IsSystemProfile = true } },
		new ProfilesModel { Profile = new Profiles { Id = 2, Name = "Movie", Brightness = 70, Contrast = 70, Red = 50, Green = 50, Blue = 50, IsSystemProfile = true } },
		new ProfilesModel { Profile = new Profiles { Id = 3, Name = "Night", Brightness = 20, Contrast = 50, Red = 50, Green = 42, Blue = 30, IsSystemProfile = true } },
	};
}
