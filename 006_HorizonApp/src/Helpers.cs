/*
 * Puts a dot between every character, so "123" becomes "1.2.3"; null input yields "0.0.0".
 */
namespace Horizon.App;
public static class Helpers
{
	public static string FormatVersion(this string version)
	{
		string output = "";
		try
		{
			var temp = version.ToCharArray();
			for (int i = 0; i < temp.Length; i++)
			{
				output += temp[i];
				if (i != temp.Length - 1)
				{
					output += ".";
				}
			}
		}
		catch
		{
			output = "0.0.0";
		}
		return output;
	}
}
