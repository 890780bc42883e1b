namespace LogHandler;

public static class ErrorLogger
{
	/// <summary>
	/// Logs every entry with a non-zero ErrorCode and returns their combined status: success when
	/// there is none, else the first failure's code with all the failures' messages, one a line.
	/// </summary>
	public static StatusModel LogError(string source, List<StatusModel> results)
	{
		var errors = results.Where(r => r.ErrorCode != 0).ToList();
		foreach (var error in errors)
		{
			Logger.Write("ERROR", source, $"{error.ErrorCode} {error.Error}");
		}
		if (errors.Count == 0)
			return new StatusModel();
		return new StatusModel
		{
			ErrorCode = errors[0].ErrorCode,
			Error = string.Join(Environment.NewLine, errors.Select(e => e.Error))
		};
	}
}
