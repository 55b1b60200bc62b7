/*
 * Runs one cardholder import as a background job for a company and reports its outcome through the
 * long-operation status. The company's database name comes from the master database, the customer
 * options are read from the company database, the uploaded file is unpacked into a fresh temporary
 * folder and read as a table, and then an IImportCardholdersHelper loads the existing cardholders
 * and applies the rows. Progress is written to the import logger and, when a callback is given,
 * sent as hardware event messages. Every exit path, including failures and the unknown-company
 * return, ends in a finally block that removes the working folder.
 */
using Microsoft.Extensions.DependencyInjection;

using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Principal;
using GalleLin.Common;
using GalleLin.ServerCommon.Services.CardholdersImport.Interfaces;
using GalleLin.DataProvider.Interfaces;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.Common.Interfaces;


namespace GalleLin.ServerCommon.Services.CardholdersImport
{
    /// <summary>
    /// Reads the archive and tabular file through the DbOperationBase members (UnPackArchive,
    /// ImportDataAsTable, importLogger, filesHelper), which are set up by the base constructor.
    /// </summary>
    public class CardholderImport : DbOperationBase, ICardholderImportBackgroundTask
    {
        private readonly ILogger<CardholderImport> logger;
        /// <summary>
        /// Receives the final status of the job; each path through CardholderImportStart reports
        /// 100 with an empty message on success or an error text on failure.
        /// </summary>
        private readonly ILongOperation longOperation;
        /// <summary>
        /// Used to open a new DI scope per import, so the database connections and the helper
        /// resolved inside live only for that one run.
        /// </summary>
        private readonly IServiceScopeFactory factory;



        public CardholderImport(ILogger<CardholderImport> logger, ILongOperation longOperation, IFilesHelper filesHelper, IServiceScopeFactory factory, IImportLogger importLogger)
            : base(importLogger, filesHelper)
        {
            this.logger = logger;
            this.longOperation = longOperation;
            this.factory = factory;
        }

