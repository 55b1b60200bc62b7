using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels;

/// <summary>
/// Elevator configuration as sent to the client.
/// </summary>
public class ElevatorConfiguration
{
    public ObjectType ObjectType { get; set; }
    public HardwareType HardwareType { get; set; }
}
