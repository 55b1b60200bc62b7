using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.EventMonitor;

/// <summary>
/// Which events and alarms to read: after the last ones read, up to the top IDs.
/// </summary>
public class GetMessagesParam
{
    public int EventFistID { get; set; }
    public int EventTopID { get; set; }
    public int AlarmFirstID { get; set; }
    public int AlarmTopID { get; set; }
    public bool EnableDelay { get; set; }
}
