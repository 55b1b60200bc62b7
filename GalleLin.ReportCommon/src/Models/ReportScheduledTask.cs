using System;
using GalleLin.Common;

namespace GalleLin.ReportCommon.Models
{
    /// <summary>
    /// Report row of a scheduled task
    /// </summary>
    public class ReportScheduledTask
    {
        /// <summary>
        /// ID
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// Name
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Description of the task type
        /// </summary>
        public string TypeName { get; set; }
        /// <summary>
        /// TenantID
        /// </summary>
        public int TenantID { get; set; }
        /// <summary>
        /// Enabled
        /// </summary>
        public bool Enabled { get; set; }
        /// <summary>
        /// TaskType
        /// </summary>
        public ScheduleTaskType TaskType { get; set; }
        /// <summary>
        /// ScheduleType
        /// </summary>
        public ScheduleType ScheduleType { get; set; }
        /// <summary>
        /// Start of a one-time run
        /// </summary>
        public DateTime OnceStartAt { get; set; }
        /// <summary>
        /// DeleteOnSuccess
        /// </summary>
        public bool DeleteOnSuccess { get; set; }
        /// <summary>
        /// StartDate
        /// </summary>
        public DateTime StartDate { get; set; }
        /// <summary>
        /// EndDate
        /// </summary>
        public DateTime EndDate { get; set; }
        /// <summary>
        /// NoEndDate
        /// </summary>
        public bool NoEndDate { get; set; }
        /// <summary>
        /// IsRunOnDayOfMonth
        /// </summary>
        public bool IsRunOnDayOfMonth { get; set; }
        /// <summary>
        /// RunOnDayOfMonth
        /// </summary>
        public short RunOnDayOfMonth { get; set; }
        /// <summary>
        /// Sunday
        /// </summary>
        public bool Sunday { get; set; }
        /// <summary>
        /// Monday
        /// </summary>
        public bool Monday { get; set; }
        /// <summary>
        /// Tuesday
        /// </summary>
        public bool Tuesday { get; set; }
        /// <summary>
        /// Wednesday
        /// </summary>
        public bool Wednesday { get; set; }
        /// <summary>
        /// Thursday
        /// </summary>
        public bool Thursday { get; set; }
        /// <summary>
        /// Friday
        /// </summary>
        public bool Friday { get; set; }
        /// <summary>
        /// Saturday
        /// </summary>
        public bool Saturday { get; set; }
        /// <summary>
        /// Occur
        /// </summary>
        public OccurType Occur { get; set; }
        /// <summary>
        /// AtTime
        /// </summary>
        public DateTime AtTime { get; set; }
        /// <summary>
        /// EveryTimePeriod
        /// </summary>
        public short EveryTimePeriod { get; set; }
        /// <summary>
        /// OccurFrom
        /// </summary>
        public DateTime OccurFrom { get; set; }
        /// <summary>
        /// OccurTo
        /// </summary>
        public DateTime OccurTo { get; set; }
    }
}
