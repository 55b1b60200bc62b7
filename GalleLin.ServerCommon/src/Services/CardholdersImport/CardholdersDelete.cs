/*
 * Runs a cardholder delete as a background job: the uploaded file lists cardholders to remove from
 * one company database. It follows the same sequence as the import job: look up the company's
 * database in the master database, read the customer options, unpack and parse the file in a
 * temporary folder, then let an IImportCardholdersHelper load existing cardholders and delete the
 * matched ones. The outcome goes to the long-operation status as CardHolderDelete, and a finally
 * block always removes the working folder.
 */
using GalleLin.ServerCommon.Services.CardholdersImport.Interfaces;
using GalleLin.DataProvider.Interfaces;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.Common.Interfaces;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System;

namespace GalleLin.ServerCommon.Services.CardholdersImport
{
    public class CardholdersDelete : DbOperationBase, ICardholdersDeleteBackgroundTask
    {
        private readonly ILogger<CardholdersDelete> logger;
        /// <summary>
        /// Receives the final CardHolderDelete status; every path through CardholdersDeleteStart
        /// reports 100, with an empty message on success or the error text on failure.
        /// </summary>
        private readonly ILongOperation longOperation;
        /// <summary>
        /// A new scope per run keeps the resolved connections and helper private to that run.
        /// </summary>
        private readonly IServiceScopeFactory factory;


        public CardholdersDelete(ILogger<CardholdersDelete> logger, ILongOperation longOperation, IFilesHelper filesHelper, IServiceScopeFactory factory, IImportLogger importLogger)
            : base(importLogger, filesHelper)
        {
            this.logger = logger;
            this.longOperation = longOperation;
            this.factory = factory;
        }

