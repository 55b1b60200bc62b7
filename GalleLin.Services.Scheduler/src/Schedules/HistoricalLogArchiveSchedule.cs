/*
 * Moves old historical-log rows out of a company's historical log database, then deletes them from
 * it. ExecuteAsync reads the company record and the Ultra folders option, then streams rows older
 * than the retention window through a stored procedure. When the data-analytics licence is active,
 * each row goes to the event database whose date range holds it. Other rows go to an XML file,
 * which is zipped and moved into the Ultra folder. The archived date range is then deleted from
 * the source. Scopes opened for event databases are shared through a dictionary and disposed in
 * the finally block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.Common.HistoricalLog;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Extensions;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumLog;
using GalleLin.DataProvider.Interfaces.MillenniumMaster;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumLog;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ServerCommon.Interfaces;
using EventCategory = GalleLin.DataProvider.Models.MillenniumLog.EventCategory;
using EventType = GalleLin.DataProvider.Models.MillenniumLog.EventType;
using CustomerOption = GalleLin.Common.CustomerOption;
using ObjectType = GalleLin.Common.ObjectType;

namespace GalleLin.Services.Scheduler.Schedules
{
    public class HistoricalLogArchiveSchedule : BaseSchedule
    {
        /// <summary>
        /// Defaults the retention window to three months and zero days; callers can change Months
        /// and Days before ExecuteAsync runs.
        /// </summary>
        public HistoricalLogArchiveSchedule(ILoggerAdapter logger, IServiceScopeFactory factory)
        {
            this.logger = logger;
            this.factory = factory;
            Months = 3;
            Days = 0;
            TaskType = ScheduleTaskType.HistoricalLogArchiving;
        }

        public int Months { get; set; }

        public int Days { get; set; }

        /// <summary>
        /// A missing company or a missing Ultra folder ends the run early after logging, but the
        /// finally block still runs. Cancellation is swallowed without logging, and any other
        /// exception is logged, not rethrown.
        /// </summary>
        public override async Task ExecuteAsync(CancellationToken token = new CancellationToken())
        {
            // Keyed by event database ID, so each event database gets one scope and one connection
            // per run however many rows map to it.
            var dbConnections = new Dictionary<int, Tuple<IServiceScope, IMillenniumLog>>();

            try
            {
                logger.LogInformation("HistoricalLogArchiveSchedule Started. Company: " + CompanyID);
                using (var scope = factory.CreateScope())
                {
                    var licSvc = scope.ServiceProvider.GetService<ILicense>();
                    var lic = licSvc.GetLicense(CompanyID);
                    // Rows are routed to event databases only while the licence's DataAnalytics
                    // expiry is later than the current time.
                    var checkEvents = lic.DataAnalytics > DateTime.Now;

                    var dbMaster = scope.ServiceProvider.GetService<IMillenniumMaster>();
                    var dbNet = scope.ServiceProvider.GetService<IMillenniumNet>();
                    var dbLog = scope.ServiceProvider.GetService<IMillenniumLog>();

                    dbMaster.Open();

                    var companies = await dbMaster.Companies_GetListAsync(CompanyID, token).ConfigureAwait(false);
                    var company = companies.FirstOrDefault();
                    if (company == null) return;

                    var sHistoricalLogPath = company.HistoricalLog;
                    var sDatabaseName = company.DatabaseName;

                    // dbNet must be switched to the company's own database before the customer
                    // option can be read.
                    dbNet.ChangeDatabase(sDatabaseName);
                    var option = await dbNet.CustomerOptions_GetListAsync(CustomerOption.UltraFoldersPath, token).ConfigureAwait(false);
                    var sFolderPath = option.FirstOrDefault()?.Value;
                    if (string.IsNullOrEmpty(sFolderPath))
                    {
                        logger.LogError(
                            "Historical Log Archive scheduled task failed." + Environment.NewLine +
                            "Customer:" + CompanyID + ".Ultra folders are not configured.");
                        return;
                    }

                    if (!Directory.Exists(sFolderPath))
                    {
                        logger.LogError(
                            "Historical Log Archive scheduled task failed." + Environment.NewLine +
                            "Customer:" + CompanyID + ". Historical Log Path '" + sFolderPath + "' not found.");
                        return;
                    }

                    var fileHelper = scope.ServiceProvider.GetService<IFilesHelper>();

                    // The temp folder name includes CompanyID, so each company gets its own
                    // folder.
                    var sTempDirectory = Path.Combine(Path.GetTempPath(), "RALNERIXHistoricalLog_" + CompanyID);

                    var sFile = Path.Combine(sTempDirectory, "HistoricalLog.xml");

                    string sZipFile;
                    string sTargerZipPath;
                    int iSuffix = 0;
                    string sSuffix = string.Empty;
                    // Picks a zip name that does not yet exist in the target folder. The name is
                    // today's date as MM-dd-yyyy; if that name is taken, "_1" is appended, then
                    // "_2", and so on. Only the target path is checked, not the temp path.
                    while (true)
                    {
                        sZipFile = Path.Combine(sTempDirectory, DateTime.Today.ToString("MM-dd-yyyy") + sSuffix + ".zip");
                        sTargerZipPath = Path.Combine(sFolderPath, Path.GetFileName(sZipFile));
                        if (!File.Exists(sTargerZipPath)) break;
                        iSuffix++;
                        sSuffix = "_" + iSuffix;
                    }

                    if (!Directory.Exists(sTempDirectory))
                        Directory.CreateDirectory(sTempDirectory);

                    // Removes any XML left by an earlier run, so the writer starts from an empty
                    // file.
                    if (File.Exists(sFile))
                        File.Delete(sFile);

                    logger.LogInformation($"{this.GetFullName()} Company:{CompanyID} Temp directory: {sTempDirectory}, Filename:{sFile}");

                    // company.HistoricalLog is used as a database name here, not as a file path.
                    dbLog.ChangeDatabase(sHistoricalLogPath);

                    IEnumerable<EventCategory> categories = Array.Empty<EventCategory>();
                    IEnumerable<EventType> eventTypes = Array.Empty<EventType>();
                    var mapper = scope.ServiceProvider.GetRequiredService<IMapper>();

                    // The event database list is fetched even when analytics is off. When it is
                    // empty, checkEvent finds no match and every row goes to the XML file.
                    var dbs = await dbLog.LogDatabases_GetListAsync(null, null, default).ConfigureAwait(false);

                    if (checkEvents && dbs.Count > 0)
                    {
                        categories = await dbLog.EventCategories_GetListAsync(token).ConfigureAwait(false);

                        eventTypes = await dbLog.EventTypes_GetListAsync(token).ConfigureAwait(false);
                    }

                    // Returns true only when the row was inserted into an event database. A
                    // database matches when DateFrom < DateAdd <= DateTo, so a row stamped exactly
                    // at DateFrom belongs to the previous range. On the first hit for a database,
                    // a new scope is opened and cached, and the category and event type
                    // dictionaries are copied into it before any row is inserted.
                    async Task<bool> checkEvent(GalleLin.DataProvider.Models.MillenniumLog.HistoricalLog row) 
                    {
                        var eventDB = dbs.FirstOrDefault(x => x.DateFrom < row.DateAdd && row.DateAdd <= x.DateTo);
                        if (eventDB == null)
                            return false;

                        if (!dbConnections.ContainsKey(eventDB.ID))
                        {
                            var eventScope = factory.CreateScope();
                            var eventDBLog = eventScope.ServiceProvider.GetRequiredService<IMillenniumLog>();
                            eventDBLog.ChangeConnection(eventDB.ConnectionString);
                            dbConnections.Add(eventDB.ID, new Tuple<IServiceScope, IMillenniumLog>(eventScope, eventDBLog));
                            await CheckEventDictionaries(eventDBLog, categories, eventTypes).ConfigureAwait(false);
                        }

                        await dbConnections[eventDB.ID].Item2.Events_AddFromFileAsync(
                            mapper.Map<GalleLin.DataProvider.Models.MillenniumLog.HistoricalLog, HistoricalLogRow>(row), default).ConfigureAwait(false);
                        return true;
                    }

                    // Rows stamped before this date, or later than now, are skipped. They are not
                    // written anywhere and do not widen the deleted date range.
                    var date = new DateTime(2010, 1, 1);

                    // dateFromFile and dateTo start at opposite extremes and close in on the
                    // smallest and largest in-range DateAdd. That pair later bounds the delete.
                    var dateFromFile = PublicConst.MaxDateTime;
                    var dateTo = new DateTime(1800, 1, 1);
                    var isAnyRowInRange = false;
                    var isAnyRowFound = false;

                    // StartDate receives dateTo's initial 1800-01-01 value. EndDate is today's
                    // date minus Months months and Days days; for example, with Months 3 and Days
                    // 0, a run on 15 May gives midnight on 15 February.
                    using (var cmd = dbLog.LoadStoredProc("HistoricalLog_GetList")
                        .WithSqlParam("StartDate", paramType: DbType.DateTime, paramValue: dateTo)
                        .WithSqlParam("EndDate", paramType: DbType.DateTime, paramValue: DateTime.Now.AddMonths(-1 * Months).AddDays(-1 * Days).Date)
                    )
                    {
                        // CommandTimeout is in seconds, so this allows the procedure five hours.
                        cmd.CommandTimeout = 18000;

                        logger.LogInformation($"{this.GetFullName()} Company:{CompanyID} Start executing HistoricalLog_GetList @StartDate='{dateTo}', @EndDate='{ DateTime.Now.AddMonths(-1 * Months).AddDays(-1 * Days).Date}'");

                        using (var sqlDataReader = await cmd.ExecuteReaderAsync(CommandBehavior.Default, token).ConfigureAwait(false))
                        using (var xmlFileWriter = new HistoricalLogWriter(sFile))
                        {
                            // Rows are read one at a time and written as they arrive, so the whole
                            // result set is never held in memory.
                            while (sqlDataReader.Read())
                            {
                                if (!isAnyRowFound)
                                {
                                    logger.LogInformation($"{this.GetFullName()} Company:{CompanyID} Started reading HistoricalLog_GetList result set");
                                    isAnyRowFound = true;
                                }
                                // Nullable columns are checked against DBNull before the typed
                                // getters are called, because those getters throw on null. A null
                                // MellaTorClipID becomes 0 instead of null.
                                var row = new GalleLin.DataProvider.Models.MillenniumLog.HistoricalLog()
                                {
                                    ID = sqlDataReader.GetInt32("ID"),
                                    EventCategoryID = (EventStateIDs)Convert.ToInt16(sqlDataReader["EventCategoryID"]),
                                    EventID = Convert.ToInt16(sqlDataReader["EventID"]),
                                    EventName = (string)sqlDataReader["EventName"],

                                    OriginTypeID = sqlDataReader["OriginTypeID"] != DBNull.Value
                                        ? (ObjectType)Convert.ToInt16(sqlDataReader["OriginTypeID"])
                                        : null,
                                    OriginID = sqlDataReader["OriginID"] != DBNull.Value ? sqlDataReader.GetInt32("OriginID") : (int?)null,
                                    OriginName = sqlDataReader["OriginName"] == DBNull.Value
                                        ? null
                                        : sqlDataReader.GetString("OriginName"),
                                    ObjectTypeID = (ObjectType)sqlDataReader.GetInt16("ObjectTypeID"),
                                    ObjectID = sqlDataReader.GetInt32("ObjectID"),
                                    ObjectName = sqlDataReader.GetString("ObjectName"),

                                    EncodedCardNumber = sqlDataReader["EncodedCardNumber"] != DBNull.Value
                                        ? sqlDataReader.GetInt64("EncodedCardNumber")
                                        : (long?)null,
                                    FacilityCode = sqlDataReader["FacilityCode"] != DBNull.Value
                                        ? sqlDataReader.GetInt16("FacilityCode")
                                        : (short?)null,

                                    ParentInfo = sqlDataReader["ParentInfo"] == DBNull.Value
                                        ? null
                                        : sqlDataReader.GetString("ParentInfo"),
                                    AdditionalInfo = sqlDataReader["AdditionalInfo"] == DBNull.Value
                                        ? null
                                        : sqlDataReader.GetString("AdditionalInfo"),

                                    HardwareTypeID = (HardwareType)Convert.ToByte(sqlDataReader["HardwareTypeID"]),

                                    DateAdd = DateTime.SpecifyKind(sqlDataReader.GetDateTime("DateAdd"), DateTimeKind.Unspecified),
                                    EventTimeOffset = sqlDataReader.GetInt16("EventTimeOffset"),
                                    ServerTimeOffset = sqlDataReader.GetInt16("ServerTimeOffset"),

                                    AlarmID = sqlDataReader.GetInt32("AlarmID"),
                                    AlarmStateID = (AlarmState)Convert.ToByte(sqlDataReader["AlarmStateID"]),
                                    AckCount = Convert.ToByte(sqlDataReader["AckCount"]),
                                    Acknowlegements = Convert.ToByte(sqlDataReader["Acknowlegements"]),

                                    CameraID = sqlDataReader.GetInt32("CameraID"),
                                    IsAlarm = sqlDataReader.GetBoolean("IsAlarm"),

                                    Tenants = sqlDataReader["Tenants"] == DBNull.Value ? null : sqlDataReader.GetString("Tenants"),

                                    MellaTorClipID = sqlDataReader["MellaTorClipID"] == DBNull.Value ? 0 : sqlDataReader.GetInt32("MellaTorClipID"),
                                };

                                // This filter is applied on top of the stored procedure's date
                                // parameters.
                                if (row.DateAdd < date || row.DateAdd > DateTime.Now)
                                {
                                    continue;
                                }

                                // The range tracks every in-range row, including those routed to
                                // event databases. The delete therefore covers them too, even when
                                // no XML row is written.
                                if (row.DateAdd > dateTo) dateTo = row.DateAdd;
                                if (row.DateAdd < dateFromFile) dateFromFile = row.DateAdd;
                                isAnyRowInRange = true;

                                // Short-circuit evaluation means checkEvent runs only with
                                // analytics on. Without it, every in-range row is written to the
                                // XML file.
                                if (!(checkEvents &&
                                    await checkEvent(row).ConfigureAwait(false))
                                    )
                                {
                                    needSaveToFile = true;
                                    xmlFileWriter.Write(row);
                                }
                            }
                            // The writer is closed before the zip step reads the file.
                            xmlFileWriter.Close();
                        }

                        logger.LogInformation($"{this.GetFullName()} Company:{CompanyID} Finished reading HistoricalLog_GetList result set");
                    }

                    // A zip is produced only when at least one row in range went to the XML file.
                    // If rows were found but all fell outside the date filter, nothing is logged
                    // here.
                    if (isAnyRowInRange)
                    {
                        if (needSaveToFile)
                        {
                            logger.LogInformation($"{this.GetFullName()}. XML file created");
                            // The archive holds a single entry named HistoricalLog.xml. It is
                            // built in the temp folder and then moved, so the target folder only
                            // receives a finished zip.
                            using (var zip = new FileStream(sZipFile, FileMode.Create))
                            {
                                using (var archive = new ZipArchive(zip, ZipArchiveMode.Create))
                                    archive.CreateEntryFromFile(sFile, Path.GetFileName(sFile));
                            }

                            File.Move(sZipFile, sTargerZipPath);
                            // Adjusts the moved file's permissions through the helper for the
                            // well-known World SID.
                            fileHelper.ChangeFilePermissions(sTargerZipPath, WellKnownSidType.WorldSid);

                            logger.LogInformation($"{this.GetFullName()}. ZIP file created and moved.");
                        }
                    }
                    else if (!isAnyRowFound)
                        logger.LogInformation($"{this.GetFullName()} Company:{CompanyID} No rows to archive.");

                    logger.LogInformation($"{this.GetFullName()} Company:{CompanyID} Start delete archived records");
                    // The log database name is set again before the delete, reusing the same
                    // database chosen before the read.
                    dbLog.ChangeDatabase(company.HistoricalLog);
                    // The zip file name is passed only when a zip was produced; otherwise null is
                    // sent along with the tracked date range.
                    await dbLog.HistoricalLog_DeleteAsync(dateFromFile, dateTo, needSaveToFile ? Path.GetFileName(sTargerZipPath) : null, token).ConfigureAwait(false);
                    logger.LogInformation($"{this.GetFullName()} Company:{CompanyID} Archived records was deleted");

                    // The temp folder is removed only on this success path. An exception earlier
                    // leaves it in place until the next run clears the XML.
                    fileHelper.DeleteDirectory(sTempDirectory, false);

                    // PostExecute is reached only when the run completes without an early return
                    // or exception.
                    PostExecute(dbNet, scope.ServiceProvider.GetService<IEventSender>());
                }
            }
            catch (OperationCanceledException) { }
            catch (Exception e)
            {
                logger.LogError(e, "HistoricalLogArchiveSchedule. Company: " + CompanyID);
            }
            finally
            {
                // Disposing each cached scope releases the event database connections, including
                // after cancellation or failure.
                foreach (var tuple in dbConnections)
                {
                    tuple.Value.Item1.Dispose();
                }

                dbConnections.Clear();

                logger.LogInformation("HistoricalLogArchiveSchedule Finished. Company: " + CompanyID);
            }
        }

        /// <summary>
        /// Instance field set while reading rows and then checked to decide on zipping and on the
        /// file name passed to the delete. It is not cleared at the start of ExecuteAsync.
        /// </summary>
        private bool needSaveToFile;

        /// <summary>
        /// Copies every category and event type into a newly opened event database. A failure is
        /// logged with that database's name and swallowed, so row insertion still goes ahead. The
        /// loop stops at the first failing add, leaving later entries uncopied.
        /// </summary>
        private async Task CheckEventDictionaries(IMillenniumLog lC, IEnumerable<EventCategory> categories, IEnumerable<EventType> eventTypes)
        {
            try
            {
                foreach (var row in categories)
                {
                    await lC.EventCategories_AddAsync(row).ConfigureAwait(false);
                }

                foreach (var row in eventTypes)
                {
                    await lC.EventTypes_AddAsync(row).ConfigureAwait(false);
                }
            }
            catch (Exception e)
            {
                logger.LogError(e, "HistoricalLogArchiveSchedule.CheckEventDictionaries Company: " + lC.GetDbConnection().Database);
            }
        }
    }
}
