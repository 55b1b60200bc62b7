using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels;

/// <summary>
/// A hardware command the operator may send to an object type.
/// </summary>
public class OperatorCommand
{
    public ObjectType ObjectType { get; set; }
    public GlobalHardwareType HardwareType { get; set; }
    public string HardwareName { get; set; }
    public HardwareCommands Command { get; set; }
    public string CommandName { get; set; }
    public string Name { get; set; }
}
