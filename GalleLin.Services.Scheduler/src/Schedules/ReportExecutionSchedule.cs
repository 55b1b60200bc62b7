/*
 * Everything runs in one DI scope, in this order: company lookup in the master database, building
 * typed filters, rendering and exporting the report, optional email, then writing a
 * ReportScheduled row. The row is written for every run that gets past the company lookup and the
 * filter step, whether the report succeeded or not. The schedule is removed, when marked for
 * removal, only if that row has no error. The task's parameters are the single source for both the
 * report filters and the run settings.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using ReportType = GalleLin.ClientCommon.WebServiceModels.Reports.ReportType;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces;
using ReportScheduled = GalleLin.DataProvider.Models.MillenniumNet.ReportScheduled;
using GalleLin.ReportCommon;
using GalleLin.ReportCommon.Models;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using CustomerOption = GalleLin.Common.CustomerOption;

namespace GalleLin.Services.Scheduler.Schedules
{
    /// <summary>
    /// Runs the scheduled report of the task (its ReportID, ReportName, Email and EmailFileType
    /// parameters, the rest are the report's filters): builds it with ReportRunner on the company's
    /// data, writes it in the file type asked into the company's ReportsPath, mails it to Email and
    /// records the run (ReportScheduled_Add), with the error when the report has no data or no data source.
    /// </summary>
    public class ReportExecutionSchedule : BaseSchedule
    {
        /// <summary>
        /// The task whose Parameters supply both filters and run settings; it is read on every run.
        /// </summary>
        private readonly ScheduledTask task;

        public ReportExecutionSchedule(ILoggerAdapter logger, IServiceScopeFactory factory, ScheduledTask task)
        {
            this.logger = logger;
            this.factory = factory;
            this.task = task;
            TaskType = ScheduleTaskType.Report;
        }

        public override async Task ExecuteAsync(CancellationToken token = default)
        {
            logger.LogInformation($"ReportExecutionSchedule Started. Company: {CompanyID} Parameters: {task.Parameters.ToJson()}");
            try
            {
                using var scope = factory.CreateScope();
                var provider = scope.ServiceProvider;
                var master = provider.GetRequiredService<IMillenniumMaster>();
                master.Open();
                // An unknown company ends the run silently: no report, no recorded run, and only
                // the finished log line.
                var company = (await master.Companies_GetListAsync(CompanyID, token).ConfigureAwait(false)).FirstOrDefault();
                if (company == null)
                    return;

                // A missing parameter yields an empty string, so the numeric settings below fall
                // back to 0.
                string Parameter(string name) => task.Parameters.TryGetValue(name, out var value) ? value : string.Empty;
                var reportData = provider.GetRequiredService<IReportData>();
                reportData.Configuration = new ReportConfiguration
                {
                    DatabaseName = DatabaseName,
                    LogDatabaseName = company.HistoricalLog,
                    CompanyID = CompanyID,
                    OperatorID = Converter.ToInt32(Parameter("OperatorID"), 0),
                    ExecutionType = EventStateValue.AuditState.ValueIDs.RunScheduledReport
                };
                // The schedule screen stores the filters as text (dates as "u", ID lists as "1,2", flags as
                // True/False, enums by name); the history reports read them typed.
                var h = ReportFilterHelper.Instance;
                // Converts each stored text value to the type its filter expects. For example, an
                // ObjectIDs value of "1,2" is read through GetIntArray, and
                // DateTimeRangeIsInclusive defaults to true when the value cannot be read.
                object? Typed(string name) => name switch
                {
                    ReportFilterNames.ObjectIDs or ReportFilterNames.DoorIDs => h.GetIntArray(task.Parameters, name),
                    ReportFilterNames.TenantID or ReportFilterNames.CardholderID or ReportFilterNames.TimezoneOffset => h.GetInt(task.Parameters, name),
                    ReportFilterNames.DateTimeRangeIsInclusive => h.GetBool(task.Parameters, name, true),
                    ReportFilterNames.DateRangeFrom or ReportFilterNames.DateRangeTo or ReportFilterNames.DateTimeRangeFrom or ReportFilterNames.DateTimeRangeTo => h.GetDateTime(task.Parameters, name),
                    ReportFilterNames.HardwareType => h.GetEnum(task.Parameters, name, HardwareType.None),
                    ReportFilterNames.CredentialCodes => h.GetCredentialCodes(task.Parameters, name),
                    _ => task.Parameters[name]
                };
                // The dictionary keeps every parameter key, so filter names and run settings share
                // one map.
                var filters = task.Parameters.ToDictionary(x => x.Key, x => Typed(x.Key));
                // The schedule screen stores a date range as an offset from the run.
                if (task.Parameters.TryGetValue(ReportFilterNames.DateTimeRangeOffset, out var offset))
                {
                    // A stored offset replaces both the date and the date-time range pairs,
                    // whatever fixed dates were saved, so each run covers a window relative to its
                    // own time.
                    ReportFilterHelper.Instance.GetDateRangeFromOffset(offset, out var from, out var to);
                    filters[ReportFilterNames.DateTimeRangeFrom] = filters[ReportFilterNames.DateRangeFrom] = from;
                    filters[ReportFilterNames.DateTimeRangeTo] = filters[ReportFilterNames.DateRangeTo] = to;
                }

                var reportName = Parameter("ReportName");
                // The file type is stored as a number; 0 is the value used when the parameter is
                // missing.
                var fileType = (ReportFileType)Converter.ToInt32(Parameter("EmailFileType"), 0);
                // The run record collects results as the steps below complete, and is saved even
                // if they fail.
                var run = new ReportScheduled
                {
                    ReportID = Converter.ToInt32(Parameter("ReportID"), 0),
                    ScheduledTaskID = ScheduleID,
                    OperatorID = reportData.Configuration.OperatorID,
                    RenderStart = DateTime.Now
                };
                var db = provider.GetRequiredService<IMillenniumNet>();
                try
                {
                    // The report object is disposed when this block ends, after its file has been
                    // written.
                    using var report = await provider.GetRequiredService<ReportRunner>().GetReport(new ReportType { ID = run.ReportID, Name = reportName }, filters).ConfigureAwait(false);
                    db.ChangeDatabase(DatabaseName);
                    // The company's ReportsPath option takes precedence; an empty or missing
                    // option falls back to a new temp directory.
                    var folder = (await db.CustomerOptions_GetListAsync(CustomerOption.ReportsPath, token).ConfigureAwait(false)).FirstOrDefault()?.Value;
                    if (string.IsNullOrEmpty(folder))
                        folder = provider.GetRequiredService<IFilesHelper>().CreateTempDirectory();
                    // Does nothing if the folder already exists, and creates it if the option
                    // names a folder that is not there yet.
                    Directory.CreateDirectory(folder);
                    // Invalid file-name characters are dropped from the report name, and the
                    // extension is the enum member's name. For example, "Door/Events" exported as
                    // xlsx becomes DoorEvents_yyyyMMdd_HHmmss.xlsx.
                    var file = Path.Combine(folder, $"{string.Concat(reportName.Split(Path.GetInvalidFileNameChars()))}_{DateTime.Now:yyyyMMdd_HHmmss}.{fileType}");
                    switch (fileType)
                    {
                        case ReportFileType.xls: report.ExportToXls(file); break;
                        case ReportFileType.xlsx: report.ExportToXlsx(file); break;
                        case ReportFileType.csv: report.ExportToCsv(file); break;
                        // Any file type other than xls, xlsx and csv is exported as PDF.
                        default: report.ExportToPdf(file); break;
                    }
                    // Only the file name is recorded, not the folder.
                    run.ReportResult = Path.GetFileName(file);

                    if (!string.IsNullOrEmpty(Parameter("Email")))
                    {
                        using var message = new MailMessage { Subject = reportName, Body = reportName };
                        // MailAddressCollection.Add accepts a comma-separated list, so
                        // semicolon-separated addresses are turned into commas first.
                        message.To.Add(Parameter("Email").Replace(';', ','));
                        message.Attachments.Add(new Attachment(file));
                        run.EmailResult = await provider.GetRequiredService<IEmailSender>().SendMailAsync(DatabaseName, message).ConfigureAwait(false);
                    }
                }
                catch (NoDataAvailableException)
                {
                    run.Error = "No data available";
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, $"ReportExecutionSchedule. Company: {CompanyID} Report: {reportName}");
                    // Any other failure is logged and its message stored, so the run is still
                    // recorded below.
                    run.Error = ex.Message;
                }
                run.RenderEnd = DateTime.Now;
                // Set again because GetReport may have thrown before the earlier switch, leaving
                // the database service not yet on the company's database.
                db.ChangeDatabase(DatabaseName);
                await db.ReportScheduled_AddAsync(run, token).ConfigureAwait(false);
                // A failed one-off run keeps its schedule row, so it can run again.
                if (run.Error == null)
                    PostExecute(db, provider.GetService<IEventSender>());
            }
            catch (Exception ex)
            {
                // Failures outside the inner try, such as the master lookup or saving the run
                // record, are only logged.
                logger.LogError(ex, $"ReportExecutionSchedule. Company: {CompanyID}");
            }
            finally
            {
                logger.LogInformation($"ReportExecutionSchedule Finished. Company: {CompanyID}");
            }
        }
    }
}
