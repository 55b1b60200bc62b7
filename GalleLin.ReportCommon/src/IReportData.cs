/*
 * Declares the asynchronous data source behind reports: one call records that a report was run,
 * and the rest fetch report rows, lookup lists, cardholder images or a logo image. Many of these
 * calls take filter values as a string-to-string dictionary, while the event-report calls take
 * object values instead. Historical-log calls take callbacks that read rows from XML, can
 * optionally produce an object first, and can optionally reshape the rows together with an object.
 * The file also declares a server address provider and the file types a report can be exported to.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Threading.Tasks;
using System.Xml;

using GalleLin.Common;
using GalleLin.Common.HistoricalLog;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.ClientCommon.WebServiceModels.HistoricalLog;
using GalleLin.ClientCommon.WebServiceModels.Reports;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.ReportCommon.Models;

namespace GalleLin.ReportCommon
{
    public interface IReportData
    {
        ReportConfiguration Configuration { get; set; }

        /// <summary>
        /// Records an audit event for one run of the given report type and returns no data.
        /// </summary>
        Task SendRunReportAuditEvent(ReportType reportType);

        Task<IList<ReportAccessLevel>> AllAccessLevels(Dictionary<string, string> filters);
        Task<IList<Tenant>> Tenants();
        Task<IList<ReportTimePeriod>> TimePeriods(Dictionary<string, string> filters);
        Task<IList<ReportTimePeriodUsage>> TimePeriodsUsage(Dictionary<string, string> filters);
        Task<IList<ElevatorStatus>> ElevatorStatus(Dictionary<string, string> filters);

        Task<IList<ReportOperator>> OperatorList(Dictionary<string, string> filters);
        Task<IList<ReportOperatorLevels>> OperatorLevelPrivileges(Dictionary<string, string> filters);

        Task<IList<ReportGroup>> Groups(Dictionary<string, string> filters);
        Task<IList<ReportHoliday>> Holidays(Dictionary<string, string> filters);

        Task<IList<RoutingTemplateReport>> AlarmRoutingTemplate(Dictionary<string, string> filters);
        Task<IList<AcknowledgementTemplateReport>> AlarmAcknowledgementTemplate(Dictionary<string, string> filters);
        Task<IList<AlarmEventDefinitionReport>> AlarmEventDefinitionReport(Dictionary<string, string> filters);

        Task<IList<DCDInputConfig>> InputConfiguration(Dictionary<string, string> filters);
        Task<IList<DCDOutputConfig>> OutputConfiguration(Dictionary<string, string> filters);
        Task<IList<ControllersConfig>> ControllerConfiguration(Dictionary<string, string> filters);
        Task<IList<DCDElevatorsConfig>> ElevatorConfiguration(Dictionary<string, string> filters);
        /// <summary>
        /// Fetches device status for one object type. The caller supplies its offset from UTC in
        /// minutes, and IDs is null when it is left out.
        /// </summary>
        Task<IList<DCDDeviceStatuses>> DCDDeviceStatus(ObjectType objectType, Dictionary<string, string> filters, int UTCTimeOffsetMinutes, int[] IDs = null);
        /// <summary>
        /// Tenant and controller IDs are nullable, so either can be left unset; the ID array is
        /// passed separately.
        /// </summary>
        Task<IList<DoorStatus>> DoorStatus(int? TenantID, int? ControllerID, int[] IDs);
        Task<IList<DCDDoorConfig>> DoorConfiguration(Dictionary<string, string> filters);

        /// <summary>
        /// There are two Cardholder overloads. This one selects by IDs, with field groups
        /// defaulting to None. The other takes custom field settings and returns ExpandoObject
        /// rows, whose members are added at run time.
        /// </summary>
        Task<IList<ReportCardholder>> Cardholder(int[] IDs, CardholderReportFieldsGroup fieldsGroup = CardholderReportFieldsGroup.None);
        Task<IList<ExpandoObject>> Cardholder(CardholderCustomFieldsFilter fieldSettings);

        Task<IList<ObjectByCardholder>> ObjectsByCardholder(Dictionary<string, string> filters);

        Task<IList<CardholderAccessLevels>> CardholderAccess(int[] IDs);

        Task<IList<ReportVisitor>> Visitors(int[] IDs);

        /// <summary>
        /// readEvents turns an XmlReader into rows. beforeReadEvents, when given, produces an
        /// object asynchronously. preProcessing, when given, takes the rows plus an object of that
        /// same type and returns the final list.
        /// </summary>
        Task<IList<HistoricalLogRow>> ProcessHistorycalLog(
            HistoricalLogGet filter,
            Func<XmlReader, IEnumerable<HistoricalLogRow>> readEvents,
            Func<Task<object>>? beforeReadEvents = null,
            Func<IEnumerable<HistoricalLogRow>, object, List<HistoricalLogRow>>? preProcessing = null);

        Task<BeforeReadCardholdersData> ProcessHistorycalLogBeforeReadEvents(FilterCategory singleCategory);
        Task<BeforeReadElevatorCarsData> BeforeReadElevatorCarsData(FilterCategory filterCategory, HashSet<int> ids);

        Task<IList<ReportScheduledTask>> Schedule(ReportScheduledTaskFilters filter);
        Task<IList<ReportScheduledDevice>> ScheduleByDevices(ReportScheduledDeviceFilter filter);

        Task<IList<ReportAccessLevel>> NotUsedAccessLevels(int? TenantID);
        Task<IList<ReportCardholderGrouped>> CardholdersBy(ReportCardholderGroupedFilter filters);

        Task<IList<ReportUserByAccessGroup>> UserbyAccessGroup(int[] ids, bool? IsActive);
        Task<IList<ReportUserByAccessPoint>> UserbyAccessPoint(HardwareType HardwareType, int DeviceID, bool? IsActive, GlobalHardwareType globalHardwareType);
        Task<IList<ReportDeviceMap>> DeviceMap();
        Task<IList<DoorByTenant>> DoorByTenants(int? TenantID, int? ControllerID);
        Task<IList<CardWithOverlappedAccessLevels>> CardsWithOverlappedAccessLevels(int? TenantID, int? ControllerID, int? DoorID, int? CardholderID);
        Task<IList<DoorWithOverlappedAccessLevels>> DoorsWithMoreThanOneAccessLevels(int? TenantID, int? ControllerID, int? DoorID);

        Task<IList<CardholderBase>> CardholdersShort(int? id = null);
        Task<Group?> GroupGet(int ID);
        /// <summary>
        /// The full name is needed here and on GetCardholderFieldNames. Both GalleLin.Common and
        /// GalleLin.ClientCommon.WebServiceModels are imported and each has a CardholderField, so
        /// the short name would be ambiguous.
        /// </summary>
        Task<IEnumerable<Cardholder>> CardholdersGetListFetchedFields(params GalleLin.Common.CardholderField[] fetchedFields);
        Task<IEnumerable<CardholderDropDownEntity>> DropDownEntitiesGetList(GalleLin.Common.CardholderField FetchedFields);
        Task<IList<GalleLin.ClientCommon.WebServiceModels.CardholderField>> GetCardholderFieldNames();

        /// <summary>
        /// Uses the same callback shape as ProcessHistorycalLog, but the endpoint name and the
        /// filter object are passed in by the caller.
        /// </summary>
        Task<IList<HistoricalLogRow>> ProcessHistoricalLogReports(
            string RequestEndPoint,
            object filter,
            Func<XmlReader, IEnumerable<HistoricalLogRow>> readEvents,
            Func<Task<object>>? beforeReadEvents = null,
            Func<IEnumerable<HistoricalLogRow>, object, List<HistoricalLogRow>>? preProcessing = null);

        /// <summary>
        /// Because the categories are a params array, callers can list any number of them,
        /// including none.
        /// </summary>
        Task<IList<HistoricalLogRowReport>> EventsReport(Dictionary<string, object> filters, ViewHistoricalLogRecordsType recordsType, params FilterCategory[] filterCategories);
        Task<IList<HistoricalLogRowReport>> EventsReportByObject(Dictionary<string, object> filters);
        /// <summary>
        /// When left out, cardholderType defaults to null and hardwareType defaults to None; any
        /// number of categories can follow.
        /// </summary>
        Task<IList<HistoricalLogRowReport>> SimpleHistoryReport(Dictionary<string, object> filters, CardholderType? cardholderType = null, HardwareType hardwareType = HardwareType.None, params FilterCategory[] filterCategories);

        Task<string> GetReportLogoImage();

        /// <summary>
        /// Returns images keyed by cardholder ID, whereas the archive variant returns a single
        /// string.
        /// </summary>
        Task<Dictionary<int, string>> GetCardholderImages(int[] cardholderIDs, ImageType imageType);
        Task<string> GetCardholderImagesArchive(int[] cardholderIDs, ImageType imageType);
    }

    /// <summary>
    /// Supplies the server address as a plain string.
    /// </summary>
    public interface IServerUrl
    {
        string ServerUrl { get; }
    }

    /// <summary>
    /// The lower-case member names match the usual file extensions, and the Description attribute
    /// carries the upper-case label.
    /// </summary>
    public enum ReportFileType
    {
        [Description("PDF")]
        pdf,
        [Description("XLS")]
        xls,
        [Description("XLSX")]
        xlsx,
        [Description("CSV")]
        csv
    }
}
