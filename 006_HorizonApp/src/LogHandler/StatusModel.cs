namespace LogHandler;

/// <summary>
/// Result of an operation: ErrorCode 0 is success, any other code comes with its message in Error.
/// The web services answer in this shape too.
/// </summary>
public class StatusModel
{
	public int ErrorCode { get; set; }
	public string Error { get; set; } = "";
}
