using GalleLin.Common;

namespace GalleLin.ReportCommon.Models
{
    /// <summary>
    /// Filter of the scheduled tasks report
    /// </summary>
    public class ReportScheduledTaskFilters
    {
        /// <summary>
        /// Task types to list
        /// </summary>
        public ScheduleTaskType[] ScheduleTaskType { get; set; }
        /// <summary>
        /// Only tasks of this schedule type when set
        /// </summary>
        public ScheduleType? ScheduleType { get; set; }
        /// <summary>
        /// Only enabled or disabled tasks when set
        /// </summary>
        public bool? Enabled { get; set; }
    }
}
