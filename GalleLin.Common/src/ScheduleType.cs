/*
 * Schedule recurrence kinds; 5 is unused, so TimeSchedule is 6.
 */
namespace GalleLin.Common {
    public enum ScheduleType {
        OnceAt,
        Periodic,
        Once,
        OncePeriodic,
        OneTime,
        TimeSchedule = 6,
    }
}
