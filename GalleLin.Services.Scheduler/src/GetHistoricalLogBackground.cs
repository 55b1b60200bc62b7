/*
 * Builds an XML file of historical change-log rows in the background and reports progress through
 * the long-operation service. Each method follows the same path. It loads the company from the
 * master database and the operator's tenant IDs from the company database, then chooses the folder
 * of zipped log archives. Rows are then written through one HistoricalLogWriter in a fixed order:
 * the company's historical log database first, then each archived database listed by LogDatabases,
 * then each zip listed by LogFiles. Progress goes out as 10, 20 and 50, then 100 with the file
 * name on success, or 100 with the error message on failure. A temporary folder from
 * GetTempFileName is reused for every archive extraction and deleted in the finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Xml;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.Common.HistoricalLog;
using GalleLin.Common.Interfaces;
using static GalleLin.Common.LongOperationInfo;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumLog;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumLog;
using GalleLin.DataProvider.Models.MillenniumMaster;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumMaster;

namespace GalleLin.Services.Scheduler
{
    /// <summary>
    /// Класс для создания историчской базы в фоновом режиме.
    /// </summary>
    public class GetHistoricalLogBackground : IGetHistoricalLogBackground
    {
        /// <summary>
        /// Used for progress notes while reading sources, for missing archive files, and for the
        /// full exception with the call arguments.
        /// </summary>
        private readonly ILoggerAdapter<GetHistoricalLogBackground> logger;

        /// <summary>
        /// Receives every progress update; the percentage at 100 marks the end, either with an
        /// error message or with the produced file name.
        /// </summary>
        private readonly ILongOperation longOperation;

        /// <summary>
        /// Deletes the output and temporary paths, and changes the output file's permissions on
        /// Windows.
        /// </summary>
        private readonly IFilesHelper filesHelper;

        /// <summary>
        /// Each archived log database gets its own scope, so its IMillenniumLog instance is
        /// separate from the one bound to the main historical log and is disposed with that scope.
        /// </summary>
        private readonly IServiceScopeFactory factory;

        /// <summary>
        /// Инициализирует новый экземпляр класса GetHistoricalLogBackground.
        /// </summary>
        /// <param name="logger">Провайдер для записи ошибок в лог.</param>
        /// <param name="longOperation">Провайдер долгих операций.</param>
        /// <param name="filesHelper">Провайдер для работы с файлами. </param>
        /// <param name="factory">Фабрика для обеспечения связи с сервисами.</param>
        public GetHistoricalLogBackground(ILoggerAdapter<GetHistoricalLogBackground> logger, ILongOperation longOperation, IFilesHelper filesHelper, IServiceScopeFactory factory)
        {
            this.logger = logger;
            this.longOperation = longOperation;
            this.filesHelper = filesHelper;
            this.factory = factory;
        }

        /// <summary>
        /// Получает лог изменений и вставляет его в заскипленную базу данных.
        /// </summary>
        /// <param name="CompanyID">Идентификатор компании оператора.</param>
        /// <param name="OperatorID">Идентификатор оператора.</param>
        /// <param name="StartTime">Начало периода запроса.</param>
        /// <param name="EndTime">Конец периода запроса.</param>
        /// <param name="FileName">Имя файла для добавления.</param>
        /// <param name="GetFromDb">Функция получения данных из БД.</param>
        /// <param name="GetFromFile">Функция получения данных из файла.</param>
        /// <param name="WebBasePath">Путь до папки DataSource/WWW.</param>
        /// <param name="OperationType">Тип операции.</param>
        public async Task GetHistoricalLogInternal(
            int CompanyID,
            int OperatorID,
            DateTime StartTime,
            DateTime EndTime,
            string FileName,
            Func<IMillenniumLog, IEnumerable<int>, Task<IList<GalleLin.DataProvider.Models.MillenniumLog.HistoricalLog>>> GetFromDb,
            Func<XmlReader, IEnumerable<int>, IEnumerable<HistoricalLogRow>> GetFromFile,
            string WebBasePath,
            LongOperationType OperationType)
        {
            // Both locals start empty so the catch and finally blocks have a value even if an
            // exception is thrown before they are assigned.
            string tmpDir = string.Empty;
            string HistoricalLogFolder = string.Empty;
            try
            {
                // Creates the target folder if needed and removes any earlier output, so the
                // writer always starts a new file.
                var dir = Path.GetDirectoryName(FileName);
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                filesHelper.DeleteFile(FileName, false);

                // GetTempFileName creates a uniquely named empty file; deleting it and creating a
                // folder with the same path gives a unique temporary folder.
                tmpDir = Path.GetTempFileName();
                filesHelper.DeleteFile(tmpDir, false);
                Directory.CreateDirectory(tmpDir);

                using (IServiceScope scope = factory.CreateScope())
                {
                    // The master provider is opened explicitly before use; only the first company
                    // returned for the ID is used.
                    var db = scope.ServiceProvider.GetService<IMillenniumMaster>();
                    db.Open();
                    var companies = await db.Companies_GetListAsync(CompanyID).ConfigureAwait(false);
                    Company company = companies.FirstOrDefault();
                    if (company == null)
                    {
                        // Goes to the catch block below, which turns the message into a final
                        // status at 100 instead of a success result.
                        throw new ExecutionException(
                            $"Company with ID = {CompanyID} not found.", true);
                    }

                    var millenniumNet = scope.ServiceProvider.GetService<IMillenniumNet>();
                    // The company database is named by the master record; the tenant IDs visible
                    // to the operator are passed to every row source as a filter. The Select is
                    // lazy and is enumerated again by each source.
                    millenniumNet.ChangeDatabase(company.DatabaseName);
                    var tenantsList = await millenniumNet.Tenants_GetListAsync(null, OperatorID).ConfigureAwait(false);
                    IEnumerable<int> tenants = tenantsList.Select(x => x.ID);

                    // получаем папку с историческим логом
                    await longOperation.UpdateStatusInfo(
                        OperationType,
                        CompanyID,
                        OperatorID,
                        10,
                        string.Empty).ConfigureAwait(false);
                    // A configured folder is used only if it exists; an empty option or a missing
                    // folder both fall back to the web path. For example, with CompanyID 5 and a
                    // missing configured folder, archives are looked for in
                    // WebBasePath/App_Data/Customers/5/HistoricalLog.
                    var options = await millenniumNet.CustomerOptions_GetListAsync(CustomerOption.HistoricalLog).ConfigureAwait(false);
                    HistoricalLogFolder = options.FirstOrDefault()?.Value;
                    if (!string.IsNullOrEmpty(HistoricalLogFolder) && !Directory.Exists(HistoricalLogFolder))
                    {
                        HistoricalLogFolder = string.Empty;
                    }

                    if (string.IsNullOrEmpty(HistoricalLogFolder))
                    {
                        HistoricalLogFolder = Path.Combine(WebBasePath, "App_Data", "Customers", CompanyID.ToString(), "HistoricalLog");
                    }

                    await longOperation.UpdateStatusInfo(
                        OperationType,
                        CompanyID,
                        OperatorID,
                        20,
                        string.Empty).ConfigureAwait(false);

                    var millenniumLog = scope.ServiceProvider.GetService<IMillenniumLog>();
                    // This connection serves both the current rows and the LogDatabases and
                    // LogFiles lists read below.
                    millenniumLog.ChangeDatabase(company.HistoricalLog);

                    using HistoricalLogWriter writer = new(FileName);

                    // The caller's delegate decides which rows to read; rows from the current
                    // database are written first.
                    foreach (var item in await GetFromDb(millenniumLog, tenants).ConfigureAwait(false))
                    {
                        writer.Write(item);
                    }

                    // третий прогресс - показывает успешное подключение и получение данных из текущей базы
                    await longOperation.UpdateStatusInfo(
                        OperationType,
                        CompanyID,
                        OperatorID,
                        50,
                        string.Empty).ConfigureAwait(false);

                    // собираем данные из таблице LogDatabase
                    logger.LogInformation("Start read from databases");

                    // Each listed archived database carries its own connection string, which
                    // replaces the connection of a fresh provider before it is opened.
                    var logDb = await millenniumLog.LogDatabases_GetListAsync(StartTime, EndTime).ConfigureAwait(false);
                    foreach (var db2 in logDb)
                    {
                        using IServiceScope scp = factory.CreateScope();
                        var cLog = scp.ServiceProvider.GetService<IMillenniumLog>();
                        logger.LogInformation("Start read from log database");
                        cLog.ChangeConnection(db2.ConnectionString);
                        await cLog.OpenAsync().ConfigureAwait(false);
                        foreach (var item in await GetFromDb(cLog, tenants).ConfigureAwait(false))
                        {
                            writer.Write(item);
                        }
                    }

                    logger.LogInformation($"Finish read from databases. Start read from files");
                    // собираем данные из таблицы LogFiles
                    var logFiles = await millenniumLog.LogFiles_GetListAsync(StartTime, EndTime).ConfigureAwait(false);
                    foreach (var file in logFiles)
                    {
                        // Archive names in LogFiles are relative to the folder chosen above.
                        string fileName = Path.Combine(HistoricalLogFolder, file.FileName);
                        logger.LogInformation($"Start read from {fileName}");
                        if (File.Exists(fileName))
                        {
                            // The folder is emptied and recreated for each archive because ZipFile
                            // extraction throws when a file such as HistoricalLog.xml already
                            // exists there.
                            filesHelper.DeleteDirectory(tmpDir, false);
                            Directory.CreateDirectory(tmpDir);
                            using (ZipArchive archive = ZipFile.OpenRead(fileName))
                            {
                                archive.ExtractToDirectory(tmpDir);
                            }

                            using StreamReader fsr = new(Path.Combine(tmpDir, "HistoricalLog.xml"), Encoding.UTF8);
                            using var reader = XmlReader.Create(fsr);
                            // Moves the reader onto the root element before the delegate starts
                            // reading rows.
                            reader.MoveToContent();
                            foreach (var item in GetFromFile(reader, tenants))
                            {
                                writer.Write(item);
                            }
                        }
                        else
                        {
                            // A missing archive is logged and skipped; the remaining sources are
                            // still read and the run can still succeed.
                            logger.LogError($"File {fileName} not exists");
                        }
                    }

                    logger.LogInformation($"Finish read from files.");
                    // The file is closed inside the scope, before the permission change below
                    // works on it.
                    writer.Close();
                }

                // On Windows the output is granted to the world SID, so accounts other than the
                // service account can open it.
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    filesHelper.ChangeFilePermissions(FileName, WellKnownSidType.WorldSid);
                }
            }
            catch (Exception e)
            {
                // The message holds the full method name and all arguments except the two
                // delegates.
                logger.LogError(e, $"{Helpers.GetMethodFullName(this, nameof(GetHistoricalLogInternal))}({CompanyID}, {OperatorID}, {StartTime}, {EndTime}, {FileName}, {WebBasePath}, {OperationType})");
                // The failure is reported as complete, with the exception message as its text; the
                // early return skips the success update at the end.
                await longOperation.UpdateStatusInfo(
                        OperationType,
                        CompanyID,
                        OperatorID,
                        100,
                        e.Message).ConfigureAwait(false);
                return;
            }
            finally
            {
                // Runs on both success and the early return from the catch, so the extraction
                // folder is always removed.
                filesHelper.DeleteDirectory(tmpDir, false);
                GC.Collect(); // required to allow file deletion by closing db connections
            }

            // Success is reported only after cleanup, and only the file name without its folder
            // goes to the status.
            await longOperation.UpdateStatusInfo(
                    OperationType,
                    CompanyID,
                    OperatorID,
                    100,
                    string.Empty,
                    Path.GetFileName(FileName)).ConfigureAwait(false);
        }

        /// <summary>
        /// Формирование отчета Операторы по дням.
        /// </summary>
        /// <param name="CompanyID">Команийд Идентификатор компании оператора.</param>
        /// <param name="OperatorID">Идентификатор оператора.</param>
        /// <param name="StartTime">Начало периода запроса.</param>
        /// <param name="EndTime">Конец периода запроса.</param>
        /// <param name="Operators">Идентификаторы операторов отчета.</param>
        /// <param name="webBasePath">Путь до папки DataSource/WWW.</param>
        public async Task rpt_OperatorHistoryByDate(
            int CompanyID,
            int OperatorID,
            DateTime StartTime,
            DateTime EndTime,
            IEnumerable<int> Operators,
            string webBasePath)
        {
            // Starts empty and is filled from the company database; it is captured by the archive
            // filter below.
            var tenants = Enumerable.Empty<int>();
            IEnumerable<Tuple<int, string>> operatorFilter = null;

            // назначаем значения для дат
            DateTime start = StartTime;
            DateTime end = EndTime;
            string tmpDir = string.Empty;
            string HistoricalLogFolder = string.Empty;

            // Only the unique path is reserved here; the folder itself is created only when an
            // archive is found, so the finally block may receive a path that does not exist.
            tmpDir = Path.GetTempFileName();
            filesHelper.DeleteFile(tmpDir, false);

            // The output name combines company and operator, for example
            // OperatorHistoryByDate_3_7.xml for CompanyID 3 and OperatorID 7, inside a new folder
            // from CreateTempDirectory. This runs before the try, so an exception here reaches the
            // caller with no status update.
            string FileName = Path.Combine(filesHelper.CreateTempDirectory(), string.Format("OperatorHistoryByDate_{0}_{1}.xml", CompanyID, OperatorID));
            try
            {
                var dir = Path.GetDirectoryName(FileName);
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                filesHelper.DeleteFile(FileName, false);

                using (IServiceScope scope = factory.CreateScope())
                {
                    var db = scope.ServiceProvider.GetService<IMillenniumMaster>();
                    db.Open();
                    var companies = await db.Companies_GetListAsync(CompanyID).ConfigureAwait(false);
                    Company company = companies.FirstOrDefault();
                    if (company == null)
                    {
                        throw new ExecutionException(
                            $"Company with ID = {CompanyID} not found.", true);
                    }

                    var millenniumNet = scope.ServiceProvider.GetService<IMillenniumNet>();
                    millenniumNet.ChangeDatabase(company.DatabaseName);
                    var tenantsList = await millenniumNet.Tenants_GetListAsync(null, OperatorID).ConfigureAwait(false);
                    // Every progress update in this method uses the fixed HistoricalLogByObject
                    // type rather than a caller-supplied one.
                    tenants = tenantsList.Select(x => x.ID);

                    // получаем папку с историческим логом
                    await longOperation.UpdateStatusInfo(
                        LongOperationType.HistoricalLogByObject,
                        CompanyID,
                        OperatorID,
                        10,
                        string.Empty).ConfigureAwait(false);
                    var options = await millenniumNet.CustomerOptions_GetListAsync(CustomerOption.HistoricalLog).ConfigureAwait(false);
                    HistoricalLogFolder = options.FirstOrDefault()?.Value;
                    if (!string.IsNullOrEmpty(HistoricalLogFolder) && !Directory.Exists(HistoricalLogFolder))
                    {
                        HistoricalLogFolder = string.Empty;
                    }

                    if (string.IsNullOrEmpty(HistoricalLogFolder))
                    {
                        HistoricalLogFolder = Path.Combine(webBasePath, "App_Data", "Customers", CompanyID.ToString(), "HistoricalLog");
                    }

                    // заполняем фильтр операторов для отчета
                    var allOperators = await millenniumNet.Operators_GetListAsync().ConfigureAwait(false);
                    // Pairs of ID and login for the requested operators; the query is lazy and
                    // runs again each time it is enumerated. With an empty Operators list, the
                    // filter is empty as well.
                    operatorFilter = allOperators.Where(x => Operators.Contains(x.ID)).Select(x => new Tuple<int, string>(x.ID, x.Login));

                    // первый прогресс - подключение и получение данных из master, определение параметров отчета.
                    await longOperation.UpdateStatusInfo(
                        LongOperationType.HistoricalLogByObject,
                        CompanyID,
                        OperatorID,
                        20,
                        string.Empty).ConfigureAwait(false);

                    var millenniumLog = scope.ServiceProvider.GetService<IMillenniumLog>();
                    millenniumLog.ChangeDatabase(company.HistoricalLog);

                    using HistoricalLogWriter writer = new(FileName);

                    // Here the database applies the period, operator and tenant filters itself;
                    // archives are filtered in memory further below.
                    foreach (var item in await millenniumLog.rpt_OperatorHistoryByDateAsync(StartTime, EndTime, operatorFilter, tenants).ConfigureAwait(false))
                    {
                        writer.Write(item);
                    }

                    // третий прогресс - показывает успешное подключение и получение данных из текущей базы
                    await longOperation.UpdateStatusInfo(
                        LongOperationType.HistoricalLogByObject,
                        CompanyID,
                        OperatorID,
                        50,
                        string.Empty).ConfigureAwait(false);

                    // собираем данные из таблице LogDatabase
                    var logDb = await millenniumLog.LogDatabases_GetListAsync(StartTime, EndTime).ConfigureAwait(false);
                    foreach (var db2 in logDb)
                    {
                        using IServiceScope scp = factory.CreateScope();
                        var cLog = scp.ServiceProvider.GetService<IMillenniumLog>();
                        cLog.ChangeConnection(db2.ConnectionString);
                        await cLog.OpenAsync().ConfigureAwait(false);
                        // The same report query runs against each archived database listed for the
                        // period.
                        foreach (var item in await cLog.rpt_OperatorHistoryByDateAsync(StartTime, EndTime, operatorFilter, tenants).ConfigureAwait(false))
                        {
                            writer.Write(item);
                        }
                    }

                    // собираем данные из таблицы LogFiles
                    var logFiles = await millenniumLog.LogFiles_GetListAsync(StartTime, EndTime).ConfigureAwait(false);
                    foreach (var file in logFiles)
                    {
                        string fileName = Path.Combine(HistoricalLogFolder, file.FileName);
                        // Unlike the other method, a missing archive is skipped without a log
                        // entry.
                        if (File.Exists(fileName))
                        {
                            filesHelper.DeleteDirectory(tmpDir, false);
                            Directory.CreateDirectory(tmpDir);
                            using (ZipArchive archive = ZipFile.OpenRead(fileName))
                            {
                                archive.ExtractToDirectory(tmpDir);
                            }

                            // An empty request means every operator is included.
                            bool noOperators = Operators.Count() == 0;
                            // Returns the text after the "Operator " prefix, which is 9 characters
                            // and is matched in any case. For example, "operator  ivanov " gives
                            // "ivanov", while null or "Device 1" gives an empty string.
                            var getOpName = (string val) => !string.IsNullOrEmpty(val) &&
                                    val.StartsWith("Operator ", StringComparison.InvariantCultureIgnoreCase) ?
                                        val.Remove(0, 9).Trim() :
                                        string.Empty;
                            // Matches extra info that names an operator. An empty name list
                            // accepts any operator name, and otherwise the name must be in the
                            // list.
                            var isOperator = (string val, IEnumerable<string> names) =>
                            {
                                var op = getOpName(val);
                                if (string.IsNullOrEmpty(op))
                                {
                                    return false;
                                }

                                if (names.Count() == 0)
                                {
                                    return true; // для создания отчета по всем операторам.
                                }

                                // This check uses ordinary case-sensitive string equality, unlike
                                // the case-insensitive prefix test.
                                return names.Contains(op);
                            };
                            using StreamReader fsr = new(Path.Combine(tmpDir, "HistoricalLog.xml"), Encoding.UTF8);
                            using var reader = XmlReader.Create(fsr);
                            reader.MoveToContent();
                            // Both date bounds are strict, so a row stamped exactly at StartTime
                            // or EndTime is dropped. A row must share at least one tenant with the
                            // operator. It must also have a requested operator as its changed
                            // object, as the one who made the change, or named in its extra info.
                            // For example, with Operators {4}, a row whose OriginID is operator 4
                            // within the period passes.
                            foreach (var item in HistoricalLogRowParcer.HistoricalLogRow(reader)
                                .Where(u => u.DateAdd > start &&
                                            u.DateAdd < end &&
                                            tenants.Intersect(u.Tenants).Any() &&
                                            ((u.ObjectTypeID == GalleLin.Common.ObjectType.Operator && (noOperators || Operators.Contains(u.ObjectID))) || // фильтрация по изменению операторов
                                             (u.OriginTypeID == GalleLin.Common.ObjectType.Operator && (noOperators || Operators.Contains(u.OriginID))) || // фильтрация по операторам, сделавшим изменения
                                             isOperator(u.AdditionalInfo, operatorFilter.Select(x => x.Item2)))))  // по операторам, к которым привязаны изменения в устройствах
                            {
                                // Rows from archives are appended after the database rows, in the
                                // order the parser returns them.
                                writer.Write(item);
                            }
                        }
                    }

                    // Closed before the scope ends, so the file is complete when its permissions
                    // change.
                    writer.Close();
                }

                // On Windows the report file is granted to the world SID.
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    filesHelper.ChangeFilePermissions(FileName, WellKnownSidType.WorldSid);
                }
            }
            catch (Exception e)
            {
                // Logs the local copies of the period bounds along with the other arguments; the
                // Operators list is not included.
                logger.LogError(e, $"{Helpers.GetMethodFullName(this, nameof(rpt_OperatorHistoryByDate))}({CompanyID}, {OperatorID}, {start}, {end}, {FileName}, {webBasePath}, {LongOperationType.HistoricalLogByObject})");
                // Failure is reported as complete with the error text, and the return skips the
                // success update.
                await longOperation.UpdateStatusInfo(
                        LongOperationType.HistoricalLogByObject,
                        CompanyID,
                        OperatorID,
                        100,
                        e.Message).ConfigureAwait(false);
                return;
            }
            finally
            {
                // Runs on success and on failure; the folder may not exist if no archive was
                // found.
                filesHelper.DeleteDirectory(tmpDir, false);
                GC.Collect(); // required to allow file deletion by closing db connections
            }

            // Reports completion with only the report's file name, once the temporary folder has
            // been removed.
            await longOperation.UpdateStatusInfo(
                    LongOperationType.HistoricalLogByObject,
                    CompanyID,
                    OperatorID,
                    100,
                    string.Empty,
                    Path.GetFileName(FileName)).ConfigureAwait(false);
        }
    }
}
