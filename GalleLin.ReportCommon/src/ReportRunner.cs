/*
 * Turns a report type and the screen's filter dictionary into a finished XtraReport. GetReport
 * hands the filters to GetData, which picks the IReportData method for the type, reads its
 * arguments from a string copy of the filters or from the original typed values, and passes the
 * result through Rows so it is never null. Empty results stop the run before the audit event;
 * otherwise the audit is sent, the table layout and logo are loaded, and the layout's Title
 * parameter is set. The injected IReportData is the only state, used for rows, the audit event and
 * the logo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.XtraReports.UI;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels.Reports;
using GalleLin.Common;
using GalleLin.ReportCommon.Models;

namespace GalleLin.ReportCommon
{
    /// <summary>
    /// Builds reports from the layouts in this assembly and the data of IReportData. Registered as
    /// a transient service by the client (GalleLin.Ultra) and the report server (GalleLin.ReportServerCommon); its assembly is
    /// trusted for layout deserialization in DevExpressSetTrustAssembly.
    /// </summary>
    public class ReportRunner
    {
        /// <summary>
        /// Source of the rows, the audit event and the logo image for every report.
        /// </summary>
        private readonly IReportData reportData;

        public ReportRunner(IReportData reportData)
        {
            this.reportData = reportData;
        }

        /// <summary>
        /// Builds the report of the type with the filter values the report screen collected: its
        /// rows from IReportData (NoDataAvailableException when there are none), the run's audit
        /// event, then the report on the table layout with the rows as its data source. A type
        /// with no data method throws NotImplementedException, which the report screen shows as a message.
        /// </summary>
        public async Task<XtraReport> GetReport(ReportType reportType, Dictionary<string, object?> filters)
        {
            // The ID is cast straight to ReportTypes; the null-forgiving operator only silences
            // the nullable warning, and null filter values still pass through.
            var rows = await GetData((ReportTypes)reportType.ID, reportType.Name, filters!).ConfigureAwait(false);
            // Rows never yields null, so in practice this is the empty case; throwing here also
            // means no audit event is sent for a run with no data.
            if (rows == null || rows.Count == 0)
                throw new NoDataAvailableException();

            // Sent before the layout is loaded, so a later failure loading the layout or finding
            // its Title parameter still leaves the audit event recorded.
            await reportData.SendRunReportAuditEvent(reportType).ConfigureAwait(false);

            // The row list itself is the data source, keeping the typed List<T> that Rows built.
            var report = new XtraReport { Name = reportType.Name, DataSource = rows };
            // Gives the loader the report's LoadLayoutFromXml to apply Table.repx, together with
            // the logo image read from IReportData.
            TemplatesLoader.Load("Table.repx", s => report.LoadLayoutFromXml(s), await reportData.GetReportLogoImage().ConfigureAwait(false));
            // The layout's Title parameter, which the report screen sets to the file-safe name.
            report.Parameters.First(x => x.Name == "Title").Value = reportType.Name;
            return report;
        }

        /// <summary>The rows of the type's IReportData method (the methods carry the ReportTypes member names).</summary>
        private async Task<IList> GetData(ReportTypes type, string name, Dictionary<string, object> objects)
        {
            // f holds the filter values as strings for the helper's parsers, while objects keeps
            // the original typed values for the methods that take the raw dictionary.
            var h = ReportFilterHelper.Instance;
            var f = h.ToStringDictionary(objects);
            // Local shorthand for the nullable int readers used by several cases.
            int? Int(string key) => h.GetIntNullable(f, key);
            // Each case awaits one IReportData call and passes its task through Rows; a type
            // without a case reaches the default.
            switch (type)
            {
                case ReportTypes.AllAccessLevels: return await Rows(reportData.AllAccessLevels(f));
                // Alarm history and the general event report share EventsReport and differ only in
                // the record type, Alarms here and All below.
                case ReportTypes.AlarmHistory: return await Rows(reportData.EventsReport(objects, ViewHistoricalLogRecordsType.Alarms));
                case ReportTypes.CardholderAccess: return await Rows(reportData.CardholderAccess(h.GetIntArray(f, ReportFilterNames.ObjectIDs)));
                // Falls back to the All field group; CardholdersBy below falls back to None
                // instead.
                case ReportTypes.Cardholder: return await Rows(reportData.Cardholder(h.GetIntArray(f, ReportFilterNames.ObjectIDs), h.GetEnum(f, ReportFilterNames.CardholderReportFieldsGroup, CardholderReportFieldsGroup.All)));
                case ReportTypes.DoorConfiguration: return await Rows(reportData.DoorConfiguration(f));
                case ReportTypes.DoorStatus: return await Rows(reportData.DoorStatus(Int(ReportFilterNames.TenantID), Int(ReportFilterNames.ControllerID), h.GetIntArray(f, ReportFilterNames.ObjectIDs)));
                case ReportTypes.ElevatorConfiguration: return await Rows(reportData.ElevatorConfiguration(f));
                case ReportTypes.ElevatorStatus: return await Rows(reportData.ElevatorStatus(f));
                // The event monitor sends its range under EventsReport's keys; EventsReportByObject reads the DateTimeRange keys.
                case ReportTypes.EventReport: return await Rows(f.ContainsKey(ReportFilterNames.DeviceId) ? reportData.EventsReportByObject(new Dictionary<string, object>(objects) { [ReportFilterNames.DateTimeRangeFrom] = objects[ReportFilterNames.DateRangeFrom], [ReportFilterNames.DateTimeRangeTo] = objects[ReportFilterNames.DateRangeTo] }) : reportData.EventsReport(objects, ViewHistoricalLogRecordsType.All));
                case ReportTypes.Holidays: return await Rows(reportData.Holidays(f));
                case ReportTypes.InputConfiguration: return await Rows(reportData.InputConfiguration(f));
                case ReportTypes.OutputConfiguration: return await Rows(reportData.OutputConfiguration(f));
                case ReportTypes.TimePeriods: return await Rows(reportData.TimePeriods(f));
                case ReportTypes.OperatorLevelPrivileges: return await Rows(reportData.OperatorLevelPrivileges(f));
                case ReportTypes.OperatorList: return await Rows(reportData.OperatorList(f));
                case ReportTypes.AlarmRoutingTemplate: return await Rows(reportData.AlarmRoutingTemplate(f));
                case ReportTypes.Group: return await Rows(reportData.Groups(f));
                case ReportTypes.ControllerConfiguration: return await Rows(reportData.ControllerConfiguration(f));
                case ReportTypes.AlarmsConfiguration: return await Rows(reportData.AlarmEventDefinitionReport(f));
                case ReportTypes.AlarmAcknowledgementTemplate: return await Rows(reportData.AlarmAcknowledgementTemplate(f));
                case ReportTypes.DoorsWithMoreThanOneAccessLevels: return await Rows(reportData.DoorsWithMoreThanOneAccessLevels(Int(ReportFilterNames.TenantID), Int(ReportFilterNames.ControllerID), Int(ReportFilterNames.DoorID)));
                case ReportTypes.CardsWithOverlappedAccessLevels: return await Rows(reportData.CardsWithOverlappedAccessLevels(Int(ReportFilterNames.TenantID), Int(ReportFilterNames.ControllerID), Int(ReportFilterNames.DoorID), Int(ReportFilterNames.CardholderID)));
                // The timezone offset falls back to 0, and a missing ObjectIDs key is passed as
                // null rather than parsed, keeping an absent key distinct from a given list.
                case ReportTypes.DCDDoorStatus: return await Rows(reportData.DCDDeviceStatus(ObjectType.DCDDoor, f, h.GetInt(f, ReportFilterNames.TimezoneOffset, 0), f.ContainsKey(ReportFilterNames.ObjectIDs) ? h.GetIntArray(f, ReportFilterNames.ObjectIDs) : null));
                case ReportTypes.DCDRCDStatus: return await Rows(reportData.DCDDeviceStatus(ObjectType.DCDRcd, f, h.GetInt(f, ReportFilterNames.TimezoneOffset, 0), f.ContainsKey(ReportFilterNames.ObjectIDs) ? h.GetIntArray(f, ReportFilterNames.ObjectIDs) : null));
                case ReportTypes.Tenants: return await Rows(reportData.Tenants());
                // Takes the task types as a typed array when the caller put one in the dictionary,
                // and parses them from the string form otherwise.
                case ReportTypes.Schedule: return await Rows(reportData.Schedule(new ReportScheduledTaskFilters { ScheduleTaskType = objects.GetValueOrDefault(ReportFilterNames.ScheduleTaskTypes) as ScheduleTaskType[] ?? h.GetScheduleTaskTypeArray(f, ReportFilterNames.ScheduleTaskTypes), ScheduleType = h.GetScheduleTypesNullable(f, ReportFilterNames.ScheduleType), Enabled = h.GetBoolNullable(f, ReportFilterNames.ScheduleEnabled) }));
                case ReportTypes.ScheduleByDevices: return await Rows(reportData.ScheduleByDevices(new ReportScheduledDeviceFilter { Enabled = h.GetBoolNullable(f, ReportFilterNames.ScheduleEnabled), GlobalHardwareType = h.GetEnum(f, ReportFilterNames.GlobalHardwareType, default(GlobalHardwareType)) }));
                // Each filter field is read separately; FilterBy stays null when the parser gives
                // no value, and the group field falls back to the enum's default value.
                case ReportTypes.CardholdersBy: return await Rows(reportData.CardholdersBy(new ReportCardholderGroupedFilter { groupBy = h.GetEnum(f, ReportFilterNames.CardholderGroupBy, default(CardholderGroupBy)), FilterBy = Int(ReportFilterNames.CardholderFilterBy), textFrom = h.GetString(f, ReportFilterNames.TextFrom), textTo = h.GetString(f, ReportFilterNames.TextTo), FieldsGroup = h.GetEnum(f, ReportFilterNames.CardholderReportFieldsGroup, CardholderReportFieldsGroup.None) }));
                case ReportTypes.UserbyAccessGroup: return await Rows(reportData.UserbyAccessGroup(h.GetIntArray(f, ReportFilterNames.AccessLevelIDs), h.GetBoolNullable(f, ReportFilterNames.Active)));
                // The hardware type falls back to AllHardware; the device ID is read with GetInt
                // without a fallback.
                case ReportTypes.UserbyAccessPoint: return await Rows(reportData.UserbyAccessPoint(h.GetEnum(f, ReportFilterNames.HardwareType, HardwareType.AllHardware), h.GetInt(f, ReportFilterNames.DeviceId), h.GetBoolNullable(f, ReportFilterNames.Active), h.GetEnum(f, ReportFilterNames.GlobalHardwareType, default(GlobalHardwareType))));
                case ReportTypes.DeviceMap: return await Rows(reportData.DeviceMap());
                case ReportTypes.DoorByTenants: return await Rows(reportData.DoorByTenants(Int(ReportFilterNames.TenantID), Int(ReportFilterNames.ControllerID)));
                // The date-range history reports all read the raw dictionary and differ in
                // cardholder type, hardware type and filter categories.
                case ReportTypes.HistoryUserByDateRange: return await Rows(reportData.SimpleHistoryReport(objects, CardholderType.Cardholder, HardwareType.AllHardware, FilterCategory.CardholderAccessReport));
                // A null cardholder type is passed for door history, as for credential history
                // below.
                case ReportTypes.HistoryDoorByDateRange: return await Rows(reportData.SimpleHistoryReport(objects, null, HardwareType.DCD, FilterCategory.CardholderAccessReport));
                // Credential history passes two filter categories where the other history reports
                // pass one.
                case ReportTypes.HistoryCredentialCodeByDateRange: return await Rows(reportData.SimpleHistoryReport(objects, null, HardwareType.AllHardware, FilterCategory.Credentials, FilterCategory.All_System));
                case ReportTypes.NotUsedAccessLevels: return await Rows(reportData.NotUsedAccessLevels(Int(ReportFilterNames.TenantID)));
                case ReportTypes.TimePeriodsUsage: return await Rows(reportData.TimePeriodsUsage(f));
                case ReportTypes.Visitors: return await Rows(reportData.Visitors(h.GetIntArray(f, ReportFilterNames.ObjectIDs)));
                case ReportTypes.VisitorsHistoryByDateRange: return await Rows(reportData.SimpleHistoryReport(objects, CardholderType.Visitor, HardwareType.AllHardware, FilterCategory.VisitorVisitorReport));
                case ReportTypes.ObjectsByCardholder: return await Rows(reportData.ObjectsByCardholder(f));
                // Rebuilds the custom field settings from the filters, or uses a new empty filter
                // when none can be restored.
                case ReportTypes.CardholdersCustom: return await Rows(reportData.Cardholder(h.RestoreParts<CardholderCustomFieldsFilter>(f, ReportFilterNames.CardholderReportFieldSettings) ?? new CardholderCustomFieldsFilter()));
                // The report screen shows this message, naming the report, for types with no case
                // above.
                default: throw new NotImplementedException($"The report \"{name}\" has no data source.");
            }
        }

        /// <summary>
        /// Awaits the query and copies its rows into a List&lt;T&gt;, so a null result becomes an
        /// empty list of the same row type; GetReport then throws NoDataAvailableException for it.
        /// </summary>
        private static async Task<IList> Rows<T>(Task<IList<T>> rows) => (await rows.ConfigureAwait(false))?.ToList() ?? new List<T>();
    }
}
