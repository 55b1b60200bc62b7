/*
 * Declares the report server's asynchronous report queries, each taking the database name first
 * and most also taking an operator ID. Configuration reports take a textFrom and textTo string
 * pair. Device, door and access-level reports take nullable IDs that narrow the query. History
 * reports take a separate log database name and a filter object. Most results are IList
 * collections; the exceptions are dynamic cardholder rows, dropdown entities, a single group and
 * cardholder images.
 */
using System.Collections.Generic;
using System.Dynamic;
using System.Threading.Tasks;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.ClientCommon.WebServiceModels.Reports;
using GalleLin.Common;
using GalleLin.DataProvider.Models.MillenniumNet.Reports;
using GalleLin.ReportCommon.Models;
using ReportTimePeriod = GalleLin.DataProvider.Models.MillenniumNet.Reports.ReportTimePeriod;
using ReportTimePeriodUsage = GalleLin.DataProvider.Models.MillenniumNet.Reports.ReportTimePeriodUsage;
using ElevatorStatus = GalleLin.DataProvider.Models.MillenniumNet.Reports.ElevatorStatus;
using DoorsConfig = GalleLin.DataProvider.Models.MillenniumNet.Reports.DoorsConfig;
using ReportVisitor = GalleLin.DataProvider.Models.MillenniumNet.Reports.ReportVisitor;
using DoorByTenant = GalleLin.DataProvider.Models.MillenniumNet.Reports.DoorByTenant;
using Cardholder = GalleLin.ClientCommon.WebServiceModels.Cardholders.Cardholder;
using OperatorLevel = GalleLin.DataProvider.Models.MillenniumNet.Reports.OperatorLevel;

namespace GalleLin.ReportServerCommon.Interfaces
{
    public interface IReports
    {
        /// <summary>
        /// Categories and types take an operator level ID rather than the operator ID that the
        /// reports below use.
        /// </summary>
        Task<IList<ReportCategory>> ReportCategories_GetList(string DatabaseName, int CompanyID, int OperatorLevelID);

        Task<IList<ReportType>> ReportTypes_GetList(string DatabaseName, int CompanyID, int OperatorLevelID);

