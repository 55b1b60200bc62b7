/*
 * Scheduled task run state; Idle is 0 and is therefore the default.
 */
namespace GalleLin.Common {
    public enum ScheduleTaskCurrentState 
    {
        Idle,
        Running,
    }
}
