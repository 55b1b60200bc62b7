/*
 * Supplies report data by calling server web-service endpoints through an injected HTTP client,
 * and every request uses the base address from the server URL provider. Most methods make one GET
 * or POST, return the deserialized reply as it is, and on failure log the method name and
 * arguments before rethrowing. Historical log reads take a longer path: a POST starts a
 * server-side job, a status endpoint is polled until it settles, the result file is downloaded to
 * a temp file, and caller-supplied callbacks read it as XML. Other helpers build cardholder and
 * elevator lookup tables from several GET calls. The class keeps no state between calls apart from
 * the four injected dependencies and a settable Configuration property.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.BLOB;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.ClientCommon.WebServiceModels.HistoricalLog;
using GalleLin.ClientCommon.WebServiceModels.Reports;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Common.HistoricalLog;
using GalleLin.Common.Interfaces;
using GalleLin.ReportCommon.Models;
using CardholderField = GalleLin.Common.CardholderField;

namespace GalleLin.ReportCommon
{
    /// <summary>
    /// Implements IReportData over HTTP. Each report method maps to one server endpoint under the
    /// shared base URL, so changing a path string here changes which server action that report
    /// uses.
    /// </summary>
    public class HttpClientReportData : IReportData
    {
        /// <summary>
        /// Subdirectory name passed to the files helper when GetCardholderImagesArchive asks for a
        /// temporary folder for its downloaded zip file.
        /// </summary>
        public const string ReportTempDirName = "reportstemp";

        /// <summary>
        /// Stores the four dependencies without checking them, so a null dependency only shows up
        /// when a method first uses it.
        /// </summary>
        public HttpClientReportData(ILoggerAdapter<HttpClientReportData> logger, IServerUrl serverUrl, IHttpClient httpClient, IFilesHelper filesHelper)
        {
            this.logger = logger;
            this.serverUrl = serverUrl;
            this.httpClient = httpClient;
            this.filesHelper = filesHelper;
        }

        public async Task<IList<ReportAccessLevel>> AllAccessLevels(Dictionary<string, string> filters)
        {
            try
            {
                // The filters dictionary goes in the fourth argument, and null fills the slot that
                // other methods use for a request object. Most list reports below repeat this call
                // shape and differ only in endpoint and result model. ConfigureAwait(false) lets
                // the continuation run without the caller's captured context.
                return await httpClient.Post<IList<ReportAccessLevel>>(serverUrl.ServerUrl, "WebServices/Reports/AllAccessLevels", null, filters).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Logs the qualified method name with the filters serialized to JSON. The bare
                // throw then passes the original exception and its stack trace on to the caller.
                logger.LogError(ex, $"{this.GetFullName()}({filters.ToJson()})");
                throw;
            }
        }

        public async Task<IList<ElevatorStatus>> ElevatorStatus(Dictionary<string, string> filters)
        {
            try
            {
                // The endpoint is ElevatorsStatus, with a plural segment, while the method is
                // ElevatorStatus. Unlike its neighbours, this method does not write the filters to
                // the error log.
                return await httpClient.Post<IList<ElevatorStatus>>(serverUrl.ServerUrl, "WebServices/Reports/ElevatorsStatus", null, filters).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}()");
                throw;
            }
        }

        public async Task<IList<Tenant>> Tenants()
        {
            try
            {
                // Uses GET instead of POST and takes no filters, so every call asks the same
                // endpoint for tenants with no narrowing from the caller.
                return await httpClient.Get<IList<Tenant>>(serverUrl.ServerUrl, "WebServices/Tenants").ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}()");
                throw;
            }
        }
        public async Task<IList<ReportTimePeriod>> TimePeriods(Dictionary<string, string> filters)
        {
            try
            {
                return await httpClient.Post<IList<ReportTimePeriod>>(serverUrl.ServerUrl, "WebServices/Reports/TimePeriods", null, filters).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({filters.ToJson()})");
                throw;
            }
        }
        public async Task<IList<ReportTimePeriodUsage>> TimePeriodsUsage(Dictionary<string, string> filters)
        {
            try
            {
                // A separate endpoint from TimePeriods that returns usage rows instead of period
                // definitions, with the same filters-only call shape.
                return await httpClient.Post<IList<ReportTimePeriodUsage>>(serverUrl.ServerUrl, "WebServices/Reports/TimePeriodsUsage", null, filters).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({filters.ToJson()})");
                throw;
            }
        }
        public async Task<IList<ReportOperator>> OperatorList(Dictionary<string, string> filters)
        {
            try
            {
                return await httpClient.Post<IList<ReportOperator>>(serverUrl.ServerUrl, "WebServices/Reports/OperatorList", null, filters).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({filters.ToJson()})");
                throw;
            }
        }
        public async Task<IList<ReportOperatorLevels>> OperatorLevelPrivileges(Dictionary<string, string> filters)
        {
            try
            {
                // Posts to the OperatorLevels endpoint. The method name speaks of privileges, so
                // search by endpoint name when matching this to the server.
                return await httpClient.Post<IList<ReportOperatorLevels>>(serverUrl.ServerUrl, "WebServices/Reports/OperatorLevels", null, filters).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({filters.ToJson()})");
                throw;
            }
        }
        public async Task<IList<ReportGroup>> Groups(Dictionary<string, string> filters)
        {
            try
            {
                // The endpoint is ReportGroups. GroupGet further down fetches a single group from
                // the non-report Groups endpoint instead.
                return await httpClient.Post<IList<ReportGroup>>(serverUrl.ServerUrl, "WebServices/Reports/ReportGroups", null, filters).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({filters.ToJson()})");
                throw;
            }
        }
        public async Task<IList<ReportHoliday>> Holidays(Dictionary<string, string> filters)
        {
            try
            {
                return await httpClient.Post<IList<ReportHoliday>>(serverUrl.ServerUrl, "WebServices/Reports/Holidays", null, filters).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({filters.ToJson()})");
                throw;
            }
        }

        /// <summary>
        /// The three alarm reports (routing templates, acknowledgement templates, event
        /// definitions) each have their own endpoint and the same filters-only call shape.
        /// </summary>
        public async Task<IList<RoutingTemplateReport>> AlarmRoutingTemplate(Dictionary<string, string> filters)
        {
            try
            {
                return await httpClient.Post<IList<RoutingTemplateReport>>(serverUrl.ServerUrl, "WebServices/Reports/RoutingTemplates", null, filters).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({filters.ToJson()})");
                throw;
            }
        }

        public async Task<IList<AcknowledgementTemplateReport>> AlarmAcknowledgementTemplate(Dictionary<string, string> filters)
        {
            try
            {
                return await httpClient.Post<IList<AcknowledgementTemplateReport>>(serverUrl.ServerUrl, "WebServices/Reports/AcknowledgementTemplates", null, filters).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({filters.ToJson()})");
                throw;
            }
        }

        public async Task<IList<AlarmEventDefinitionReport>> AlarmEventDefinitionReport(Dictionary<string, string> filters)
        {
            try
            {
                return await httpClient.Post<IList<AlarmEventDefinitionReport>>(serverUrl.ServerUrl, "WebServices/Reports/AlarmEventDefinitions", null, filters).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({filters.ToJson()})");
                throw;
            }
        }

        /// <summary>
        /// The DCD configuration reports for inputs, outputs, controllers and elevators, and
        /// DoorConfiguration below, share this shape and differ only in endpoint and result model.
        /// </summary>
        public async Task<IList<DCDInputConfig>> InputConfiguration(Dictionary<string, string> filters)
        {
            try
            {
                return await httpClient.Post<IList<DCDInputConfig>>(serverUrl.ServerUrl, "WebServices/Reports/InputConfig", null, filters).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({filters.ToJson()})");
                throw;
            }
        }
        public async Task<IList<DCDOutputConfig>> OutputConfiguration(Dictionary<string, string> filters)
        {
            try
            {
                return await httpClient.Post<IList<DCDOutputConfig>>(serverUrl.ServerUrl, "WebServices/Reports/OutputConfig", null, filters).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({filters.ToJson()})");
                throw;
            }
        }
        public async Task<IList<ControllersConfig>> ControllerConfiguration(Dictionary<string, string> filters)
        {
            try
            {
                return await httpClient.Post<IList<ControllersConfig>>(serverUrl.ServerUrl, "WebServices/Reports/ControllerConfig", null, filters).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({filters.ToJson()})");
                throw;
            }
        }
        public async Task<IList<DCDElevatorsConfig>> ElevatorConfiguration(Dictionary<string, string> filters)
        {
            try
            {
                return await httpClient.Post<IList<DCDElevatorsConfig>>(serverUrl.ServerUrl, "WebServices/Reports/ElevatorsConfig", null, filters).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({filters.ToJson()})");
                throw;
            }
        }
        /// <summary>
        /// objectType chooses the kind of device queried. UTCTimeOffsetMinutes is forwarded
        /// unchanged, and IDs stays null when the caller omits it.
        /// </summary>
        public async Task<IList<DCDDeviceStatuses>> DCDDeviceStatus(ObjectType objectType, Dictionary<string, string> filters, int UTCTimeOffsetMinutes, int[] IDs = null)
        {
            try
            {
                // Builds a typed request instead of forwarding the dictionary. The TextFrom and
                // TextTo entries become From and To, and each falls back to an empty string when
                // its key is missing. For example, filters holding only TextFrom "a" give From "a"
                // and an empty To.
                return await httpClient.Post<IList<DCDDeviceStatuses>>(serverUrl.ServerUrl, "WebServices/Reports/DCDDeviceStatuses", new DCDDeviceStatusesRequest
                {
                    IDs = IDs,
                    From = filters.ContainsKey("TextFrom") ? filters["TextFrom"] : string.Empty,
                    To = filters.ContainsKey("TextTo") ? filters["TextTo"] : string.Empty,
                    ObjectType = objectType,
                    UTCTimeOffsetMinutes = UTCTimeOffsetMinutes
                }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({filters.ToJson()})");
                throw;
            }
        }
        public async Task<IList<DoorStatus>> DoorStatus(int? TenantID, int? ControllerID, int[] IDs)
        {
            try
            {
                // Tenant and controller IDs are nullable and sent as given. Only the IDs array
                // goes to the log, and the null-conditional handles a null array.
                return await httpClient.Post<IList<DoorStatus>>(serverUrl.ServerUrl, "WebServices/Reports/DoorsStatus", new DoorsStatusRequest { IDs = IDs, TenantID = TenantID, ControllerID = ControllerID }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({IDs?.ToJson()})");
                throw;
            }
        }
        public async Task<IList<DCDDoorConfig>> DoorConfiguration(Dictionary<string, string> filters)
        {
            try
            {
                return await httpClient.Post<IList<DCDDoorConfig>>(serverUrl.ServerUrl, "WebServices/Reports/DoorsConfig", null, filters).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({filters.ToJson()})");
                throw;
            }
        }

        public async Task<IList<ReportCardholder>> Cardholder(int[] IDs, CardholderReportFieldsGroup fieldsGroup = CardholderReportFieldsGroup.None)
        {
            try
            {
                // This overload only asks for staff cardholders. Visitors uses the same filter
                // type with CardholderType.Visitor. fieldsGroup is None when the caller omits it.
                return await httpClient.Post<IList<ReportCardholder>>(serverUrl.ServerUrl, "WebServices/Reports/ReportCardholders", new ReportCardholdersFilter { CardhodlerType = CardholderType.Staff, IDs = IDs, FieldsGroup = fieldsGroup }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({IDs?.ToJson()})");
                throw;
            }
        }

        public async Task<IList<ExpandoObject>> Cardholder(CardholderCustomFieldsFilter fieldSettings)
        {
            try
            {
                // Returns ExpandoObject rows, so each row carries whatever members the server
                // sends for the requested custom fields. The timeout argument is 1800, twice the
                // 900 used by the event reports further down.
                return await httpClient.Post<IList<ExpandoObject>>(serverUrl.ServerUrl, "WebServices/Reports/ReportCardholdersCustom", fieldSettings, timeout: 1800).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({fieldSettings?.ToJson()})");
                throw;
            }
        }

        public async Task<IList<CardholderAccessLevels>> CardholderAccess(int[] IDs)
        {
            try
            {
                // Uses the same staff-only filter as the first Cardholder overload but does not
                // set FieldsGroup.
                return await httpClient.Post<IList<CardholderAccessLevels>>(serverUrl.ServerUrl, "WebServices/Reports/CardholdersAccess", new ReportCardholdersFilter { CardhodlerType = CardholderType.Staff, IDs = IDs }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({IDs?.ToJson()})");
                throw;
            }
        }
        public async Task<IList<ObjectByCardholder>> ObjectsByCardholder(Dictionary<string, string> filters)
        {
            try
            {
                // Filters-only call. The result maps cardholders to the objects assigned to them,
                // as returned by the ObjectsByCardholder endpoint.
                return await httpClient.Post<IList<ObjectByCardholder>>(serverUrl.ServerUrl, "WebServices/Reports/ObjectsByCardholder", null, filters).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({filters.ToJson()})");
                throw;
            }
        }
        public async Task<IList<ReportVisitor>> Visitors(int[] IDs)
        {
            try
            {
                // Uses the same filter type as the cardholder reports with the type fixed to
                // Visitor, so staff never appear in this result.
                return await httpClient.Post<IList<ReportVisitor>>(serverUrl.ServerUrl, "WebServices/Reports/Visitors", new ReportCardholdersFilter { CardhodlerType = CardholderType.Visitor, IDs = IDs }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({IDs?.ToJson()})");
                throw;
            }
        }

        /// <summary>
        /// Runs a server-side historical log report as a long operation and parses the downloaded
        /// file. RequestEndPoint and filter start the job, and readEvents turns the XML reader into
        /// rows. If beforeReadEvents is given, it is awaited after the download, and its result
        /// goes to preProcessing together with the rows. Without preProcessing, the rows are simply
        /// materialized into a list.
        /// </summary>
        public async Task<IList<HistoricalLogRow>> ProcessHistoricalLogReports(string RequestEndPoint, object filter, Func<XmlReader, IEnumerable<HistoricalLogRow>> readEvents,
            Func<Task<object>> beforeReadEvents = null, Func<IEnumerable<HistoricalLogRow>, object, List<HistoricalLogRow>> preProcessing = null)
        {
            try
            {
                // Holds the temp file path once the job succeeds and the download target is
                // created.
                var fileName = string.Empty;
                // A false reply means the server did not start a new job. Control then skips
                // straight to the exception at the end of the try block.
                if (await httpClient.Post<bool>(serverUrl.ServerUrl, RequestEndPoint, filter).ConfigureAwait(false))
                {
                    LongOperationInfo status = null;
                    while (true)
                    {
                        // Polls the status for historical log reports every 2000 ms. A null
                        // status, or one with neither Success nor Failed set, keeps the loop
                        // going, and the loop has no attempt limit or timeout of its own.
                        status = await httpClient.Get<LongOperationInfo>(serverUrl.ServerUrl, $"{WebAPINames.LongOperation}/{WebAPINames.HistoricalLogReports}").ConfigureAwait(false);
                        if (status != null && (status.Success || status.Failed))
                        {
                            break;
                        }
                        await Task.Delay(2000).ConfigureAwait(false);
                    }
                    // status cannot be null here, because the loop only breaks on a non-null
                    // status.
                    if (status.Failed)
                    {
                        // The server's error text becomes the exception message. The catch below
                        // logs it and rethrows it.
                        throw new ExecutionException(status.Error, true);
                    }
                    else
                    {
                        // GetTempFileName creates an empty file with a unique name, which the
                        // download then fills. status.Context carries the server-side file name to
                        // fetch, and the request marks it as a temporary download.
                        fileName = Path.GetTempFileName();
                        await httpClient.GetReadAsFileAsync(serverUrl.ServerUrl, "WebServices/FileDownload", fileName, new Dictionary<string, string> { { "FileName", status.Context }, { "FileType", DownloadFileType.Temporary.ToString() } }, true).ConfigureAwait(false);
                    }
                    // Awaited after the download and before parsing, so any lookup data it loads
                    // is ready for preProcessing. When no callback is given, preProcessing
                    // receives null as its second argument.
                    var before = beforeReadEvents != null ? await beforeReadEvents() : null;

                    // Reads the file as UTF-8. Both the reader and the stream are disposed on
                    // return, so if readEvents returns a lazy sequence, ToList or preProcessing
                    // must consume it here, inside the using blocks, before the stream closes.
                    using (var sr = new StreamReader(fileName, Encoding.UTF8))
                    {
                        using (var reader = XmlReader.Create(sr))
                        {
                            // MoveToContent skips the XML declaration, whitespace and comments, so
                            // readEvents starts on the root element.
                            reader.MoveToContent();
                            var result = readEvents(reader);
                            return preProcessing == null ? result.ToList() : preProcessing(result, before);
                        }
                    }
                }
                // Reached only when the start request returned false. The thrown exception is
                // logged and rethrown like every other failure here.
                throw new ExecutionException("Previous report was not compelted", true);
            }
            catch (Exception ex)
            {
                // filter is typed as object, so ToJson serializes whatever request type the caller
                // passed in.
                logger.LogError(ex, $"{this.GetFullName()}({filter?.ToJson()})");
                throw;
            }
        }

        /// <summary>
        /// Follows the same flow as ProcessHistoricalLogReports, but with a fixed HistoricalLog
        /// start endpoint and its own status name. Keep the two methods in step when changing
        /// either one.
        /// </summary>
        public async Task<IList<HistoricalLogRow>> ProcessHistorycalLog(HistoricalLogGet filter, Func<XmlReader, IEnumerable<HistoricalLogRow>> readEvents,
            Func<Task<object>> beforeReadEvents = null, Func<IEnumerable<HistoricalLogRow>, object, List<HistoricalLogRow>> preProcessing = null)
        {
            try
            {
                var fileName = string.Empty;
                if (await httpClient.Post<bool>(serverUrl.ServerUrl, "WebServices/HistoricalLog", filter).ConfigureAwait(false))
                {
                    LongOperationInfo status = null;
                    while (true)
                    {
                        // Polls the HistoryLog long operation, not HistoricalLogReports. Pointing
                        // this at the other status name would make the loop wait on a different
                        // job.
                        status = await httpClient.Get<LongOperationInfo>(serverUrl.ServerUrl, $"{WebAPINames.LongOperation}/{WebAPINames.HistoryLog}").ConfigureAwait(false);
                        if (status != null && (status.Success || status.Failed))
                        {
                            break;
                        }
                        await Task.Delay(2000).ConfigureAwait(false);
                    }
                    if (status.Failed)
                    {
                        throw new ExecutionException(status.Error, true);
                    }
                    else
                    {
                        fileName = Path.GetTempFileName();
                        await httpClient.GetReadAsFileAsync(serverUrl.ServerUrl, "WebServices/FileDownload", fileName, new Dictionary<string, string> { { "FileName", status.Context }, { "FileType", DownloadFileType.Temporary.ToString() } }, true).ConfigureAwait(false);
                    }
                    var before = beforeReadEvents != null ? await beforeReadEvents() : null;

                    using (var sr = new StreamReader(fileName, Encoding.UTF8))
                    {
                        using (var reader = XmlReader.Create(sr))
                        {
                            reader.MoveToContent();
                            var result = readEvents(reader);
                            return preProcessing == null ? result.ToList() : preProcessing(result, before);
                        }
                    }
                }
                throw new ExecutionException("Previous report was not compelted", true);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({filter?.ToJson()})");
                throw;
            }
        }

        /// <summary>
        /// Builds cardholder lookup tables for a historical log read, chosen by a single filter
        /// category. Any category other than the four handled below gets back an empty
        /// BeforeReadCardholdersData.
        /// </summary>
        public async Task<BeforeReadCardholdersData> ProcessHistorycalLogBeforeReadEvents(FilterCategory singleCategory)
        {
            var result = new BeforeReadCardholdersData();
            try
            {
                switch (singleCategory)
                {
                    case FilterCategory.Cardholder:
                        {
                            // Fetches the short cardholder list and indexes it by ID twice: once
                            // to employee ID and once to cardholder type. ToDictionary throws if
                            // two entries share an ID, and the catch logs that exception and
                            // rethrows it.
                            var cardholders = await httpClient.Get<IList<GalleLin.ClientCommon.WebServiceModels.Cardholders.Cardholder>>(serverUrl.ServerUrl, "WebServices/Cardholders/Short").ConfigureAwait(false);
                            result.CarholderIdToEmployeeId = cardholders.ToDictionary(t => t.ID, t => t.EmployeeID);
                            result.CarholderIdToVisitor = cardholders.ToDictionary(t => t.ID, t => t.CardholderType);
                        }
                        break;
                    // Access level, elevator group and floor reads only need the ID-to-employee-ID
                    // map, so the type map is not assigned for these categories.
                    case FilterCategory.AccessLevel:
                    case FilterCategory.ElevatorGroup:
                    case FilterCategory.Floor:
                        {
                            var cardholders = await httpClient.Get<IList<GalleLin.ClientCommon.WebServiceModels.Cardholders.Cardholder>>(serverUrl.ServerUrl, "WebServices/Cardholders/Short").ConfigureAwait(false);
                            result.CarholderIdToEmployeeId = cardholders.ToDictionary(t => t.ID, t => t.EmployeeID);
                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({singleCategory})");
                throw;
            }

            return result;
        }

        /// <summary>
        /// Builds elevator lookup data. The cardholder ID to employee ID map is always filled, and
        /// the reader IDs of the affected elevator cars are added when ids is non-empty. There is
        /// no try/catch here, so failures reach the caller without being logged. ids must not be
        /// null, because Count is read before any null check.
        /// </summary>
        public async Task<BeforeReadElevatorCarsData> BeforeReadElevatorCarsData(FilterCategory filterCategory, HashSet<int> ids)
        {
            var result = new BeforeReadElevatorCarsData();
            var cardholders = await httpClient.Get<IList<GalleLin.ClientCommon.WebServiceModels.Cardholders.Cardholder>>(serverUrl.ServerUrl, "WebServices/Cardholders/Short").ConfigureAwait(false);
            result.CarholderIdToEmployeeId = cardholders.ToDictionary(t => t.ID, t => t.EmployeeID);
            if (ids.Count > 0)
            {
                List<int> elevatorIds;
                // Any category other than ElevatorGroup or Floor adds nothing beyond the employee
                // ID map.
                switch (filterCategory)
                {
                    case FilterCategory.ElevatorGroup:
                        // For an elevator group, ids hold elevator IDs. All floors are fetched,
                        // and the IDs of floors whose ElevatorID is in ids are collected into
                        // elevatorIds for the car lookup. For example, ids {5} with floors (ID 10,
                        // ElevatorID 5) and (ID 11, ElevatorID 6) selects floor 10 only.
                        var allFloors = await httpClient.Get<IList<DCDFloor>>(serverUrl.ServerUrl, "WebServices/Hardware/DCD/Floors").ConfigureAwait(false);
                        elevatorIds = allFloors.Where(f => ids.Contains(f.ElevatorID)).Select(f => f.ID).ToList();
                        await _FillElevatorCarsByFloorId(result, elevatorIds);
                        // After the car lookup, the group's elevator IDs themselves are recorded
                        // in ElevatorIds.
                        if (ids != null && ids.Count > 0)
                        {
                            foreach (var id in ids)
                            {
                                result.ElevatorIds.Add(id);
                            }
                        }
                        break;
                    case FilterCategory.Floor:
                        // For a floor filter, ids are already floor IDs, so they go straight to
                        // the car lookup and are then recorded in FloorIds.
                        await _FillElevatorCarsByFloorId(result, ids);
                        if (ids != null && ids.Count > 0)
                        {
                            foreach (var id in ids)
                            {
                                result.FloorIds.Add(id);
                            }
                        }

                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Adds the reader IDs listed in each floor's ActiveReaders text to result.ElevatorCarIds.
        /// It makes one GET per floor ID, so the request count grows with the number of floors. A
        /// null floorIds adds nothing.
        /// </summary>
        private async Task _FillElevatorCarsByFloorId(BeforeReadElevatorCarsData result, IEnumerable<int> floorIds)
        {
            if (floorIds == null)
            {
                return;
            }

            foreach (var id in floorIds)
            {
                var floor = await httpClient.Get<DCDFloor>(serverUrl.ServerUrl, $"WebServices/Hardware/DCD/Floors/{id}").ConfigureAwait(false);
                if (floor != null && !string.IsNullOrEmpty(floor.ActiveReaders))
                {
                    // ActiveReaders is a comma-separated list. Empty entries are dropped, and
                    // entries that do not parse as integers are skipped. For example, "3,,7,x"
                    // adds 3 and 7, and a later floor that lists 7 again adds nothing because of
                    // the Contains check.
                    foreach (var temp in floor.ActiveReaders.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (int.TryParse(temp, out int readerId))
                        {
                            if (!result.ElevatorCarIds.Contains(readerId))
                            {
                                result.ElevatorCarIds.Add(readerId);
                            }
                        }
                    }
                }
            }
        }

        public async Task<IList<ReportScheduledTask>> Schedule(ReportScheduledTaskFilters filter)
        {
            try
            {
                // The typed filter is the request object itself, so nothing goes in the dictionary
                // position used by the filters-only reports.
                return await httpClient.Post<IList<ReportScheduledTask>>(serverUrl.ServerUrl, "WebServices/Reports/ScheduledTasks", filter).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({filter.ToJson()})");
                throw;
            }
        }
        public async Task<IList<ReportScheduledDevice>> ScheduleByDevices(ReportScheduledDeviceFilter filter)
        {
            try
            {
                // Same pattern as Schedule, but for devices with a device-specific filter type and
                // endpoint.
                return await httpClient.Post<IList<ReportScheduledDevice>>(serverUrl.ServerUrl, "WebServices/Reports/ScheduledDevices", filter).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({filter.ToJson()})");
                throw;
            }
        }
        public async Task<IList<ReportAccessLevel>> NotUsedAccessLevels(int? TenantID)
        {
            try
            {
                // A missing TenantID is sent as an empty string instead of being left out, so the
                // key is always present.
                return await httpClient.Post<IList<ReportAccessLevel>>(serverUrl.ServerUrl, "WebServices/Reports/NotUsedAccessLevels", null, new Dictionary<string, string>
                {
                    { "TenantID", TenantID?.ToString() ?? string.Empty }
                }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({TenantID?.ToJson()})");
                throw;
            }
        }

        public async Task<IList<ReportCardholderGrouped>> CardholdersBy(ReportCardholderGroupedFilter filters)
        {
            try
            {
                // The grouped-cardholder filter goes out as the request object. The logging uses
                // the null-conditional, so a null filter still produces a log line.
                return await httpClient.Post<IList<ReportCardholderGrouped>>(serverUrl.ServerUrl, "WebServices/Reports/ReportCardholdersBy", filters).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({filters?.ToJson()})");
                throw;
            }
        }
        public async Task<IList<ReportUserByAccessGroup>> UserbyAccessGroup(int[] ids, bool? IsActive)
        {
            try
            {
                // The ids go out as AccessLevels, and a null IsActive is passed through unchanged.
                return await httpClient.Post<IList<ReportUserByAccessGroup>>(serverUrl.ServerUrl, "WebServices/Reports/UserByAccessGroup", new UserByAccessGroupFilter { AccessLevels = ids, IsActive = IsActive }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({ids?.ToJson()})");
                throw;
            }
        }
        public async Task<IList<ReportUserByAccessPoint>> UserbyAccessPoint(HardwareType HardwareType, int DeviceID, bool? IsActive, GlobalHardwareType globalHardwareType)
        {
            try
            {
                // Maps the arguments onto the filter's own property names (deviceId,
                // hardwareTypeId, globalHardwareType, IsActive) as declared on
                // UserByAccessPointFilter.
                return await httpClient.Post<IList<ReportUserByAccessPoint>>(serverUrl.ServerUrl, "WebServices/Reports/UserByAccessPoint", new UserByAccessPointFilter
                {
                    deviceId = DeviceID,
                    globalHardwareType = globalHardwareType,
                    hardwareTypeId = HardwareType,
                    IsActive = IsActive
                }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}({HardwareType}, {DeviceID})");
                throw;
            }
        }
        public async Task<IList<DoorWithOverlappedAccessLevels>> DoorsWithMoreThanOneAccessLevels(int? TenantID, int? ControllerID, int? DoorID)
        {
            try
            {
                // Each absent ID becomes an empty string, and ControllerID is sent under the
                // SiteId key.
                return await httpClient.Post<IList<DoorWithOverlappedAccessLevels>>(serverUrl.ServerUrl, "WebServices/Reports/DoorsWithOverlappedAccessLevels", null, new Dictionary<string, string>
                {
                    { "TenantID", TenantID?.ToString() ?? string.Empty },
                    { "SiteId", ControllerID?.ToString() ?? string.Empty },
                    { "DoorID", DoorID?.ToString() ?? string.Empty }
                }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}()");
                throw;
            }
        }
        public async Task<IList<CardWithOverlappedAccessLevels>> CardsWithOverlappedAccessLevels(int? TenantID, int? ControllerID, int? DoorID, int? CardholderID)
        {
            try
            {
                // Here absent IDs become null values instead of empty strings, and ControllerID
                // again goes under SiteId.
                return await httpClient.Post<IList<CardWithOverlappedAccessLevels>>(serverUrl.ServerUrl, "WebServices/Reports/CardsWithOverlappedAccessLevels", null, new Dictionary<string, string>
                {
                    { "TenantID", TenantID?.ToString() },
                    { "SiteId", ControllerID?.ToString() },
                    { "DoorID", DoorID?.ToString() },
                    { "CardholderID", CardholderID?.ToString() }
                }).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}()");
                throw;
            }
        }
        public async Task<IList<ReportDeviceMap>> DeviceMap()
        {
            try
            {
                // Posts with only the base URL and path, so there is no request object and no
                // dictionary.
                return await httpClient.Post<IList<ReportDeviceMap>>(serverUrl.ServerUrl, "WebServices/Reports/DeviceMap").ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}()");
                throw;
            }
        }
        public async Task<IList<DoorByTenant>> DoorByTenants(int? TenantID, int? ControllerID)
        {
            try
            {
                // Only keys with values are added, so with both IDs null an empty dictionary is
                // sent. This method keeps ControllerID under its own key name rather than SiteId.
                var filter = new Dictionary<string, string>();
                if (TenantID.HasValue) filter.Add("TenantID", TenantID.ToString());
                if (ControllerID.HasValue) filter.Add("ControllerID", ControllerID.ToString());
                return await httpClient.Post<IList<DoorByTenant>>(serverUrl.ServerUrl, "WebServices/Reports/DoorByTenant", null, filter).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}()");
                throw;
            }
        }

        public async Task<IList<CardholderBase>> CardholdersShort(int? id = null)
        {
            try
            {
                // The optional id goes into this dictionary. Without it the dictionary stays empty
                // and no id entry is sent.
                var headers = new Dictionary<string, string>();
                if (id != null) headers.Add("id", id.Value.ToString());

                return await httpClient.Get<IList<CardholderBase>>(serverUrl.ServerUrl, "WebServices/Cardholders/Short", headers).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}()");
                throw;
            }
        }

        public async Task<Cardholder> CardholderGet(int ID)
        {
            try
            {
                // The ID is part of the URL path. This call and the next few omit
                // ConfigureAwait(false), so their continuations resume on the caller's captured
                // context if there is one.
                return await httpClient.Get<Cardholder>(serverUrl.ServerUrl, $"WebServices/Cardholders/{ID}");
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}()");
                throw;
            }
        }

        public async Task<Group> GroupGet(int ID)
        {
            try
            {
                // Fetches one group by ID from the Groups endpoint, outside the Reports path used
                // by the report methods.
                return await httpClient.Get<Group>(serverUrl.ServerUrl, $"WebServices/Groups/{ID}");
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}()");
                throw;
            }
        }

        public async Task<IEnumerable<Cardholder>> CardholdersGetListFetchedFields(params CardholderField[] fetchedFields)
        {
            try
            {
                // Joins the fields with commas using each enum value's ToString. A null params
                // array becomes an empty string, so the dictionary value is never null. For
                // example, two fields A and B produce "A,B".
                var headers = new Dictionary<string, string>
                {
                    {"fetchedFields", string.Join(",", fetchedFields ?? new CardholderField[] { }) }
                };
                return await httpClient.Get<IEnumerable<Cardholder>>(serverUrl.ServerUrl, $"WebServices/Cardholders/FetchedFields", headers);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}()");
                throw;
            }
        }

        public async Task<IEnumerable<CardholderDropDownEntity>> DropDownEntitiesGetList(CardholderField FetchedFields)
        {
            try
            {
                // The field enum is cast to int for the path segment, so the server receives its
                // number, not its name.
                return await httpClient.Get<IEnumerable<CardholderDropDownEntity>>(serverUrl.ServerUrl, $"{WebAPINames.DropDownEntities}/{((int)FetchedFields)}");
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}()");
                throw;
            }
        }

        public async Task<IList<GalleLin.ClientCommon.WebServiceModels.CardholderField>> GetCardholderFieldNames()
        {
            try
            {
                return await httpClient.Get<IList<GalleLin.ClientCommon.WebServiceModels.CardholderField>>(serverUrl.ServerUrl, $"WebServices/CardholderFields/");
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}()");
                throw;
            }
        }

        public async Task SendRunReportAuditEvent(ReportType reportType)
        {
            try
            {
                // Failures are logged but not rethrown, so a failed audit post never reaches the
                // caller.
                await httpClient.Post(serverUrl.ServerUrl, "WebServices/Reports/SendRunReportAuditEvent", reportType);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}()");
            }
        }

        public async Task<IList<HistoricalLogRowReport>> EventsReport(Dictionary<string, object> filters, ViewHistoricalLogRecordsType recordsType, params FilterCategory[] filterCategories)
        {
            try
            {
                // DateRangeFrom and DateRangeTo are required. A missing key throws
                // KeyNotFoundException, and a value that is not a boxed DateTime throws
                // InvalidCastException; both are logged and rethrown below.
                var filter = new HistoryEventReportFilter();
                filter.DateTimeRangeFrom = (DateTime)filters["DateRangeFrom"];
                filter.DateTimeRangeTo = (DateTime)filters["DateRangeTo"];
                filter.TextFilter = filters.ContainsKey("Text") ? filters["Text"] as string : string.Empty;
                // The (int) casts unbox, so TenantID must be stored as a boxed int. A boxed long,
                // for example, would throw InvalidCastException.
                filter.TenantID = filters.ContainsKey("TenantID") ? (int)filters["TenantID"] : (int?)null;
                // Negative IDs mean no filter. The lifted comparison leaves null as null (null < 0
                // is false), turns -1 into null, and leaves 4 as 4.
                if (filter.TenantID < 0) filter.TenantID = null;
                filter.ControllerID = filters.ContainsKey("ControllerID") ? (int)filters["ControllerID"] : (int?)null;
                if (filter.ControllerID < 0) filter.ControllerID = null;
                filter.FilterCategories = filterCategories;
                // TimezoneOffset stays null when absent. EventsReportByObject falls back to the
                // local offset instead.
                filter.TimezoneOffset = filters.ContainsKey("TimezoneOffset") ? (int)filters["TimezoneOffset"] : (int?)null;
                filter.RecordsType = recordsType;
                // Passes a timeout argument of 900, as SimpleHistoryReport and
                // EventsReportByObject also do.
                return await httpClient.Post<IList<HistoricalLogRowReport>>(serverUrl.ServerUrl, "WebServices/Reports/EventsReport", filter, timeout: 900).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}()");
                throw;
            }
        }

        public async Task<IList<HistoricalLogRowReport>> SimpleHistoryReport(Dictionary<string, object> filters, CardholderType? cardholderType = null,
            HardwareType hardwareType = HardwareType.NotSet, params FilterCategory[] filterCategories)
        {
            try
            {
                var filter = new HistoryReportFilter();
                // This method reads the keys DateTimeRangeFrom and DateTimeRangeTo, not the
                // DateRangeFrom and DateRangeTo keys that EventsReport uses.
                filter.DateTimeRangeFrom = (DateTime)filters["DateTimeRangeFrom"];
                filter.DateTimeRangeTo = (DateTime)filters["DateTimeRangeTo"];
                // The range is inclusive unless the caller stores false under
                // DateTimeRangeIsInclusive.
                filter.DateTimeRangeIsInclusive = filters.ContainsKey("DateTimeRangeIsInclusive") ? (bool)filters["DateTimeRangeIsInclusive"] : true;
                // An as cast yields null when the key is present but holds a value of another
                // type. Only a missing key gets the empty array or empty string.
                filter.ObjectIDs = filters.ContainsKey("ObjectIDs") ? filters["ObjectIDs"] as int[] : new int[] { };
                filter.ObjectNames = filters.ContainsKey("ObjectNames") ? filters["ObjectNames"] as string : string.Empty;
                filter.DoorIDs = filters.ContainsKey("DoorIDs") ? filters["DoorIDs"] as int[] : new int[] { };
                filter.DoorNames = filters.ContainsKey("DoorNames") ? filters["DoorNames"] as string : string.Empty;

                // Same negative-to-null rule for TenantID and ControllerID as in EventsReport.
                filter.TenantID = filters.ContainsKey("TenantID") ? (int)filters["TenantID"] : (int?)null;
                if (filter.TenantID < 0) filter.TenantID = null;
                filter.ControllerID = filters.ContainsKey("ControllerID") ? (int)filters["ControllerID"] : (int?)null;
                if (filter.ControllerID < 0) filter.ControllerID = null;

                // ReportHardwareType from the dictionary fills FilterHardwareType. This is
                // separate from the hardwareType parameter, which is assigned to HardwareType
                // below and defaults to NotSet.
                filter.FilterHardwareType = filters.ContainsKey("ReportHardwareType") ? (HardwareType?)filters["ReportHardwareType"] : null; ;
                // The dictionary's CredentialCodes are sent as CardCodes.
                filter.CardCodes = filters.ContainsKey("CredentialCodes") ? filters["CredentialCodes"] as CredentialCode[] : new CredentialCode[] { };

                filter.FilterCategories = filterCategories;
                filter.CardholderType = cardholderType;
                filter.HardwareType = hardwareType;
                filter.TimezoneOffset = filters.ContainsKey("TimezoneOffset") ? (int)filters["TimezoneOffset"] : (int?)null;
                return await httpClient.Post<IList<HistoricalLogRowReport>>(serverUrl.ServerUrl, "WebServices/Reports/SimpleHistoryReport", filter, timeout: 900).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}()");
                throw;
            }
        }

        public async Task<string> GetReportLogoImage()
        {
            string logoName;
            try
            {
                // The label's numeric value forms the path segment, and the returned object's
                // Description is the logo name. Any error, null reply or null description gives an
                // empty string, so this method does not throw for HTTP failures.
                var logo = await httpClient.Get<BaseHardwareClass>(serverUrl.ServerUrl, $"{WebAPINames.CustomerOptionsAPIName}/{(long)CustomerOptionLabel.ReportLogoText}");
                logoName = logo?.Description;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}()");
                logoName = string.Empty;
            }
            return logoName ?? string.Empty;
        }

        public async Task<Dictionary<int, string>> GetCardholderImages(int[] cardholderIDs, ImageType imageType)
        {
            try
            {
                var request = new CardholderImagesRequest { IDs = cardholderIDs, ImageType = imageType };
                // Returns a map from cardholder ID to one string per image for the requested image
                // type. The trailing slash is part of the path.
                return await httpClient.Post<Dictionary<int, string>>(serverUrl.ServerUrl, $"{WebAPINames.GetCardholderImages}/", request);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}()");
                throw;
            }
        }

        public async Task<string> GetCardholderImagesArchive(int[] cardholderIDs, ImageType imageType)
        {
            try
            {
                // Asks the files helper for a new temporary directory under ReportTempDirName and
                // downloads into data.zip there. The path is returned after the POST has written
                // the file.
                var folder = filesHelper.CreateNewTempDirectory(ReportTempDirName);
                var filename = Path.Combine(folder, "data.zip");
                var request = new CardholderImagesRequest { IDs = cardholderIDs, ImageType = imageType };
                await httpClient.PostReadAsFileAsync(serverUrl.ServerUrl, $"{WebAPINames.GetCardholderImagesArchive}/", request, filename, fileIsTemporary: true);
                return filename;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}()");
                throw;
            }
        }

        public async Task<IList<HistoricalLogRowReport>> EventsReportByObject(Dictionary<string, object> filters)
        {
            try
            {
                var filter = new HistoryByObjectFilter();
                filter.DateTimeRangeFrom = (DateTime)filters["DateRangeFrom"];
                filter.DateTimeRangeTo = (DateTime)filters["DateRangeTo"];
                // DeviceId and DeviceType are required keys read with unboxing casts. DeviceId
                // must be a boxed int, and DeviceType must unbox to ObjectType.
                filter.ObjectID = (int)filters["DeviceId"];
                filter.ObjectType = (ObjectType)filters["DeviceType"];
                // Without TimezoneOffset, the machine's current UTC offset in minutes is used,
                // taken at DateTime.UtcNow so daylight saving is reflected. A zone at UTC+2 gives
                // 120, and one at UTC-5 gives -300.
                filter.TimezoneOffset = filters.ContainsKey("TimezoneOffset") ? (int)filters["TimezoneOffset"] : (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.UtcNow).TotalMinutes;
                return await httpClient.Post<IList<HistoricalLogRowReport>>(serverUrl.ServerUrl, "WebServices/Reports/EventsReportByObject", filter, timeout: 900).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{this.GetFullName()}()");
                throw;
            }
        }

        #region Private

        /// <summary>
        /// Set once in the constructor and shared by every method.
        /// </summary>
        private readonly ILoggerAdapter<HttpClientReportData> logger;
        private readonly IServerUrl serverUrl;
        private readonly IHttpClient httpClient;
        private readonly IFilesHelper filesHelper;

        #endregion
        public ReportConfiguration Configuration { get; set; }
    }
}
