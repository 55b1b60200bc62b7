using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ServerCommon;

namespace GalleLin.Services.Scheduler.Schedules
{
    /// <summary>
    /// Runs the scheduled report of the task (its ReportID, ReportName, Email and EmailFileType
    /// parameters). Building a report is ReportRunner's (044), which holds no report builder in this
    /// repository, so a run ends with its logged error.
    /// </summary>
    public class ReportExecutionSchedule : BaseSchedule
    {
        private readonly ScheduledTask task;

        public ReportExecutionSchedule(ILoggerAdapter logger, IServiceScopeFactory factory, ScheduledTask task)
        {
            this.logger = logger;
            this.factory = factory;
            this.task = task;
            TaskType = ScheduleTaskType.Report;
        }

        public override Task ExecuteAsync(CancellationToken token = default)
        {
            logger.LogInformation($"ReportExecutionSchedule Started. Company: {CompanyID} Parameters: {task.Parameters.ToJson()}");
            try
            {
                throw new NotSupportedException("ReportRunner (044) builds no report.");
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"ReportExecutionSchedule. Company: {CompanyID}");
            }
            finally
            {
                logger.LogInformation($"ReportExecutionSchedule Finished. Company: {CompanyID}");
            }
            return Task.CompletedTask;
        }
    }
}
