/*
 * Reads and saves scheduled tasks through a MillenniumNet context. Reading takes optional
 * operator, type, ID and non-grouped filters, and saving a task returns an int.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.DataProvider.Interfaces;

namespace GalleLin.ServerCommon.Interfaces
{
    public interface ISchedulerTaskHelper
    {
        Task<List<ScheduledTask>> ReadSchedules(IMillenniumNet millenniumContext, int OperatorID = 0, ScheduleTaskType? ScheduleType = null, int? ID = null, bool? OnlyNonGrouped = null);
        Task<int> SaveSchedule(IMillenniumNet millenniumContext, ScheduledTask task, int OperatorID = 0);
    }
}
