using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.DCD;

/// <summary>
/// A schedule that can turn a door's emergency mode off; EndScheduleID above 0 marks a start/end pair.
/// </summary>
public class DoorSchedule
{
    public string Name { get; set; }
    public int StartScheduleID { get; set; }
    public int EndScheduleID { get; set; }
}
