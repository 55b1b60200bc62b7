using System.Collections.Generic;
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels;

/// <summary>
/// A controller's configuration as sent to the client; HardwareTypes is filled by the caller.
/// </summary>
public class ControllerConfiguration
{
    public ObjectType ObjectType { get; set; }
    public List<HardwareType> HardwareTypes { get; set; }
}
