/*
 * Derived constructors must set logger and factory, since the base class uses both without setting
 * them. PostExecute needs DatabaseName set before a self-removing run, because it switches the
 * database to it. One overload opens the database from a scope; the other reuses a database
 * service the caller already holds.
 */
using System.Threading;
using System.Threading.Tasks;
using FluentScheduler;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces;

namespace GalleLin.Services.Scheduler.Schedules
{
    /// <summary>
    /// A scheduled task of one company as a FluentScheduler job: the job runs ExecuteAsync, and
    /// PostExecute removes a once-at task that asked to be deleted after a successful run.
    /// </summary>
    public abstract class BaseSchedule : IJob
    {
        protected ILoggerAdapter logger;
        protected IServiceScopeFactory factory;

        public string DatabaseName { get; set; }
        public int CompanyID { get; set; }
        public int ScheduleID { get; set; }
        public bool RemoveAfterExecute { get; set; }
        public ScheduleTaskType TaskType { get; set; }
        /// <summary>
        /// True only while Execute is inside ExecuteAsync.
        /// </summary>
        public bool IsRunning { get; private set; }

        public abstract Task ExecuteAsync(CancellationToken token = default);

        public void Execute()
        {
            IsRunning = true;
            try
            {
                // IJob.Execute is synchronous, so it blocks until the run ends. The default token
                // means a run started here is never cancelled.
                ExecuteAsync().GetAwaiter().GetResult();
            }
            finally
            {
                // Reset in finally, so a run that throws does not leave IsRunning true.
                IsRunning = false;
            }
        }

        protected void PostExecute(IServiceScope scope)
        {
            var db = scope.ServiceProvider.GetService<IMillenniumNet>();
            // The scoped service is switched to the company's database first, so the delete hits
            // this company's schedule table.
            db.ChangeDatabase(DatabaseName);
            PostExecute(db, scope.ServiceProvider.GetService<IEventSender>());
        }

        protected void PostExecute(IMillenniumNet db, IEventSender eventSender)
        {
            // Recurring schedules keep their row, and nothing is deleted or logged for them.
            if (!RemoveAfterExecute)
                return;

            db.Schedules_Delete(ScheduleID);
            logger.LogInformation($"{GetType().Name}. Company: {CompanyID} Schedule {ScheduleID} removed after execute.");
        }
    }
}
