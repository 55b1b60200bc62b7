using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels;

/// <summary>
/// One hardware command for several objects of a type.
/// </summary>
public class CommandMessageMultiply
{
    public ObjectType ObjectType { get; set; }
    public HardwareType HardwareType { get; set; }
    public HardwareCommands CommandID { get; set; }
    public int[] IDs { get; set; }
}
