namespace Horizon.App.Models.Display;

/// <summary>
/// SettingsWindow passes NoProfile (-10, nothing selected yet) silently and shows any other code.
/// </summary>
public enum DisplayErrorCode
{
	NoProfile = -10,
	ChangeFailed = -11,
}

public enum ProfileErrorCode
{
	UnidentifiedError = -1,
	NoProfileFound = -2,
	DupicatedProfileName = -3,
	SystemProfileCanNotBeEdited = -4,
}

public enum UnidentifiedErrors
{
	UnidentifiedError = -1,
}
