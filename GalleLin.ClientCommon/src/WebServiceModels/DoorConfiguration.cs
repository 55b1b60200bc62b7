using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels;

/// <summary>
/// Door configuration as sent to the client.
/// </summary>
public class DoorConfiguration
{
    public ObjectType ObjectType { get; set; }
    public HardwareType HardwareType { get; set; }
    public HardwareType IsController { get; set; }
}
