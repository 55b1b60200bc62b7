using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels;

/// <summary>
/// Output configuration as sent to the client.
/// </summary>
public class OutputConfiguration
{
    public ObjectType ObjectType { get; set; }
    public HardwareType HardwareType { get; set; }
}
