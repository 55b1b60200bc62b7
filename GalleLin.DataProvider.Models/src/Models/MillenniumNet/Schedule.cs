using GalleLin.Common;

namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Scheduled task row: when it runs (once, or periodically) and its notification. The null
    /// members are the parts of the schedule the task's mode does not use.
    /// </summary>
    public class Schedule
    {
        public int ID { get; set; }
        public int TenantID { get; set; }
        public ScheduleTaskType ScheduleTypeID { get; set; }
        public bool Enabled { get; set; }
        public string TimeZone { get; set; }
        public bool RunOnce { get; set; }
        public DateTime? RunOnceOn { get; set; }
        public bool DeleteOnSuccess { get; set; }
        public DateTime? RunEveryStartDate { get; set; }
        public DateTime? RunEveryEndDate { get; set; }
        public RecurrenceType RecurrenceType { get; set; }
        public RecurrenceOnDay RecurrenceOnDay { get; set; }
        public System.DayOfWeek DayOfWeek { get; set; }
        public Month Month { get; set; }
        public short? RunEveryDayOfMonth { get; set; }
        /// <summary>
        /// Bit set of weekdays.
        /// </summary>
        public short? RunEveryDay { get; set; }
        public OccurType RunEveryOccursOnce { get; set; }
        public DateTime? RunEveryOccursOnceAt { get; set; }
        public short? RunEveryOccursEveryTimePeriod { get; set; }
        public DateTime? RunEveryOccursEveryStartAt { get; set; }
        public DateTime? RunEveryOccursEveryEndAt { get; set; }
        public string Notification { get; set; }
    }
}