        /// <summary>
        /// Any failure inside is caught and turned into a status update and log lines rather than
        /// rethrown, so callers learn the outcome only from the long-operation status. When
        /// customLogger is given, the log stays where that logger keeps it and the input file is
        /// left in place; when it is null, the log is moved to a shared temp folder and the input
        /// file is deleted at the end.
        /// </summary>
        public async System.Threading.Tasks.Task CardholderImportStart(int companyID, int? operatorID, Common.ExportFileFormat exportFormat, Common.ImportRules importRules, bool headerIncluded, string filePath, List<Models.CardholderFieldMap> fields, bool importNewDropDownEntries, bool DontReplaceAccessLevel, IImportLogger customLogger = null, Action<Common.HardwareEventMessage> sendEvent = null, string AssignToTenant = "", bool AutoDetectTenantID = false)
        {
            // Created before the try so the finally block can always delete it, even when the
            // company lookup returns early.
            string workingDirPath = filesHelper.CreateNewTempDirectory();

            try
            {
                try
                {
                    // The caller's logger is assigned before the first Write, so every line of
                    // this run, including the error lines in the catch blocks, goes to it.
                    if (customLogger != null)
                    {
                        AssignImportLogger(customLogger);
                    }

                    using (var scope = factory.CreateScope())
                    {
                        // The master connection is only used to map companyID to the database name
                        // of that company.
                        var master = scope.ServiceProvider.GetService<IMillenniumMaster>();
                        master.Open();
                        var companies = await master.Companies_GetListAsync(companyID).ConfigureAwait(false);
                        // A missing company and a company with an empty database name are treated
                        // alike: both lead to the not-found status below.
                        var DatabaseName = companies.FirstOrDefault()?.DatabaseName ?? string.Empty;
                        if (string.IsNullOrEmpty(DatabaseName))
                        {
                            // Reports completion (100) with the message, then returns; the finally
                            // block still deletes the working folder and, without a custom logger,
                            // the uploaded file.
                            await longOperation.UpdateStatusInfo(Common.LongOperationInfo.LongOperationType.CardHolderImport, companyID, operatorID.GetValueOrDefault(),
                                100, $"Company with ID = {companyID} not found.").ConfigureAwait(false);
                            return;
                        }

                        var oConn = scope.ServiceProvider.GetService<IMillenniumNet>();
                        // The database must be switched before Open so that the options, the
                        // helper's reads and the CardsViewLog write all hit the company database.
                        oConn.ChangeDatabase(DatabaseName);
                        oConn.Open();

                        var options = await oConn.CustomerOptions_GetListAsync().ConfigureAwait(false);
                        var CardholderImagesPath = options.FirstOrDefault(x => x.Name == Common.CustomerOption.BadgeImageLocation)?.Value;
                        var CardholderSignsPath = options.FirstOrDefault(x => x.Name == Common.CustomerOption.SignatureLocation)?.Value;
                        // True is passed as the fallback, so the unique-employee-ID rule is
                        // requested when the option row is absent.
                        var isEmployeeIDIsUnique = Common.Converter.ToBoolean(options.FirstOrDefault(x => x.Name == Common.CustomerOption.EmployeeIdMustBeUnique)?.Value, true);

                        // A missing image or signature folder only raises a warning event and log
                        // line; the import still goes on, and these paths are handed to the helper
                        // as they are, possibly null.
                        if (string.IsNullOrEmpty(CardholderImagesPath))
                        {
                            sendEvent?.Invoke(new Common.HardwareEventMessage
                            {
                                ObjectTypeID = Common.ObjectType.CardholderImport,
                                ObjectID = 0,
                                Time = DateTime.Now,
                                StateValueID = new Common.EventStateValue.CardholderImport.Error(Common.EventStateValue.CardholderImport.Error.ValueIDs.ImagePathEmpty),
                                FormatArgs = null,
                                ObjectName = "Cardholder import",
                                Tenants = new List<int>() { 0 },
                                CompanyID = companyID
                            });
                            logger.LogWarning("Cardholder Image Path is empty.");
                            await importLogger.Write("Cardholder Image Path is empty.").ConfigureAwait(false);
                        }
                        if (string.IsNullOrEmpty(CardholderSignsPath))
                        {
                            sendEvent?.Invoke(new Common.HardwareEventMessage
                            {
                                ObjectTypeID = Common.ObjectType.CardholderImport,
                                ObjectID = 0,
                                Time = DateTime.Now,
                                StateValueID = new Common.EventStateValue.CardholderImport.Error(Common.EventStateValue.CardholderImport.Error.ValueIDs.SignPathEmpty),
                                FormatArgs = null,
                                ObjectName = "Cardholder import",
                                Tenants = new List<int>() { 0 },
                                CompanyID = companyID
                            });
                            logger.LogWarning("Cardholder Sign Path is empty.");
                            await importLogger.Write("Cardholder Sign Path is empty.").ConfigureAwait(false);
                        }

                        // The start event repeats the rule and the unknown-items setting in
                        // AdditionalInfo, which are also written to the import log just below; the
                        // access-level setting goes only to the log.
                        sendEvent?.Invoke(new Common.HardwareEventMessage
                        {
                            ObjectTypeID = Common.ObjectType.CardholderImport,
                            ObjectID = 0,
                            Time = DateTime.Now,
                            StateValueID = new Common.EventStateValue.CardholderImport.ExecutionStatus(Common.EventStateValue.CardholderImport.ExecutionStatus.ValueIDs.Start),
                            FormatArgs = null,
                            ObjectName = "Cardholder import",
                            Tenants = new List<int>() { 0 },
                            AdditionalInfo = $"Start import cardholders\r\n" +
                                $"Import rule: {importRules.GetDescriptionAttribute()}\r\n" +
                                $"Import unknown items is {(importNewDropDownEntries ? "Enabled" : "Disabled")}",
                            CompanyID = companyID
                        });
                        await importLogger.Write($"Start import cardholders").ConfigureAwait(false);
                        await importLogger.Write($"Import rule: {importRules.GetDescriptionAttribute()}").ConfigureAwait(false);
                        await importLogger.Write($"Import unknown items is {(importNewDropDownEntries ? "Enabled" : "Disabled")}").ConfigureAwait(false);
                        await importLogger.Write($"Don't replace assigned  access levels is {(DontReplaceAccessLevel ? "Enabled" : "Disabled")}").ConfigureAwait(false);

                        // The file is unpacked into the working folder first, and the returned
                        // file name is what gets parsed, so the working folder must still exist
                        // while the helper runs.
                        var importFileName = UnPackArchive(filePath, workingDirPath);
                        var importTable = await ImportDataAsTable(importFileName, exportFormat, headerIncluded).ConfigureAwait(false);

                        var helper = scope.ServiceProvider.GetService<IImportCardholdersHelper>();
                        // Initialize must come before CollectCardholdersFullData and Import, since
                        // it receives the field map, paths, rules and logger that those calls work
                        // with.
                        await helper.Initialize(companyID, DatabaseName, fields, isEmployeeIDIsUnique, importLogger, importNewDropDownEntries, workingDirPath, CardholderImagesPath, CardholderSignsPath, DontReplaceAccessLevel, sendEvent, AssignToTenant).ConfigureAwait(false);
                        // Loads the existing cardholder data for the operator; Import then matches
                        // the table rows against this snapshot under the chosen rules.
                        var CardholdersFullData = await helper.CollectCardholdersFullData(operatorID).ConfigureAwait(false);

                        await helper.Import(importTable, CardholdersFullData, importRules, AutoDetectTenantID).ConfigureAwait(false);
                        await helper.LogSummary().ConfigureAwait(false);


                        await importLogger.Write($"Cardholders has been imported successfully!").ConfigureAwait(false);

                        // Only one CardsViewLog record is added per run, built from
                        // helper.ImportResult, with null names stored as empty strings.
                        if (helper.HasChanges)
                        {
                            await oConn.CardsViewLog_AddAsync(new DataProvider.Models.MillenniumNet.CardsViewLog()
                            {
                                CardholderID = helper.ImportResult.CardholderID,
                                CommandID = Common.HardwareCommands.CardholderImport,
                                FirstName = helper.ImportResult.FirstName ?? string.Empty,
                                LastName = helper.ImportResult.LastName ?? string.Empty,
                                MiddleName = helper.ImportResult.MiddleName ?? string.Empty,
                                TenantsString = "0"
                            }).ConfigureAwait(false);

                            await importLogger.Write("CardsViewLog record added").ConfigureAwait(false);
                        }

                        var logPath = importLogger.ImportLogPath;
                        // Without a custom logger the log file is moved to a per-company,
                        // per-operator name in the shared temp folder; for company 5 and no
                        // operator the name is "5-0", and any earlier file of that name is deleted
                        // first so the move does not collide.
                        if (customLogger == null)
                        {
                            logPath = Path.Combine(filesHelper.CreateTempDirectory(), $"{companyID}-{operatorID.GetValueOrDefault()}");
                            filesHelper.DeleteFile(logPath, false);
                            filesHelper.MoveFile(importLogger.ImportLogPath, logPath);

                            // On Windows the moved log is opened to the Everyone SID (WorldSid); a
                            // failure here is only logged so that the success status is still
                            // sent.
                            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                            {
                                try
                                {
                                    filesHelper.ChangeFilePermissions(logPath, WellKnownSidType.WorldSid);
                                }
                                catch (Exception ex)
                                {
                                    logger.LogError(ex, $"{Common.Helpers.GetMethodFullName(this)}(); Import Logger can't permission for file '{logPath}'");
                                }
                            }
                        }

                        // Only the file name of the log is passed, not its full path.
                        await longOperation.UpdateStatusInfo(Common.LongOperationInfo.LongOperationType.CardHolderImport, companyID, operatorID.GetValueOrDefault(),
                            100, string.Empty, Path.GetFileName(logPath)).ConfigureAwait(false);
                    }
                }
                catch (Common.ExecutionException ex)
                {
                    // For ExecutionException marked IsVisibleToUser only the message goes into the
                    // import log; otherwise the whole exception text, stack trace included, is
                    // written.
                    if (ex.IsVisibleToUser)
                    {
                        await importLogger.Write($"Error while importing: {ex.Message}", LogLevel.Error).ConfigureAwait(false);
                    }
                    else
                    {
                        await importLogger.Write($"Error while importing: {ex}", LogLevel.Error).ConfigureAwait(false);
                    }
                    logger.LogError(ex, $"{Common.Helpers.GetMethodFullName(this)}(); Cardholder import failed");
                    // The log has not been moved on this path, so the logger's current full path
                    // is passed as the status file.
                    await longOperation.UpdateStatusInfo(Common.LongOperationInfo.LongOperationType.CardHolderImport, companyID, operatorID.GetValueOrDefault(),
                            100, ex.Message, importLogger.ImportLogPath).ConfigureAwait(false);

                    return;
                }
                catch (Exception ex)
                {
                    // Any other exception always writes its full text; unlike the other awaits
                    // here, this Write is awaited without ConfigureAwait(false).
                    await importLogger.Write($"Error while importing: {ex}", LogLevel.Error);
                    logger.LogError(ex, $"{Common.Helpers.GetMethodFullName(this)}(); Cardholder import failed");
                    await longOperation.UpdateStatusInfo(Common.LongOperationInfo.LongOperationType.CardHolderImport, companyID, operatorID.GetValueOrDefault(),
                            100, ex.Message, importLogger.ImportLogPath).ConfigureAwait(false);

                    return;
                }
            }
            finally
            {
                // Runs on success, failure and the early return alike; the uploaded file is
                // removed only when no custom logger was supplied.
                filesHelper.DeleteDirectory(workingDirPath);
                if(customLogger == null)
                {
                    filesHelper.DeleteFile(filePath);
                }
            }
        }
    }
}
