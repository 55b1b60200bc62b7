using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels;

/// <summary>
/// Input configuration as sent to the client.
/// </summary>
public class InputConfiguration
{
    public ObjectType ObjectType { get; set; }
    public HardwareType HardwareType { get; set; }
}
