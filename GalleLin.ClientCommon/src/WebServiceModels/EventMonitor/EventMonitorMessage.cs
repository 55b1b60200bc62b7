using GalleLin.Common;
using System.Collections.Generic;

namespace GalleLin.ClientCommon.WebServiceModels.EventMonitor;

/// <summary>
/// The events and alarms read since the last request.
/// </summary>
public class EventMonitorMessage
{
    public List<EventMessage> Events { get; set; } = new();
    public List<AlarmMessage> Alarms { get; set; } = new();
    public int MaxEventID { get; set; }
    public int MaxAlarmID { get; set; }
}
