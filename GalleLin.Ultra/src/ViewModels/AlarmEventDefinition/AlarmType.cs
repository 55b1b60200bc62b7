using GalleLin.Common;

namespace GalleLin.Ultra.ViewModels.AlarmEventDefinition;

/// <summary>
/// An entry of the alarm definitions' device type list: a device type, or the groups of that type.
/// </summary>
public class AlarmType
{
    public GlobalHardwareType GlobalType { get; set; }

    public bool isGroup { get; set; }

    public string Name { get; set; }
}
