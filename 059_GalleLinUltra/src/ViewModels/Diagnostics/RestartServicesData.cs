namespace GalleLin.Ultra.ViewModels.Diagnostics;

/// <summary>
/// The services chosen for restart (comma separated).
/// </summary>
public class RestartServicesData
{
    public string RestartServices { get; set; } = string.Empty;
}
