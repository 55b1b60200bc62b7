/*
 * Runs a daily maintenance pass for one company. ExecuteAsync opens a DI scope and resolves the
 * data providers. It points the net database at DatabaseName and the log database at the company's
 * HistoricalLog, then awaits each step in a fixed order. Each step catches and logs its own
 * exceptions, so a failure in one step does not prevent the later steps from running, and
 * cancellation is swallowed without logging. The steps are the card-aging check, removal of
 * expired holidays, age-based pruning of temp files, log archives and backups, and index rebuilds,
 * plus a visitor-tenant clear on the first day of January when licensed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumLog;
using GalleLin.DataProvider.Models.MillenniumMaster;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ServerCommon.Interfaces;
using ObjectType = GalleLin.Common.ObjectType;

namespace GalleLin.Services.Scheduler.Schedules
{
  internal class NewDateStartedSchedule : BaseSchedule
  {
    /// <summary>
    /// Only logger, factory and TaskType are set here, yet ExecuteAsync also reads CompanyID and
    /// DatabaseName.
    /// </summary>
    public NewDateStartedSchedule(ILoggerAdapter logger, IServiceScopeFactory factory)
    {
      this.logger = logger;
      this.factory = factory;
      TaskType = ScheduleTaskType.NewDateStarted;
    }

    private async Task CheckCardsAging(IMillenniumNet millenniumNet, IControllerManager controllerManager, CancellationToken token)
    {
      try
      {
        // A positive count from the aging check sends one HardwareResolve command for
        // ObjectType.Cards to the MillenniumHost, with ObjectID and SenderID zero. A count of zero
        // or less sends nothing.
        if (await millenniumNet.Cards_CheckCardAgingAsync(token).ConfigureAwait(false) > 0)
        {
          CommandMessage command = new CommandMessage
          {
            CommandID = HardwareCommands.HardwareResolve,
            CompanyID = CompanyID,
            HardwareType = HardwareType.MillenniumHost,
            ObjectID = 0,
            ObjectType = ObjectType.Cards,
            SenderID = 0
          };

          await controllerManager.SendCommandMessage(new CommandMessage[] { command }).ConfigureAwait(false);
        }
      }
      catch (OperationCanceledException)
      {
        // do nothing
      }
      catch (Exception ex)
      {
        logger.LogError(ex, $"{Helpers.GetFullName(this)}{CompanyID}");
      }
    }

    private async Task RebuildIndexes(IMillenniumNet millenniumNet, IMillenniumLog millenniumLog, CancellationToken token)
    {
      try
      {
        // Both rebuilds share one try, so if the net rebuild throws, the log rebuild is skipped
        // for this run.
        await millenniumNet.RebuldIndexesAsync(token).ConfigureAwait(false);
        await millenniumLog.RebuldIndexesAsync(token).ConfigureAwait(false);
      }
      catch (OperationCanceledException)
      {
        // do nothing
      }
      catch (Exception ex)
      {
        logger.LogError(ex, $"{Helpers.GetFullName(this)} {CompanyID}");
      }
    }

    private async Task DeleteHolidays(IMillenniumNet millenniumNet, CancellationToken token)
    {
      try
      {
        IList<Holiday> holidays = await millenniumNet.Holidays_GetListAsync(ct: token).ConfigureAwait(false);
        foreach (Holiday holiday in holidays)
        {
          // All four conditions must hold: the holiday is one-time, it is flagged RemoveAfterDate,
          // it has a date, and that date is strictly before today. A holiday dated today survives
          // until the next day's run, and one with no date is never removed.
          if (holiday.HolidayType == HolidayType.OneTime && holiday.RemoveAfterDate && holiday.HolidayDate.HasValue && holiday.HolidayDate.Value < DateTime.Today)
          {
            // Deletes run one at a time inside the loop, so an exception stops the remaining
            // deletions for this run.
            await millenniumNet.Holidays_DeleteAsync(holiday.ID, token).ConfigureAwait(false);
          }
        }
      }
      catch (OperationCanceledException)
      {
        // do nothing
      }
      catch (Exception ex)
      {
        logger.LogError(ex, $"{Helpers.GetFullName(this)} {CompanyID}");
      }
    }

    private async Task DeleteHistoricalLogArchive(IMillenniumNet millenniumNet, IMillenniumLog millenniumLog, IFilesHelper filesHelper, CancellationToken token)
    {
      string HistoricalLogPath = String.Empty;
      int AutoDeleteMonths = 0;
      try
      {
        var options = await millenniumNet.CustomerOptions_GetListAsync(GalleLin.Common.CustomerOption.DeleteHistoricalLogAfterMonths, token).ConfigureAwait(false);
        // A missing option, a null value or a value of "0" all yield zero months, which disables
        // this cleanup without logging.
        AutoDeleteMonths = Converter.ToInt32(options.FirstOrDefault()?.Value ?? "0");
        if (AutoDeleteMonths == 0)
        {
          return;
        }

        options = await millenniumNet.CustomerOptions_GetListAsync(GalleLin.Common.CustomerOption.UltraHistoricalLogFolder, token).ConfigureAwait(false);
        HistoricalLogPath = options.FirstOrDefault()?.Value;
        if (String.IsNullOrEmpty(HistoricalLogPath))
        {
          logger.LogError($"Delete Historical Log Archive scheduled task failed.{Environment.NewLine}ustomer:{CompanyID}. Ultra folders are not configured.");
          return;
        }
        if (!Directory.Exists(HistoricalLogPath))
        {
          logger.LogError($"Delete Historical Log Archive scheduled task failed.{Environment.NewLine}Customer:{CompanyID}. Historical Log Path '{HistoricalLogPath}' not found.");
          return;
        }

        // AddMonths counts back calendar months and clamps to the month's last day. For example,
        // with 1 month on the 31st of a month followed by a 30-day month, minDate becomes the
        // 30th.
        DateTime minDate = DateTime.Today.AddMonths(-1 * AutoDeleteMonths);
        List<Tuple<int, string>> filesToDelete = new List<Tuple<int, string>>();
        IList<LogFile> logFiles = await millenniumLog.LogFiles_GetListAsync(ct: token).ConfigureAwait(false);
        foreach (var logFile in logFiles)
        {
          string fullFilePath = Path.Combine(HistoricalLogPath, logFile.FileName);
          // A record whose file no longer exists is queued whatever its age, so the log table
          // drops entries for vanished files.
          if (!File.Exists(fullFilePath))
          {
            filesToDelete.Add(new Tuple<int, string>(logFile.ID, fullFilePath));
            continue;
          }

          // Only entries added strictly after minDate are kept, so a DateAdded exactly equal to
          // minDate is deleted.
          if (logFile.DateAdded > minDate)
          {
            continue;
          }

          filesToDelete.Add(new Tuple<int, string>(logFile.ID, fullFilePath));
        }

        // Records are collected first and deleted afterwards. For each one, the file is removed
        // before its database record, so if DeleteFile throws, that record stays and the rest of
        // the list is skipped.
        foreach (var file in filesToDelete)
        {
          if (File.Exists(file.Item2))
          {
            filesHelper.DeleteFile(file.Item2, false);
          }

          await millenniumLog.LogFiles_DeleteAsync(file.Item1, token).ConfigureAwait(false);
        }
      }
      catch (OperationCanceledException)
      {
        // do nothing
      }
      catch (Exception ex)
      {
        logger.LogError(ex, $"{Helpers.GetFullName(this)} failed Customer:{CompanyID}");
      }
    }

    private async Task DeleteDatabaseBackupFiles(IMillenniumNet millenniumNet, IFilesHelper filesHelper, CancellationToken token)
    {
      string UltraDatabaseBackupFolder = String.Empty;
      int AutoDeleteMonths = 0;

      try
      {
        var options = await millenniumNet.CustomerOptions_GetListAsync(GalleLin.Common.CustomerOption.DeleteUltraDatabaseBackupFilesAfterMonths, token).ConfigureAwait(false);
        AutoDeleteMonths = Converter.ToInt32(options.FirstOrDefault()?.Value ?? "0");
        if (AutoDeleteMonths == 0)
        {
          return;
        }

        options = await millenniumNet.CustomerOptions_GetListAsync(GalleLin.Common.CustomerOption.UltraDatabaseBackupFolder, token).ConfigureAwait(false);
        UltraDatabaseBackupFolder = options.FirstOrDefault()?.Value;
        if (String.IsNullOrEmpty(UltraDatabaseBackupFolder))
        {
          logger.LogError($"Delete database backup files scheduled task failed.{Environment.NewLine}ustomer:{CompanyID}. Ultra folders are not configured.");
          return;
        }
        if (!Directory.Exists(UltraDatabaseBackupFolder))
        {
          logger.LogError($"Delete database backup files scheduled task failed.{Environment.NewLine}Customer:{CompanyID}. Database backup Path '{UltraDatabaseBackupFolder}' not found.");
          return;
        }

        DateTime minDate = DateTime.Today.AddMonths(-1 * AutoDeleteMonths);
        // The file list is copied to an array before any deletion. A creation time equal to
        // minDate is kept, and only strictly older files are deleted.
        foreach (var file in filesHelper.GetFiles(UltraDatabaseBackupFolder, "*.*").ToArray())
        {
          if (File.GetCreationTime(file) >= minDate)
          {
            continue;
          }

          filesHelper.DeleteFile(file, false);
        }
      }
      catch (OperationCanceledException)
      {
        // do nothing
      }
      catch (Exception ex)
      {
        logger.LogError(ex, $"{Helpers.GetFullName(this)} failed Customer:{CompanyID}");
      }
    }

    /// <summary>
    /// Runs synchronously and returns an already completed task. With minDate at the start of
    /// yesterday, anything written yesterday or today is kept. Only the top level of the
    /// MillenniumGalleLin temp folder is scanned.
    /// </summary>
    private Task DeleteOldFilesInTempDirectory(IFilesHelper filesHelper, CancellationToken token)
    {
      DateTime minDate = DateTime.Today.AddDays(-1);
      String tempPath = Path.Combine(filesHelper.GetTempPath(), "MillenniumGalleLin");
      // A missing temp folder means there is nothing to prune, so the method returns before the
      // try.
      if (!Directory.Exists(tempPath))
      {
        return Task.CompletedTask;
      }

      try
      {
        var files = Directory.GetFiles(tempPath, "*.*");
        foreach (var file in files)
        {
          if (File.GetLastWriteTime(file) >= minDate)
          {
            continue;
          }

          filesHelper.DeleteFile(file, false);
        }
      }
      catch(Exception ex)
      {
        logger.LogError(ex, Helpers.GetFullName(this) + " delete temp files failed");
      }

      return Task.CompletedTask;
    }

    public override async Task ExecuteAsync(CancellationToken token = default(CancellationToken))
    {
      try
      {
        logger.LogInformation($"NewDateStartedSchedule Started. Company: {CompanyID}");
        using (IServiceScope scope = factory.CreateScope())
        {
          IMillenniumMaster millenniumMaster = scope.ServiceProvider.GetService<IMillenniumMaster>();
          // The master connection is opened before the company lookup. If no company matches
          // CompanyID, the method returns with no error logged, but the finally block still logs
          // Finished.
          millenniumMaster.Open();
          Company company = (await millenniumMaster.Companies_GetListAsync(CompanyID, token).ConfigureAwait(false)).FirstOrDefault();
          if (company == null)
          {
            return;
          }

          IMillenniumNet millenniumNet = scope.ServiceProvider.GetService<IMillenniumNet>();
          IMillenniumLog millenniumLog = scope.ServiceProvider.GetService<IMillenniumLog>();
          IControllerManager controllerManager = scope.ServiceProvider.GetService<IControllerManager>();
          IFilesHelper filesHelper = scope.ServiceProvider.GetService<IFilesHelper>();

          var license = scope.ServiceProvider.GetService<ILicense>();

          // Both databases are switched before any step runs, because every step below uses these
          // provider instances.
          millenniumNet.ChangeDatabase(DatabaseName);
          millenniumLog.ChangeDatabase(company.HistoricalLog);
          // The visitor-tenant clear runs only on the first of January, and only when the license
          // has a VisitorManagement entry set to true.
          if (DateTime.Today.Day == 1)
          {
            if (DateTime.Today.Month == 1)
            {
              if (license.GetLicense(CompanyID).OptionalFeatures.Any(x => x.Key == OptionalFeatures.VisitorManagement && x.Value))
              {
                await RemoveVisitorTenantsAsync(millenniumNet, token).ConfigureAwait(false);
              }
            }
          }

          // Steps are awaited one after another. Indexes are rebuilt last, after the holiday and
          // log-file deletions have changed the tables.
          await CheckCardsAging(millenniumNet, controllerManager, token).ConfigureAwait(false);
          await DeleteHolidays(millenniumNet, token).ConfigureAwait(false);
          await DeleteOldFilesInTempDirectory(filesHelper, token).ConfigureAwait(false);
          await DeleteHistoricalLogArchive(millenniumNet, millenniumLog, filesHelper, token).ConfigureAwait(false);
          await DeleteDatabaseBackupFiles(millenniumNet, filesHelper, token).ConfigureAwait(false);
          await RebuildIndexes(millenniumNet, millenniumLog, token).ConfigureAwait(false);
        }
      }
      catch (OperationCanceledException)
      {
        // do nothing
      }
      catch (Exception ex)
      {
        logger.LogError(ex, $"NewDateStartedSchedule. Company: {CompanyID}");
      }
      finally
      {
        // Runs on success, early return, error or cancellation, so every Started entry in the log
        // is paired with a Finished entry.
        logger.LogInformation($"NewDateStartedSchedule Finished. Company: {CompanyID}");
      }
    }

    private async Task RemoveVisitorTenantsAsync(IMillenniumNet millenniumNet, CancellationToken token)
    {
      try
      {
        await millenniumNet.VisitorTenant_NewYearClearAsync(token).ConfigureAwait(false);
      }
      catch (OperationCanceledException)
      {
        // do nothing
      }
      catch (Exception ex)
      {
        logger.LogError(ex, $"NewDateStartedSchedule. RemoveVisitorTenantsAsync Company: {CompanyID}");
      }
    }
  }
}
