/*
 * Filters scheduled tasks by an array of task types, with an optional schedule type and enabled
 * state.
 */
using GalleLin.Common;

namespace GalleLin.ReportCommon.Filters
{
    public interface ISchedulerFilter
    {
        ScheduleTaskType[] ScheduleTaskType { get; }
        ScheduleType? ScheduleType { get; }
        bool? Enabled { get; }        
    }
}