        /// <summary>
        /// tenantID defaults to null, so callers may omit it. The same textFrom and textTo string
        /// pair recurs through the configuration reports that follow.
        /// </summary>
        Task<IList<ReportTimePeriod>> TimePeriods(string DatabaseName, int OperatorID, string textFrom, string textTo, int? tenantID = null);
        Task<IList<ReportTimePeriodUsage>> TimePeriodsUsage(string DatabaseName, int OperatorID, string textFrom, string textTo, int? tenantID = null);
        Task<IList<ElevatorStatus>> ElevatorStatus(string DatabaseName, int OperatorID, string textFrom, string textTo);
        Task<IList<OperatorList>> OperatorList(string DatabaseName, int OperatorID, string textFrom, string textTo);
        Task<IList<OperatorLevel>> OperatorLevelPrivileges(string DatabaseName, int OperatorID, string textFrom, string textTo);
        /// <summary>
        /// Here the tenant ID is nullable but has no default, so every caller must pass it, even if
        /// only as null.
        /// </summary>
        Task<IList<Group>> Groups(string DatabaseName, int OperatorID, string textFrom, string textTo, int? TenantID);
        Task<IList<Holiday>> Holidays(string DatabaseName, int OperatorID, string textFrom, string textTo);
        Task<IList<RoutingTemplate>> AlarmRoutingTemplate(string DatabaseName, int OperatorID, string textFrom, string textTo);
        Task<IList<AcknowledgementTemplate>> AlarmAcknowledgementTemplate(string DatabaseName, int OperatorID, string textFrom, string textTo);
        Task<IList<AlarmEventDefinition>> AlarmEventDefinitions(string DatabaseName, int OperatorID, string textFrom, string textTo);
        Task<IList<InputConfig>> InputConfiguration(string DatabaseName, int OperatorID, string textFrom, string textTo);
        Task<IList<OutputConfig>> OutputConfiguration(string DatabaseName, int OperatorID, string textFrom, string textTo);
        Task<IList<ControllerConfig>> ControllerConfiguration(string DatabaseName, int OperatorID, string textFrom, string textTo);
        Task<IList<ElevatorsConfig>> ElevatorConfiguration(string DatabaseName, int OperatorID, string textFrom, string textTo);
        /// <summary>
        /// This is the only report taking an ObjectType and a UTC offset in minutes. controllerIDs
        /// defaults to null, and the result is a concrete List rather than an IList.
        /// </summary>
        Task<List<DCDDeviceStatuses>> DCDDevicesStatuses(string DatabaseName, int CompanyID, int OperatorID, ObjectType objectType, string from, string to, int UTCTimeOffsetMinutes, IEnumerable<int> controllerIDs = null);
        /// <summary>
        /// doorsID is optional, but TenantID and ControllerID are nullable without defaults and
        /// must still be supplied.
        /// </summary>
        Task<IList<DoorsStatus>> DoorsStatuses(string DatabaseName, int OperatorID, int? TenantID, int? ControllerID, IEnumerable<int> doorsID = null);
        /// <summary>
        /// All three filter IDs default to null, so a call with only the database name and operator
        /// ID is valid.
        /// </summary>
        Task<IList<DoorsConfig>> DoorConfiguration(string DatabaseName, int OperatorID, int? TenantID = null, int? ControllerID = null, int? DoorID = null);
        /// <summary>
        /// This overload returns typed cardholder rows for the given IDs and field group. The other
        /// overload takes a CardholderCustomFieldsFilter and returns ExpandoObject rows whose
        /// members are known only at run time.
        /// </summary>
        Task<IList<ReportCardholder>> Cardholder(string DatabaseName, int OperatorID, CardholderType? cardholderType, int[] IDs, CardholderReportFieldsGroup cardholderReportFieldsGroup);
        Task<IList<ExpandoObject>> Cardholder(string DatabaseName, int OperatorID, CardholderCustomFieldsFilter fieldSettings);
        Task<IList<CardholdersAccess>> CardholderAccess(string DatabaseName, int OperatorID, CardholderType? cardholderType, int[] IDs);
        /// <summary>
        /// Takes no operator ID, and cardholderID may be null.
        /// </summary>
        Task<IList<ObjectByCardholder>> ObjectsByCardholder(string DatabaseName, int? cardholderID);
        /// <summary>
        /// Like ObjectsByCardholder, this takes no operator ID, only the visitor IDs.
        /// </summary>
        Task<IList<ReportVisitor>> Visitors(string DatabaseName, int[] IDs);
        Task<IList<ReportScheduledTask>> Schedule(string DatabaseName, int OperatorID, ReportScheduledTaskFilters filter);
        Task<IList<ReportScheduledDevice>> ScheduleByDevices(string DatabaseName, int OperatorID, ReportScheduledDeviceFilter filter);
        /// <summary>
        /// TenantID and EmptyAccessLevels are nullable but have no defaults, so callers pass null
        /// for filters they do not use.
        /// </summary>
        Task<IList<AllAccessLevel>> AllAccessLevels(string DatabaseName, int OperatorID, int? TenantID, bool? EmptyAccessLevels, string SearchString);
        Task<IList<AllAccessLevel>> NotUsedAccessLevels(string DatabaseName, int OperatorID, int? TenantID);
        Task<IList<ReportCardholderGrouped>> CardholdersBy(string DatabaseName, int OperatorID, ReportCardholderGroupedFilter filters);
        Task<IList<UserByAccessGroup>> UserByAccessGroup(string DatabaseName, int OperatorID, int[] AccessLevels, bool? IsActive);
        /// <summary>
        /// Every filter after OperatorID is nullable, so a caller passes null for each one it does
        /// not use.
        /// </summary>
        Task<IList<UserByAccessPoint>> UserByAccessPoint(string DatabaseName, int OperatorID, HardwareType? hardwareTypeId, int? deviceId, bool? IsActive, GlobalHardwareType? globalHardwareType);
        Task<IList<DoorsWithOverlappedAccessLevels>> DoorsWithOverlappedAccessLevels(string DatabaseName, int OperatorID, int? TenantID = null, int? ControllerID = null, int? DoorID = null);
        /// <summary>
        /// Takes the same defaulted filters as the overlapped doors report, plus an optional
        /// CardholderID.
        /// </summary>
        Task<IList<CardsWithOverlappedAccessLevel>> CardsWithOverlappedAccessLevels(string DatabaseName, int OperatorID, int? TenantID = null, int? ControllerID = null, int? DoorID = null, int? CardholderID = null);
        Task<IList<ReportDeviceMap>> DeviceMap(string DatabaseName, int CompanyID, int OperatorID);
        Task<IList<DoorByTenant>> DoorByTenants(string DatabaseName, int OperatorID, int? TenantID, int? ControllerID);
        Task<IList<Tenant>> Tenants(string DatabaseName, int OperatorID);
        /// <summary>
        /// This CardholderField is the GalleLin.Common type, while GetCardholderFieldNames returns
        /// the web-service type of the same name; the full names keep them apart.
        /// </summary>
        Task<IEnumerable<CardholderDropDownEntity>> DropDownEntitiesGetList(string DatabaseName, GalleLin.Common.CardholderField FetchedFields);
        Task<IList<GalleLin.ClientCommon.WebServiceModels.CardholderField>> GetCardholderFieldNames(string DatabaseName);
        /// <summary>
        /// id defaults to null, so callers may omit it.
        /// </summary>
        Task<IEnumerable<Cardholder>> CardholdersShortList(string DatabaseName, int OperatorID, int? id = null);
        /// <summary>
        /// The SystemAdministration namespace is not imported in this file, so this Group is named
        /// in full. The Group returned by Groups resolves through the imported namespaces instead.
        /// </summary>
        Task<GalleLin.ClientCommon.WebServiceModels.SystemAdministration.Group> GroupGet(string DatabaseName, int OperatorID, int ID);
        /// <summary>
        /// Takes the same parameters and returns the same element type as InputConfiguration.
        /// </summary>
        Task<IList<InputConfig>> DooInputConfiguration(string DatabaseName, int OperatorID, string textFrom, string textTo);

        /// <summary>
        /// Each of the three history reports takes both the main database name and a log database
        /// name. They differ only in their filter type, and all return HistoricalLogRowReport rows.
        /// </summary>
        Task<IList<HistoricalLogRowReport>> EventsReport(string databaseName, string databaseLogName, int companyID, int operatorID, HistoryEventReportFilter filter);
        Task<IList<HistoricalLogRowReport>> SimpleHistoryReport(string databaseName, string databaseLogName, int companyID, int operatorID, HistoryReportFilter filter);
        Task<IList<HistoricalLogRowReport>> EventsReportByObject(string databaseName, string databaseLogName, int companyID, int operatorID, HistoryByObjectFilter filter);
        /// <summary>
        /// Returns strings keyed by int. GetCardholderImagesArchive takes the same inputs but
        /// returns a single byte array instead.
        /// </summary>
        Task<Dictionary<int, string>> GetCardholderImages(string databaseName, int companyID, int operatorID, int[] cardholderIDs, ImageType imageType);
        Task<byte[]> GetCardholderImagesArchive(string databaseName, int companyID, int operatorID, int[] cardholderIDs, ImageType imageType);
    }
}
