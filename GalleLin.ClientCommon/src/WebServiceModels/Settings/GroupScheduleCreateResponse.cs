using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Settings;

/// <summary>
/// The IDs the server gave a new grouped schedule.
/// </summary>
public class GroupScheduleCreateResponse
{
    public int GroupScheduleID { get; set; }
    public int StartScheduleID { get; set; }
    public int EndScheduleID { get; set; }
}
