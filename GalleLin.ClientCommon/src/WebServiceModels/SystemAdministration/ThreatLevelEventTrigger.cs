using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.SystemAdministration;

/// <summary>
/// An event that sets a threat level.
/// </summary>
public class ThreatLevelEventTrigger
{
    public int EventID { get; set; }
    public ThreatLevel ThreatLevelID { get; set; }
}
