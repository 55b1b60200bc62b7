/*
 * Scheduled job that asks the Fenrivex notification service, taken from a new DI scope, to
 * synchronize cards for this schedule's company. Cancellation ends the run quietly. Any other
 * exception is logged and not rethrown. The finally block writes the Finished line in every case,
 * including after cancellation.
 */
using GalleLin.Common;
using FluentScheduler;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.ServerCommon;
using System;

namespace GalleLin.Services.Scheduler.Schedules
{
    public class FENRIVEXCardholderSynchronizationSchedule : BaseSchedule
    {
        public FENRIVEXCardholderSynchronizationSchedule(Common.Interfaces.ILoggerAdapter logger, IServiceScopeFactory factory)
        {
            this.logger = logger;
            this.factory = factory;
            // Sets which schedule task type this job runs as.
            TaskType = GalleLin.Common.ScheduleTaskType.FENRIVEXCardholderSynchronization;          
        }

        public override async System.Threading.Tasks.Task ExecuteAsync(System.Threading.CancellationToken token = default)
        {
            logger.LogInformation($"FENRIVEXCardholderSynchronizationSchedule Started. Company: {CompanyID}");
            try
            {
                // A new scope per run means scoped services, such as the notification service, are
                // disposed when the run ends.
                using (var scope = factory.CreateScope())
                {
                    var notification = scope.ServiceProvider.GetService<ServerCommon.Interfaces.IFenrivexNotification>();
                    await notification.CardSynchronize(CompanyID).ConfigureAwait(false);                    
                }
            }
            catch (OperationCanceledException)
            {
                return;
            }
            catch (Exception ex)
            {
                // Logged here instead of rethrown, so a failed sync does not surface as an
                // exception from ExecuteAsync.
                logger.LogError(ex, $"FENRIVEXCardholderSynchronizationSchedule. Company: {CompanyID}");
            }
            finally
            {
                logger.LogInformation($"FENRIVEXCardholderSynchronizationSchedule Finished. Company: {CompanyID}");
            }
        }
    }
}
