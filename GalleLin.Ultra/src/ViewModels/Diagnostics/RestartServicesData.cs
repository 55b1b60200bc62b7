namespace GalleLin.Ultra.ViewModels.Diagnostics;

/// <summary>
/// The services chosen for restart (comma separated).
/// </summary>
public class RestartServicesData : GalleLin.ClientCommon.WebServiceModels.BaseHardwareClass
{
    public string RestartServices { get; set; } = string.Empty;
}