        /// <summary>
        /// Errors are caught and reported through the status and logs instead of being rethrown.
        /// Unlike the import job, many awaits here omit ConfigureAwait(false), so continuations may
        /// return to the caller's context.
        /// </summary>
        public async Task CardholdersDeleteStart(int companyID, int? operatorID, Common.ExportFileFormat FileFormat, bool headerIncluded, string filePath, List<Models.CardholderFieldMap> fields, IImportLogger customLogger = null, Action<Common.HardwareEventMessage> sendEvent = null)
        {
            // Made before the try so the finally block can delete it on every path.
            var workingDirPath = filesHelper.CreateNewTempDirectory();

            try
            {
                try
                {
                    if (customLogger != null)
                    {
                        // The caller's logger is set before any Write, so all lines of this run,
                        // including the error ones, go there.
                        AssignImportLogger(customLogger);
                    }

                    using (var scope = factory.CreateScope())
                    {
                        var master = scope.ServiceProvider.GetService<IMillenniumMaster>();
                        master.Open();
                        var companies = await master.Companies_GetListAsync(companyID);
                        var DatabaseName = companies.FirstOrDefault()?.DatabaseName ?? string.Empty;
                        // A missing company or an empty database name both end the run with a
                        // not-found status; the finally block still cleans up.
                        if(string.IsNullOrEmpty(DatabaseName))
                        {
                            await longOperation.UpdateStatusInfo(Common.LongOperationInfo.LongOperationType.CardHolderDelete, companyID, operatorID.GetValueOrDefault(),
                                100, $"Company with ID = {companyID} not found.").ConfigureAwait(false);
                            return;
                        }

                        var oConn = scope.ServiceProvider.GetService<IMillenniumNet>();
                        // The database must be switched before Open so the options read, the
                        // helper and the CardsViewLog write use the company database.
                        oConn.ChangeDatabase(DatabaseName);
                        oConn.Open();

                        var options = await oConn.CustomerOptions_GetListAsync();
                        // Only this option is needed here; image and signature paths play no part
                        // in deletion. True is passed as the fallback when the option is absent.
                        var isEmployeeIDIsUnique = Common.Converter.ToBoolean(options.FirstOrDefault(x => x.Name == Common.CustomerOption.EmployeeIdMustBeUnique)?.Value, true);

                        await importLogger.Write($"Start delete cardholders");

                        // The returned file name is what gets parsed, so the working folder must
                        // stay in place until the helper is done.
                        var importFileName = UnPackArchive(filePath, workingDirPath);
                        var deleteTable = await ImportDataAsTable(importFileName, FileFormat, headerIncluded);


                        var helper = scope.ServiceProvider.GetService<IImportCardholdersHelper>();
                        // This Initialize overload takes no image paths, rules or tenant settings;
                        // it must run before CollectCardholdersFullData and Delete.
                        await helper.Initialize(companyID, DatabaseName, fields, isEmployeeIDIsUnique, importLogger, workingDirPath, sendEvent);
                        var CardholdersFullData = await helper.CollectCardholdersFullData(operatorID);
                        // Rows of the parsed table are matched against the cardholder snapshot
                        // loaded just above.
                        await helper.Delete(deleteTable, CardholdersFullData);

                        await helper.LogSummaryDeleted();
                        await importLogger.Write($"Cardholders has been deleted successfully!");

                        if (helper.HasChanges)
                        {
                            // One record per run, built from helper.ImportResult, and it uses the
                            // CardholderImport command ID just as the import job does.
                            await oConn.CardsViewLog_AddAsync(new DataProvider.Models.MillenniumNet.CardsViewLog()
                            {
                                CardholderID = helper.ImportResult.CardholderID,
                                CommandID = Common.HardwareCommands.CardholderImport,
                                FirstName = helper.ImportResult.FirstName ?? string.Empty,
                                LastName = helper.ImportResult.LastName ?? string.Empty,
                                MiddleName = helper.ImportResult.MiddleName ?? string.Empty,
                                TenantsString = "0"
                            });

                            await importLogger.Write("CardsViewLog record added");
                        }

                        var logPath = importLogger.ImportLogPath;
                        // Without a custom logger the log is moved to the shared temp folder as
                        // "{companyID}-{operatorID}", e.g. "7-0" when operatorID is null, after
                        // removing any file already there.
                        if (customLogger == null)
                        {
                            logPath = Path.Combine(filesHelper.CreateTempDirectory(), $"{companyID}-{operatorID.GetValueOrDefault()}");
                            filesHelper.DeleteFile(logPath, false);
                            filesHelper.MoveFile(importLogger.ImportLogPath, logPath);

                            // On Windows the moved log is opened to the Everyone SID; a failure is
                            // only logged so the success status still goes out.
                            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                            {
                                try
                                {
                                    filesHelper.ChangeFilePermissions(logPath, WellKnownSidType.WorldSid);
                                }
                                catch (Exception ex)
                                {
                                    logger.LogError(ex, $"{Common.Helpers.GetMethodFullName(this)}(); File Logger can't permission for file '{logPath}'");
                                }
                            }
                        }

                        await longOperation.UpdateStatusInfo(Common.LongOperationInfo.LongOperationType.CardHolderDelete, companyID, operatorID.GetValueOrDefault(),
                            100, string.Empty, Path.GetFileName(logPath)).ConfigureAwait(false);
                    }

                }
                catch (Common.ExecutionException ex)
                {
                    // A user-visible ExecutionException writes only its message to the log; any
                    // other writes its full text with stack trace.
                    if (ex.IsVisibleToUser)
                    {
                        await importLogger.Write($"Error while deleting: {ex.Message}", LogLevel.Error);
                    }
                    else
                    {
                        await importLogger.Write($"Error while deleting: {ex}", LogLevel.Error);
                    }
                    logger.LogError(ex, $"{Common.Helpers.GetMethodFullName(this)}(); Cardholder delete failed");
                    // The log was not moved on this path, so its current full path is reported
                    // instead of a file name.
                    await longOperation.UpdateStatusInfo(Common.LongOperationInfo.LongOperationType.CardHolderDelete, companyID, operatorID.GetValueOrDefault(),
                            100, ex.Message, importLogger.ImportLogPath).ConfigureAwait(false);

                    return;
                }
                catch (Exception ex)
                {
                    await importLogger.Write($"Error while deleting: {ex}", LogLevel.Error);
                    logger.LogError(ex, $"{Common.Helpers.GetMethodFullName(this)}(); Cardholder delete failed");
                    await longOperation.UpdateStatusInfo(Common.LongOperationInfo.LongOperationType.CardHolderDelete, companyID, operatorID.GetValueOrDefault(),
                            100, ex.Message, importLogger.ImportLogPath).ConfigureAwait(false);

                    return;
                }
            }
            finally
            {
                // Runs on every path; the uploaded file is deleted only when the caller supplied
                // no logger of its own.
                filesHelper.DeleteDirectory(workingDirPath);
                if (customLogger == null)
                {
                    filesHelper.DeleteFile(filePath);
                }
            }
        }
    }
}
