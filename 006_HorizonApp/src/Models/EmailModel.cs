namespace Horizon.App.Models;

/// <summary>
/// The contact form as ContactUsServices posts it, in JSON, to the mail service.
/// </summary>
public class EmailModel
{
	public string Name { get; set; } = "";
	public string Email { get; set; } = "";
	public string Subject { get; set; } = "";
	public string Message { get; set; } = "";
}
