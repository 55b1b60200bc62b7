/*
 * Web server address and login details; each value starts as an empty string, so none is null
 * unless set that way.
 */
namespace GalleLin.ServerCommon.Models;
public class WebServerSettings
{
	public string Url { get; set; } = string.Empty;
	public string Login { get; set; } = string.Empty;
	public string Password { get; set; } = string.Empty;
} // class WebServerSettings
