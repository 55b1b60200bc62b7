using GalleLin.Common;
namespace GalleLin.Ultra.ViewModels.Common;

/// <summary>
/// A command offered for a device type, or for a group of devices.
/// </summary>
public class OperatorCommandView
{
    public OperatorCommandView()
    {
    }

    /// <summary>
    /// A command of an object type (IsGroupCommand false) or of a group of devices.
    /// </summary>
    public OperatorCommandView(GlobalHardwareType hardwareType, ObjectType objectType, HardwareCommands command, string name, bool isGroupCommand)
    {
        ObjectType = objectType;
        GlobalHardwareType = hardwareType;
        HardwareCommand = command;
        Name = name;
        IsGroupCommand = isGroupCommand;
    }

    public GlobalHardwareType GlobalHardwareType { get; set; }
    public ObjectType ObjectType { get; set; }
    public HardwareCommands HardwareCommand { get; set; }
    public string Name { get; set; }
    public bool IsGroupCommand { get; set; }
}
