namespace GalleLin.Ultra.ViewModels.Diagnostics;

/// <summary>
/// The communicators and ExTask modules chosen for restart (comma separated).
/// </summary>
public class RestartCommunicatorsData : GalleLin.ClientCommon.WebServiceModels.BaseHardwareClass
{
    public string RestartCommunicators { get; set; } = string.Empty;
    public string RestartExTaskModules { get; set; } = string.Empty;
}
