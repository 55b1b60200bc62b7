/*
 * Scheduled job that backs up one company's database inside a fresh DI scope, passing on the
 * images flag and file name prefix. If the job is marked for removal after a run, it deletes
 * itself only after a backup that reports success. Errors are logged and never rethrown.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.Services.Scheduler.Schedules
{
    /// <summary>
    /// Backs up the company's database through IBackupRestoreDatabase, with or without the
    /// cardholder images, the file name starting with FileNamePrefix.
    /// </summary>
    public class DatabaseBackupSchedule : BaseSchedule
    {
        public bool IncludeCardholderImages { get; set; }
        public string FileNamePrefix { get; set; }

        /// <summary>
        /// Unlike the licence job, this constructor takes DatabaseName, which PostExecute uses to
        /// find the schedule row.
        /// </summary>
        public DatabaseBackupSchedule(ILoggerAdapter logger, IServiceScopeFactory factory, string DatabaseName)
        {
            this.logger = logger;
            this.factory = factory;
            this.DatabaseName = DatabaseName;
            TaskType = ScheduleTaskType.DatabaseBackup;
        }

        public override async Task ExecuteAsync(CancellationToken token = default)
        {
            logger.LogInformation($"DatabaseBackupSchedule Started. Company: {CompanyID}");
            try
            {
                using (var scope = factory.CreateScope())
                {
                    var backup = scope.ServiceProvider.GetRequiredService<IBackupRestoreDatabase>();
                    // A false result leaves a one-off backup schedule in place, so it can run
                    // again.
                    if (await backup.BackupDatabase(CompanyID, IncludeCardholderImages, FileNamePrefix).ConfigureAwait(false))
                        PostExecute(scope);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the backup are logged here, and PostExecute does not run.
                logger.LogError(ex, $"DatabaseBackupSchedule. Company: {CompanyID}");
            }
            finally
            {
                logger.LogInformation($"DatabaseBackupSchedule Finished. Company: {CompanyID}");
            }
        }
    }
}
