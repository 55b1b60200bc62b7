/*
 * Manages the scheduler's jobs: initialise, add or remove a company's job, drop a deleted company,
 * and stop.
 */
using GalleLin.ServerCommon;

namespace GalleLin.Services.Scheduler.Interfaces
{
    public interface ISchedulerHelper
    {
        void AddJob(int CompanyID, ScheduledTask schedule);
        void CompanyDeleted(int CompanyID);
        void Initialize();
        void RemoveJob(int CompanyID, int ScheduleID);
        void Stop();
    }
}
