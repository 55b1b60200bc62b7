using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.SystemAdministration;

/// <summary>
/// A hot command run when an alarm is raised.
/// </summary>
public class AlarmExternalCommand
{
    public int AlarmID { get; set; }
    public int HotCommandID { get; set; }
}
