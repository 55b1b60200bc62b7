/*
 * Row naming a door, an access level and a time period that overlap.
 */
namespace GalleLin.ReportCommon.Models
{
    public class DoorWithOverlappedAccessLevels
    {
        public string DoorName { get; set; }
        public string AccessLevelName { get; set; }
        public string TimePeriodName { get; set; }
    }
}
