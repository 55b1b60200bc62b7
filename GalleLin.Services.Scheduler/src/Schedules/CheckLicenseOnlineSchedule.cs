/*
 * Scheduled job that opens a fresh DI scope, asks the session service to check the company's
 * licence with applying turned on, and logs the result as JSON. It then removes the schedule if it
 * was marked to go after one run. The check's result does not decide the removal; only an
 * exception prevents it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Services.Scheduler.Interfaces;

namespace GalleLin.Services.Scheduler.Schedules
{
    /// <summary>
    /// Asks the licence server whether a new licence waits for the company and applies it, as the
    /// operators' licence check does.
    /// </summary>
    public class CheckLicenseOnlineSchedule : BaseSchedule
    {
        public CheckLicenseOnlineSchedule(ILoggerAdapter logger, IServiceScopeFactory factory)
        {
            this.logger = logger;
            this.factory = factory;
            TaskType = ScheduleTaskType.CheckLicenseOnline;
        }

        public override async Task ExecuteAsync(CancellationToken token = default)
        {
            logger.LogInformation($"CheckLicenseOnlineSchedule Started. Company: {CompanyID}");
            try
            {
                using (var scope = factory.CreateScope())
                {
                    // The session service is resolved per run from the new scope rather than held
                    // by the job.
                    var result = await scope.ServiceProvider.GetRequiredService<ILocalUserSession>().CheckLicense(CompanyID, true).ConfigureAwait(false);
                    logger.LogInformation($"CheckLicenseOnlineSchedule. Company: {CompanyID} {result.ToJson()}");
                    // PostExecute switches the database to DatabaseName, which this constructor
                    // leaves unset; it must be assigned before a self-removing run.
                    PostExecute(scope);
                }
            }
            catch (Exception ex)
            {
                // Every failure is logged and swallowed, so the scheduler sees a normal finish.
                // PostExecute is skipped in that case.
                logger.LogError(ex, $"CheckLicenseOnlineSchedule. Company: {CompanyID}");
            }
            finally
            {
                logger.LogInformation($"CheckLicenseOnlineSchedule Finished. Company: {CompanyID}");
            }
        }
    }
}
