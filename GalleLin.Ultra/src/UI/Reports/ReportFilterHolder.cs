/*
 * Builds the filter controls for a selected report, reads their values into a parameter dictionary
 * and runs the report. When the data context becomes a report type, ActivateFilters clears the
 * previous filters and picks a set of filter controls by the report's ID. Some are resolved from
 * the application's service provider and some are constructed directly; each is pre-filled from an
 * optional dictionary of saved values and appended through AdviseAndAppend, which also forwards
 * the filter's PropertyChanged events. On Run, the filters are validated and CollectFilterParams
 * turns them into named parameters, which RunSelectedReport passes to the hosting window.
 * RelativeDateRanges swaps absolute date filters for a relative offset filter and stops
 * CollectFilterParams from saving filter defaults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.UI.Reports.Filters;

namespace GalleLin.Ultra.UI.Reports
{
    public partial class ReportFilterHolder : UserControl, ReportCommon.Filters.IReportFilterHolder, INotifyPropertyChanged
    {
        /// <summary>
        /// Set by ActivateFilters and read by RunButton_Click and RunSelectedReport, which both
        /// return early while it is still null, so Run does nothing until a report type has been
        /// activated.
        /// </summary>
        private ClientCommon.WebServiceModels.Reports.ReportType? SelectedReportType;
        /// <summary>
        /// Created at most once by UserControl_Loaded; keeping the reference stops a second Loaded
        /// event from inserting another Run button into the form.
        /// </summary>
        private Button? runButton;
        /// <summary>
        /// The report's numeric ID cast to ReportTypes; the switch in ActivateFilters picks filter
        /// controls by this value.
        /// </summary>
        private ReportTypes ReportType;
        /// <summary>
        /// When true, date range, date-time and date-range-from/to requests build a
        /// RelativeDateTimeRangeFilter instead, and CollectFilterParams skips saving the MusterTrac
        /// and custom-field defaults.
        /// </summary>
        public bool RelativeDateRanges { get; set; }

        /// <summary>
        /// InitializeComponent builds the markup part of this partial class, including the
        /// ReportRequestHolder panel whose Children hold the filter controls.
        /// </summary>
        public ReportFilterHolder()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised with the original filter as sender, not this control, whenever any hosted filter
        /// raises its own PropertyChanged.
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Keys passed to the form's LongTask Start and Finish calls, so the filter-loading and
        /// report-rendering busy states are started and ended separately.
        /// </summary>
        public enum LongTaskType
        {
            LoadFilters = 0,
            Rendering = 1
        }

        /// <summary>
        /// values holds saved parameters under the same keys that CollectFilterParams writes, such
        /// as TextFrom, TenantID or ObjectIDs, so a saved request can be shown again with its
        /// choices restored; when null, every filter starts at its default.
        /// </summary>
        public async Task ActivateFilters(ClientCommon.WebServiceModels.Reports.ReportType reportType, Dictionary<string, string>? values = null)
        {
            // The selection is recorded before the parent check, so it is kept even when no
            // filters are built.
            SelectedReportType = reportType;
            // An ID with no matching case below falls to the default branch, which only shows a
            // note that the report has no filters.
            ReportType = (ReportTypes)reportType.ID;

            // Without an ITreeForm ancestor the method returns before clearing, so filters from an
            // earlier report stay on screen.
            ITreeForm? form = this.FindParent<ITreeForm>();
            if (form == null)
            {
                return;
            }

            // Paired with the Finish in the finally block, so the loading state ends whether the
            // filters are built or an exception is caught.
            form.LongTask.Start(LongTaskType.LoadFilters);
            try
            {
                // Unsubscribes and removes the previous report's filters before new ones are
                // added, so old controls no longer forward their events.
                ClearRequestHolder();

                // Within each case the order of the Create calls sets the order of controls in the
                // holder's Children, which is also the order CollectFilterParams reads them in;
                // when two filters write the same key, the one added later wins.
                switch (ReportType)
                {
                    // These report types share a single alpha-numeric from/to text range filter.
                    case ReportTypes.DcdRawTransactions:
                    case ReportTypes.DcdSummaryTransactions:
                    case ReportTypes.DcdCardholderTransactions:
                    case ReportTypes.DcdDriverTransactions:
                    case ReportTypes.DcdControllerDiagnosticSummary:
                    case ReportTypes.DcdControllerDiagnosticDetails:
                    case ReportTypes.DcdFeeSummary:
                    case ReportTypes.DcdFeeDetails:
                    case ReportTypes.DcdSessionSchedule:
                    case ReportTypes.DcdAlarmSummary:
                    case ReportTypes.DcdTransactionTypeSummary:
                    case ReportTypes.DcdSupportedProtocols:
                    case ReportTypes.DcdControllerAlarmSummaryDetails:
                    case ReportTypes.DcdSystemAlarmsComprehensive:
                        CreateAlphaNumericFilter(values);
                        break;

                    // The form is passed to CreateTenantFilter as its ILongTask, and the tenant
                    // list is awaited before the text range filter is added below it.
                    case ReportTypes.CriticalControllerAlarms:
                    case ReportTypes.BadDemServerConfiguration:
                    case ReportTypes.DeviceInfo:
                    case ReportTypes.UnexpectedDevices:
                        await CreateTenantFilter(form, values);
                        CreateAlphaNumericFilter(values);
                        break;

                    case ReportTypes.PendingLabelChanges:
                        // The last argument names the key in values that holds the door IDs to
                        // preselect; Alarms and AlarmsOperators read DoorIDs instead.
                        await CreateTenantSiteDoorsFilter(form, values,"ObjectIDs");
                        break;

                    case ReportTypes.PresetMoves:
                        await CreateTenantControllerDoorFilter(form, values);
                        break;

                    case ReportTypes.AccessLevelAssignment:
                        await CreateCardholdersFilter(values);
                        CreateCardholderFieldsFilter(values);
                        break;

                    case ReportTypes.AccessLevelAssignmentCounts:
                        await CreateCardholdersFilter(values);
                        break;

                    case ReportTypes.AccessLevelAssignmentAnyCH:
                        CreateAlphaNumericFilter(values);
                        CreateCardholderGroupByFilter(values);
                        // The custom-fields filter is appended before its data is awaited, so it
                        // already sits below the group-by filter while loading.
                        await _CreateCardholderCustomFields(values);
                        break;

                    case ReportTypes.VisitorsOnsite:
                        await CreateVisitorsFilter(values);
                        break;

                    case ReportTypes.VisitorHistory:
                        CreateDateTimeRangeFilter(values);
                        await CreateVisitorsFilter(values);
                        break;

                    case ReportTypes.DcdSites:
                        CreateAlphaNumericFilter(values);
                        await CreateDCDSiteFilter(values);
                        break;

                    case ReportTypes.TimeSchedules:
                    case ReportTypes.TimeSchedulesDetailed:
                        CreateDateRangeFilter(values);
                        CreateCategoryFilter(values);
                        await CreateTenantControllersFilter(form, values);
                        CreateTextFilter(values);
                        break;

                    case ReportTypes.Schedule:
                        CreateSchedulerFilter(values);
                        break;

                    case ReportTypes.HardwareFirmwareStatus:
                        CreateGlogalHardwareTypeFilter(values);
                        CreateEnabledFilter(values, "RF.Enabled", "State");
                        break;

                    case ReportTypes.AccessLevels:
                        await CreateTenantFilter(form, values);
                        CreateCheckBoxFilter(values, "RF.Enabled", "Show only Access Levels without Doors and Floors");
                        CreateTextFilter(values);
                        break;

                    case ReportTypes.FloorPresets:
                        await CreateTenantFilter(form, values);
                        break;

                    case ReportTypes.AtmaSiteApTrees:
                    case ReportTypes.AtmaTreeParameters:
                        await CreateTenantAtmaSiteFilter(values);
                        break;

                    case ReportTypes.CHAccessLevels:
                        CreateAlphaNumericFilter(values);
                        CreateCardholderGroupByFilter(values);
                        CreateCardholderFieldsFilter(values);
                        break;

                    case ReportTypes.CHExceptions:
                        // This overload gives a two-state filter with the two labels passed here,
                        // stored under the key Active with false as its default.
                        CreateEnabledFilter(values, "Active", "Cards Active/Expired", "Active and unexpired", "Inactive or expired");
                        await CreateAccessLevelsFilter(values);
                        break;

                    case ReportTypes.CHPoints:
                        CreateEnabledFilter(values, "Active", "Cards Active/Expired", "Active and unexpired", "Inactive or expired");
                        await CreatePointFilter(values);
                        break;

                    case ReportTypes.Alarms:
                        CreateDateTimeRangeFilter(values);
                        await CreateTenantSiteDoorsFilter(form, values, "DoorIDs" );
                        await CreateCardholdersFilter(values);
                        break;

                    case ReportTypes.AlarmsOperators:
                        CreateDateTimeRangeFilter(values);
                        await CreateTenantSiteDoorsFilter(form, values, "DoorIDs");
                        break;

                    case ReportTypes.DoorDiagnostic:
                        CreateDateTimeRangeFilter(values);
                        // The doors list is limited to HardwareType.Lcm by setting the filter's
                        // HardwareType before its data loads.
                        await CreateDoorsFilter(values, HardwareType.Lcm);
                        break;

                    case ReportTypes.AtmaFiringLogs:
                        CreateDateTimeRangeFilter(values);
                        await CreateAtmaSitesFilter(values);
                        CreateTextFilter(values);
                        break;

                    case ReportTypes.HostElevatorBankExceptions:
                        CreateDateTimeRangeFilter(values);
                        await CreateElevatorsFilter(values);
                        break;

                    case ReportTypes.HostFloorExceptions:
                        CreateDateTimeRangeFilter(values);
                        await CreateFloorsFilter(values);
                        break;

                    case ReportTypes.ReadersExceptions:
                        CreateDateTimeRangeFilter(values);
                        await CreateCredentialCodeFilter(values);
                        break;

                    case ReportTypes.OperatorLogins:
                        CreateDateTimeRangeFilter(values);
                        await CreateOperatorsFilter(values);
                        break;

                    case ReportTypes.MusterTrController:
                        // isAllInclusiveOnly is passed to the DateTimeRangeFilter constructor; it
                        // has no effect when RelativeDateRanges is true.
                        CreateDateTimeRangeFilter(values, isAllInclusiveOnly: true);
                        await CreateMusterTracInOutDevices(values);
                        break;

                    case ReportTypes.MusterTracSummaryCrossControllers:
                    case ReportTypes.MusterTracDetailCrossControllers:
                        CreateDateTimeRangeFilter(values, isAllInclusiveOnly: true);
                        // The second argument becomes the parameter key in CollectFilterParams, so
                        // INandOUTRequired and GroupByCardholder are sent as booleans under those
                        // names.
                        CreateCheckBoxFilter(values, "INandOUTRequired", "IN and OUT are required");
                        CreateCheckBoxFilter(values, "GroupByCardholder", "Group by Cardholder");
                        CreateDepartmentsFilter(values);
                        await CreateMusterTracInOutDevices(values);
                        // includeAll true is set on the cardholder filter before its data loads.
                        await CreateCardholderFilter(values, includeAll: true);
                        break;

                    case ReportTypes.MusterTracInOutTimeStudy:
                    case ReportTypes.MusterTracApbConfig:
                        // A single date-time filter, or a relative range filter when
                        // RelativeDateRanges is set.
                        CreateDateTimeFilter(values);
                        await CreateMusterTracInOutDevices(values);
                        break;

                    case ReportTypes.MusterTracOvertimeSummary:
                        CreateDateFilter(values);
                        // The name Overtime is passed to the specified-range filter; its value is
                        // sent under the key SpecifiedDateRange.
                        CreateSpecifiedDateRangeFilter(values, "Overtime");
                        CreateDepartmentsFilter(values);
                        await CreateMusterTracInOutDevices(values);
                        break;

                    case ReportTypes.MusterTracDetailController:
                        CreateDateTimeRangeFilter(values, isAllInclusiveOnly: true);
                        CreateCheckBoxFilter(values, "INandOUTRequired", "IN and OUT are required");
                        await CreateMusterTracInOutDevices(values);
                        await CreateCardholderFilter(values, includeAll: false);
                        break;
                    case ReportTypes.CardholderInactivity:
                        // The defaults cover the last seven days; in relative mode they become an
                        // offset of defaultTo minus defaultFrom, about seven days, because the two
                        // DateTime.Now calls differ by a few ticks.
                        CreateDateTimeRangeFilter(values, isAllInclusiveOnly: true, defaultFrom: DateTime.Now.AddDays(-7), defaultTo: DateTime.Now);
                        CreateCardholderInactivityOptionsFilter(values);
                        break;
                    case ReportTypes.AuditConfigurationChanges:
                    {
                        await CreateTenantControllerDoorFilter(form, values);
                        break;
                    }
                    case ReportTypes.PresenceTracking:
                    {
                        await CreateTenantControllerDoorFilter(form, values);
                        await this.CreateCardholderFilter(values, includeAll: true);
                        break;
                    }
                    case ReportTypes.CardholderBadgesAPB:
                    {
                        await this.CreateCardholderFilter(values, includeAll: false);
                        break;
                    }
                    case ReportTypes.VmsAlarmsReport:
                    case ReportTypes.VmsAlarmHistoryReport:
                        {
                            CreateDateTimeRangeFilter(values);
                            break;
                        }
                    case ReportTypes.ParkingSessionList:
                        CreateDateTimeFilter(values);
                        await CreateParkingFilter(values);
                        break;

                    case ReportTypes.TimeSchedulesController:
                        await CreateTenantControllersFilter(form, values);
                        break;

                    // The placeholder TextBlock implements no filter interface, so
                    // CollectFilterParams returns an empty dictionary and ValidateReportFilters
                    // reports no error for these reports.
                    default:
                        // this report does not requre filters
                        ReportRequestHolder.Children.Add(new TextBlock
                        {
                            HorizontalAlignment = HorizontalAlignment.Center,
                            Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Gray),
                            Margin = new Thickness(0, 25, 0, 0),
                            Text = "This report does not have any filters",
                        });
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any failure while building or loading a filter is wrapped with a fixed message
                // and shown modally; filters added before the failure stay in the holder.
                new ErrorModalWindow(new Exception("Unable to initialize report filters", ex)).ShowDialog();
            }
            finally
            {
                // Runs on every path through the try, including after the error dialog has closed.
                form.LongTask.Finish(LongTaskType.LoadFilters);
            }
        }

        /// <summary>
        /// The control is resolved from the application's service provider and appended before its
        /// data loads; ObjectIDs from values become the preselected cardholders.
        /// </summary>
        private async Task CreateCardholdersFilter(Dictionary<string, string>? values)
        {
            var card = ((App)Application.Current).serviceProvider.GetService<Filters.CardholdersFilter>()!;
            AdviseAndAppend(card);
            var ids = ReportCommon.ReportFilterHelper.Instance.GetIntArray(values, "ObjectIDs");
            await card.LoadData(ids);
        }

        private async Task CreateVisitorsFilter(Dictionary<string, string>? values)
        {
            var card = ((App)Application.Current).serviceProvider.GetService<Filters.VisitorsFilter>()!;
            AdviseAndAppend(card);
            var ids = ReportCommon.ReportFilterHelper.Instance.GetIntArray(values, "ObjectIDs");
            await card.LoadData(ids);
        }

        /// <summary>
        /// The whole values dictionary is handed to the control, which reads its own device and
        /// group keys from it.
        /// </summary>
        private async Task CreateMusterTracInOutDevices(Dictionary<string, string>? values)
        {
            var card = ((App)Application.Current).serviceProvider.GetService<Filters.MusterTracInOutDevices>()!;
            AdviseAndAppend(card);
            await card.LoadData(values);
        }

        /// <summary>
        /// Restores tenant, controller and door from values; baseWindow goes to the filter's
        /// LoadData.
        /// </summary>
        private async Task CreateTenantControllerDoorFilter(ITreeForm? baseWindow, Dictionary<string, string>? values)
        {
            var tenantControllerFilter = ((App)Application.Current).serviceProvider.GetService<Filters.TenantControllerDoorFilter>()!;
            this.AdviseAndAppend(tenantControllerFilter);
            int? rht = ReportCommon.ReportFilterHelper.Instance.GetIntNullable(values, "ReportHardwareType");
            // When values has no ReportHardwareType, the number 1 is cast to HardwareType and
            // used; otherwise the saved number is cast as it stands.
            await tenantControllerFilter.LoadData(baseWindow, ReportCommon.ReportFilterHelper.Instance.GetIntNullable(values, "TenantID"), ReportCommon.ReportFilterHelper.Instance.GetIntNullable(values, "ControllerID"), ReportCommon.ReportFilterHelper.Instance.GetIntNullable(values, "DoorID"), (HardwareType?)(rht != null ? rht : 1));
        }

        /// <summary>
        /// Only children implementing IReportFilter were subscribed by AdviseAndAppend, so only
        /// they are unsubscribed; the placeholder TextBlock is just removed with the rest.
        /// </summary>
        public void ClearRequestHolder()
        {
            foreach (var filter in ReportRequestHolder.Children.OfType<GalleLin.ReportCommon.Filters.IReportFilter>())
            {
                filter.PropertyChanged -= Filter_PropertyChanged;
            }
            ReportRequestHolder.Children.Clear();
        }

        /// <summary>
        /// Precondition: f must implement ReportCommon.Filters.IReportFilter, or the cast throws
        /// after the control has already been added to the holder.
        /// </summary>
        private void AdviseAndAppend(Control f)
        {
            ReportRequestHolder.Children.Add(f);
            ((ReportCommon.Filters.IReportFilter)f).PropertyChanged += Filter_PropertyChanged;
        }

        private void CreateAlphaNumericFilter(Dictionary<string, string>? values)
        {
            // The from and to texts are restored from the TextFrom and TextTo keys that
            // CollectFilterParams writes for IAlphaNumericFilter.
            var filter = new Filters.AlphaNumericFilter(ReportCommon.ReportFilterHelper.Instance.GetString(values, "TextFrom"), ReportCommon.ReportFilterHelper.Instance.GetString(values, "TextTo"));

            AdviseAndAppend(filter);
        }

        /// <summary>
        /// TenantID defaults to -1 when values is null or has no such key.
        /// </summary>
        private async Task CreateTenantFilter(ILongTask longTask, Dictionary<string, string>? values)
        {
            var tenants = ((App)Application.Current).serviceProvider.GetService<Filters.TenantFilter>()!;
            AdviseAndAppend(tenants);
            await tenants.LoadTenants(longTask, ReportCommon.ReportFilterHelper.Instance.GetInt(values, "TenantID", -1));
        }

        /// <summary>
        /// ObjectIDsName picks which key of values supplies the preselected door IDs, while tenant
        /// and controller always come from TenantID and ControllerID.
        /// </summary>
        private async Task CreateTenantSiteDoorsFilter(ITreeForm baseWindow, Dictionary<string, string>? values, string ObjectIDsName)
        {
            var tenantSiteDoors = ((App)Application.Current).serviceProvider.GetService<Filters.TenantSiteDoorsFilter>()!;
            AdviseAndAppend(tenantSiteDoors);
            await tenantSiteDoors.LoadData(baseWindow, ReportCommon.ReportFilterHelper.Instance.GetIntNullable(values, "TenantID"), ReportCommon.ReportFilterHelper.Instance.GetIntNullable(values, "ControllerID"), ReportCommon.ReportFilterHelper.Instance.GetIntArray(values, ObjectIDsName));
        }

        /// <summary>
        /// The last LoadData argument is always null here.
        /// </summary>
        private async Task CreateTenantControllersFilter(ITreeForm baseWindow, Dictionary<string, string>? values)
        {
            var tenantController = ((App)Application.Current).serviceProvider.GetService<Filters.TenantControllerFilter>()!;
            AdviseAndAppend(tenantController);
            await tenantController.LoadData(baseWindow, ReportCommon.ReportFilterHelper.Instance.GetIntNullable(values, "TenantID"), ReportCommon.ReportFilterHelper.Instance.GetIntNullable(values, "ControllerID"), null);
        }

        /// <summary>
        /// Each child is tested against every filter interface in turn with independent ifs, so one
        /// control implementing several interfaces adds all their keys; shared keys such as
        /// TenantID, ControllerID, ReportHardwareType and GlobalHardwareType hold the value of the
        /// last child that wrote them. Also saves defaults as a side effect when RelativeDateRanges
        /// is false.
        /// </summary>
        public Dictionary<string, object?> CollectFilterParams()
        {
            // Keys compare without regard to case, so a filter name written as tenantid would
            // replace the TenantID entry rather than add a second one.
            var filters = new Dictionary<string, object?>(StringComparer.InvariantCultureIgnoreCase);
            foreach (var child in ReportRequestHolder.Children)
            {
                // Each block below copies a filter's current values under fixed parameter names;
                // ActivateFilters reads the same names back when values are restored.
                if (child is ReportCommon.Filters.IAccessLevelsFilter af)
                {
                    filters["AccessLevelIDs"] = af.AccessLevelIDs;
                }
                if (child is ReportCommon.Filters.IAlphaNumericFilter anf)
                {
                    filters["TextFrom"] = anf.From;
                    filters["TextTo"] = anf.To;
                }
                if (child is ReportCommon.Filters.ICardholderGroupByFilter cgf)
                {
                    filters["CardholderGroupBy"] = cgf.GroupBy;
                    filters["CardholderFilterBy"] = cgf.FilterBy;
                }
                if (child is ReportCommon.Filters.ICategoryFilter catf)
                {
                    filters["FilterCategory"] = catf.Category;
                }
                if (child is ReportCommon.Filters.ICredentialCodeFilter crf)
                {
                    filters["CredentialCodes"] = crf.CredentialCodes;
                }
                if (child is ReportCommon.Filters.IDateFilter dateFilter)
                {
                    filters["Date"] = dateFilter.Date;
                }
                if (child is ReportCommon.Filters.IDateTimeFilter dtf)
                {
                    filters["DateTime"] = dtf.DateTime;
                }
                if (child is ReportCommon.Filters.ISpecifiedDateRangeFilter sdrf)
                {
                    filters["SpecifiedDateRange"] = sdrf.DateRange;
                }
                if (child is ReportCommon.Filters.IDateRangeFilter drfilter)
                {
                    filters["DateRangeFrom"] = drfilter.DateFrom;
                    filters["DateRangeTo"] = drfilter.DateTo;
                }
                if (child is ReportCommon.Filters.IDateTimeRangeFilter dtrfilter)
                {
                    filters["DateTimeRangeFrom"] = dtrfilter.DateTimeFrom;
                    filters["DateTimeRangeTo"] = dtrfilter.DateTimeTo;
                    // Only absolute range filters set DateTimeRangeIsInclusive; the relative
                    // filter below writes its offset alone.
                    filters["DateTimeRangeIsInclusive"] = dtrfilter.IsInclusive;
                }
                // use Relative Values part of DateTimeRange Filter
                if (child is ReportCommon.Filters.IRelativeDateTimeRangeFilter rdtrfilter)
                {
                    // A relative filter contributes only DateTimeRangeOffset, so no
                    // DateTimeRangeFrom or DateTimeRangeTo entry exists unless a control also
                    // implements IDateTimeRangeFilter.
                    filters["DateTimeRangeOffset"] = rdtrfilter.Offset;
                }
                if (child is ReportCommon.Filters.IEnabledFilter ef)
                {
                    // The key is the name given when the filter was created, such as RF.Enabled or
                    // Active, and the value may be null for the three-state variant.
                    filters[ef.FilterName] = ef.Enabled;
                }
                if (child is ReportCommon.Filters.ICheckBoxFilter chck)
                {
                    // Check box values are keyed by their creation name too, such as
                    // INandOUTRequired or GroupByCardholder.
                    filters[chck.FilterName] = chck.Enabled;
                }
                if (child is ReportCommon.Filters.IGlobalHardwareTypeFilter gft)
                {
                    filters["GlobalHardwareType"] = gft.GlobalHardwareType;
                }
                if (child is ReportCommon.Filters.IObjectsFilter of)
                {
                    filters["ObjectIDs"] = of.IDs;
                    filters["ObjectNames"] = of.Names;
                }
                if (child is ReportCommon.Filters.IPointFilter pf)
                {
                    filters["DeviceId"] = pf.DeviceId;
                    filters["DeviceName"] = pf.DeviceName;
                    // A point filter writes ReportHardwareType and GlobalHardwareType, which
                    // replace any values written by earlier children under those keys.
                    filters["ReportHardwareType"] = pf.HardwareType;
                    filters["GlobalHardwareType"] = pf.GlobalHardwareType;
                    filters["SiteId"] = pf.SiteId;
                    filters["SiteName"] = pf.SiteName;
                }
                if (child is ReportCommon.Filters.ISchedulerFilter sf)
                {
                    filters["ScheduleEnabled"] = sf.Enabled;
                    filters["ScheduleTaskTypes"] = sf.ScheduleTaskType;
                    filters["ScheduleType"] = sf.ScheduleType;
                }
                if (child is ReportCommon.Filters.ITenantFilter tenf)
                {
                    filters["TenantID"] = tenf.TenantID;
                }
                if (child is ReportCommon.Filters.ITextFilter txf)
                {
                    filters["Text"] = txf.TextFileter;
                }
                if (child is ReportCommon.Filters.ICardholderFilter cf)
                {
                    filters["CardholderID"] = cf.CardholderID;
                }
                if (child is ReportCommon.Filters.IDepartmentsFilter df)
                {
                    filters["Departments"] = df.Departments;
                }
                if (child is ReportCommon.Filters.IMusterTracInOutDevices mtiod)
                {
                    filters["DevicesSource"] = mtiod.DevicesSource;
                    filters["InGroupID"] = mtiod.InDeviceGroup;
                    filters["OutGroupID"] = mtiod.OutDeviceGroup;
                    filters["InDevices"] = mtiod.InDevices;
                    filters["OutDevices"] = mtiod.OutDevices;

                    // With absolute dates, the current MusterTrac device choices are saved as
                    // defaults each time parameters are collected, which includes every Run.
                    if (!RelativeDateRanges)
                    {
                        var fd = new Filters.Models.MusterTracFilterDefaultValues(mtiod);
                        fd.Save();
                    }
                }
                if (child is ReportCommon.Filters.ICardholderInactivityOptionsFilter cioFilter)
                {
                    filters["ShowDisabledCards"] = cioFilter.ShowDisabledCards;
                    filters["ShowExpiredUsers"] = cioFilter.ShowExpiredUsers;
                    filters["ShowUsersWithoutCards"] = cioFilter.ShowUsersWithoutCards;
                }
                if (child is ReportCommon.Filters.ITenantControllerDoorFilter tcdFilter)
                {
                    filters["TenantID"] = tcdFilter.TenantID;
                    filters["ControllerID"] = tcdFilter.ControllerID;
                    filters["DoorID"] = tcdFilter.DoorID;
                    filters["ReportHardwareType"] = tcdFilter.HardwareType;
                }
                if (child is ReportCommon.Filters.ITenantSiteDoorsFilter tsdFilter)
                {
                    filters["TenantID"] = tsdFilter.TenantID;
                    filters["ControllerID"] = tsdFilter.ControllerID;
                    filters["DoorIDs"] = tsdFilter.DoorIDs;
                    filters["DoorNames"] = tsdFilter.DoorNames;
                }
                if (child is ReportCommon.Filters.ITenantAtmaSiteFilter tatmaFilter)
                {
                    filters["TenantID"] = tatmaFilter.TenantID;
                    filters["ControllerID"] = tatmaFilter.ControllerID;
                }
                if (child is ReportCommon.Filters.IComboBoxFilter cboxFilter)
                {
                    // The filter itself supplies the parameter key, so a combo box can write any
                    // name, including one used by another filter.
                    filters[cboxFilter.PropertyFilterName] = cboxFilter.ValueID;
                }
                if (child is ReportCommon.Filters.ITenantControllerFilter tsbf)
                {
                    // A negative tenant or controller ID is treated as no selection and left out,
                    // so an earlier child's value, if any, stays in the dictionary; for example
                    // TenantID -1 writes nothing.
                    if (tsbf.TenantID >= 0)
                    {
                        filters["TenantID"] = tsbf.TenantID;
                    }
                    if (tsbf.ControllerID >= 0)
                    {
                        filters["ControllerID"] = tsbf.ControllerID;
                    }
                }
                if (child is ReportCommon.Filters.ICardholderFieldsFilter cfFilter)
                {
                    filters["CardholderReportFieldsGroup"] = cfFilter.CardholderFieldsGroup;
                }
                if (child is ReportCommon.Filters.ICardholderCustomFieldsFilter cefFilter)
                {
                    filters["CardholderReportFieldSettings"] = cefFilter.FieldSettings;
                    // As with the MusterTrac devices, custom field settings are saved as defaults
                    // only in absolute-date mode.
                    if (!RelativeDateRanges)
                    {
                        var fd = new Filters.Models.CardholderCustomFilterDefaultValues(cefFilter);
                        fd.Save();
                    }
                }
            }

            return filters;
        }

        private void Filter_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // The event is re-raised with the filter as sender so listeners can tell which filter
            // changed.
            PropertyChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Returns true when at least one filter fails, so true means there is an error, and
        /// RunButton_Click stops on true.
        /// </summary>
        public bool ValidateReportFilters()
        {
            var error = false;
            foreach (var child in ReportRequestHolder.Children)
            {
                // There is no early exit, so every filter runs ValidateFilterValues even after one
                // has failed.
                if (child is ReportCommon.Filters.IReportFilter rf && !rf.ValidateFilterValues())
                {
                    error = true;
                }
            }

            return error;
        }

        /// <summary>
        /// DateTime.MinValue for both defaults means there is no default, leaving the filter's own
        /// initial range.
        /// </summary>
        private void CreateDateTimeRangeFilter(Dictionary<string, string>? values) => CreateDateTimeRangeFilter(values, false, DateTime.MinValue, DateTime.MinValue);
        private void CreateDateTimeRangeFilter(Dictionary<string, string>? values, bool isAllInclusiveOnly) => CreateDateTimeRangeFilter(values, isAllInclusiveOnly, DateTime.MinValue, DateTime.MinValue);
        private void CreateDateTimeRangeFilter(Dictionary<string, string>? values, bool isAllInclusiveOnly, DateTime defaultFrom, DateTime defaultTo)
        {
            // In relative mode the defaults become an offset: with both at MinValue it is
            // TimeSpan.Zero, which the relative filter treats as unset; CardholderInactivity's
            // defaults give about seven days.
            if (RelativeDateRanges)
            {
                this.CreateRelativeDateTimeRange(values, defaultTo - defaultFrom);
                return;
            }

            // isAllInclusiveOnly goes only to the constructor; what it limits is handled inside
            // DateTimeRangeFilter.
            var filter = new Filters.DateTimeRangeFilter(isAllInclusiveOnly);
            // For each end the saved value wins over the explicit default, which wins over the
            // filter's own initial value; MinValue from either source means that source is
            // missing.
            if (defaultFrom != DateTime.MinValue)
            {
                filter.DateTimeFrom = defaultFrom;
            }

            var from = ReportCommon.ReportFilterHelper.Instance.GetDateTime(values, "DateTimeRangeFrom");
            if (from != DateTime.MinValue)
            {
                filter.DateTimeFrom = from;
            }
            if (defaultTo != DateTime.MinValue)
            {
                filter.DateTimeTo = defaultTo;
            }
            var to = ReportCommon.ReportFilterHelper.Instance.GetDateTime(values, "DateTimeRangeTo");
            if (to != DateTime.MinValue)
            {
                filter.DateTimeTo = to;
            }

            // Appended after both ends are set, so the values are in place before
            // Filter_PropertyChanged is subscribed.
            this.AdviseAndAppend(filter);
        }

        /// <summary>
        /// Same precedence as the absolute range: a saved DateTimeRangeOffset replaces
        /// defaultOffset, and TimeSpan.Zero from either source counts as unset.
        /// </summary>
        private void CreateRelativeDateTimeRange(Dictionary<string, string>? values, TimeSpan defaultOffset)
        {
            var filter = new Filters.RelativeDateTimeRangeFilter();

            if (defaultOffset != TimeSpan.Zero)
            {
                filter.Offset = defaultOffset;
            }

            var offset = ReportCommon.ReportFilterHelper.Instance.GetTimeSpan(values, "DateTimeRangeOffset");
            if (offset != TimeSpan.Zero)
            {
                filter.Offset = offset;
            }

            this.AdviseAndAppend(filter);
        }

        /// <summary>
        /// Restores the preselected sites from ObjectIDs after appending the control, like the
        /// other list filters.
        /// </summary>
        public async Task CreateDCDSiteFilter(Dictionary<string, string>? values)
        {
            var card = ((App)Application.Current).serviceProvider.GetService<Filters.DCDSiteFilter>()!;
            this.AdviseAndAppend(card);
            var ids = ReportCommon.ReportFilterHelper.Instance.GetIntArray(values, "ObjectIDs");
            await card.LoadData(ids);
        }

        /// <summary>
        /// Used by the date-range and single date-time filters, which have no default offset.
        /// </summary>
        private void CreateRelativeDateTimeRange(Dictionary<string, string>? values) => this.CreateRelativeDateTimeRange(values, TimeSpan.Zero);

        private void CreateDateRangeFilter(Dictionary<string, string>? values)
        {
            // Relative mode replaces the date range with a relative range filter whose only
            // default comes from values.
            if (RelativeDateRanges)
            {
                this.CreateRelativeDateTimeRange(values);
                return;
            }

            var from = ReportCommon.ReportFilterHelper.Instance.GetDateTime(values, "DateRangeFrom");
            var to = ReportCommon.ReportFilterHelper.Instance.GetDateTime(values, "DateRangeTo");
            Filters.DateRangeFilter filter;

            // Both ends must be saved for them to be restored; if either is missing both are
            // dropped and the filter starts at its own default range.
            if (from == DateTime.MinValue || to == DateTime.MinValue)
            {
                filter = new Filters.DateRangeFilter();
            }
            else
            {
                filter = new Filters.DateRangeFilter(from, to);
            }
            this.AdviseAndAppend(filter);
        }

        private void CreateCategoryFilter(Dictionary<string, string>? values)
        {
            // FilterCategory.Card is used when the key is missing or values is null.
            var filter = new Filters.CategoryFilter(ReportCommon.ReportFilterHelper.Instance.GetEnum(values, "FilterCategory", FilterCategory.Card));
            this.AdviseAndAppend(filter);
        }

        private void CreateTextFilter(Dictionary<string, string>? values)
        {
            var filter = new Filters.TextFilter(ReportCommon.ReportFilterHelper.Instance.GetString(values, "Text"));

            this.AdviseAndAppend(filter);
        }

        private void CreateDepartmentsFilter(Dictionary<string, string>? values)
        {
            // Data is loaded before the control is appended, and the call's result is not awaited.
            var filter = ((App)Application.Current).serviceProvider.GetService<DepartmentsFilter>()!;
            filter.LoadData(ReportCommon.ReportFilterHelper.Instance.GetIntArray(values, "Departments"));

            this.AdviseAndAppend(filter);
        }

        private void CreateSchedulerFilter(Dictionary<string, string>? values)
        {
            // Left null unless the key exists, so a missing type stays distinct from TimeSchedule,
            // which is only GetEnum's fallback when a saved value exists.
            ScheduleType? scheduleType = null;
            if (values?.ContainsKey("ScheduleType") == true)
            {
                scheduleType= ReportCommon.ReportFilterHelper.Instance.GetEnum(values, "ScheduleType", ScheduleType.TimeSchedule);
            }
            // Task types, schedule type and a nullable enabled flag with a null default are passed
            // together to the constructor.
            var filter = new Filters.SchedulerFilter(ReportCommon.ReportFilterHelper.Instance.GetScheduleTaskTypeArray(values, "ScheduleTaskTypes"), scheduleType, ReportCommon.ReportFilterHelper.Instance.GetBoolNullable(values, "ScheduleEnabled", null));

            this.AdviseAndAppend(filter);
        }

        private void CreateGlogalHardwareTypeFilter(Dictionary<string, string>? values)
        {
            // GlobalHardwareType.Unknown is the fallback when nothing was saved.
            var filter = new Filters.GlogalHardwareTypeFilter(ReportCommon.ReportFilterHelper.Instance.GetEnum(values, "GlobalHardwareType", GlobalHardwareType.Unknown));

            this.AdviseAndAppend(filter);
        }

        /// <summary>
        /// Three-state variant: a missing value gives null, so the filter can start with neither
        /// state chosen.
        /// </summary>
        private void CreateEnabledFilter(Dictionary<string, string>? values, string name, string displayName)
        {
            var filter = new Filters.EnabledFilter(name, displayName, ReportCommon.ReportFilterHelper.Instance.GetBoolNullable(values, name, null));

            this.AdviseAndAppend(filter);
        }

        /// <summary>
        /// Two-state variant with custom labels for true and false; a missing value gives false.
        /// </summary>
        private void CreateEnabledFilter(Dictionary<string, string>? values, string name, string displayName, string trueDisplayName, string falseDisplayName)
        {
            var filter = new Filters.EnabledFilter(name, displayName, trueDisplayName, falseDisplayName, ReportCommon.ReportFilterHelper.Instance.GetBool(values, name, false));

            this.AdviseAndAppend(filter);
        }

        /// <summary>
        /// name is both the key read from values and the key CollectFilterParams writes; a missing
        /// value leaves the box unchecked.
        /// </summary>
        private void CreateCheckBoxFilter(Dictionary<string, string>? values, string name, string checkName)
        {
            var filter = new Filters.CheckBoxFilter(name, checkName, ReportCommon.ReportFilterHelper.Instance.GetBool(values, name, false));

            this.AdviseAndAppend(filter);
        }

        /// <summary>
        /// CardholderReportFieldsGroup.None is the fallback when no group was saved.
        /// </summary>
        private void CreateCardholderFieldsFilter(Dictionary<string, string>? values)
        {
            var filter = new Filters.CardholderFieldsFilter(ReportCommon.ReportFilterHelper.Instance.GetEnum(values, "CardholderReportFieldsGroup", ReportCommon.Models.CardholderReportFieldsGroup.None));

            this.AdviseAndAppend(filter);
        }

        /// <summary>
        /// The whole values dictionary goes to the filter, which reads its own field settings from
        /// it.
        /// </summary>
        private async Task _CreateCardholderCustomFields(Dictionary<string, string>? values)
        {
            var filter = ((App)Application.Current).serviceProvider.GetService<Filters.CardholderCustomFieldsFilter>()!;
            this.AdviseAndAppend(filter);
            await filter.LoadData(values);
        }

        private async Task CreateTenantAtmaSiteFilter(Dictionary<string, string>? values)
        {
            var tenantAtmaSite = ((App)Application.Current).serviceProvider.GetService<Filters.TenantAtmaSiteFilter>()!;
            this.AdviseAndAppend(tenantAtmaSite);
            // Tenant and controller are restored as nullable values, so a missing key stays null
            // rather than a sentinel number.
            await tenantAtmaSite.LoadData(ReportCommon.ReportFilterHelper.Instance.GetIntNullable(values, "TenantID"), ReportCommon.ReportFilterHelper.Instance.GetIntNullable(values, "ControllerID"));
        }

        private void CreateCardholderGroupByFilter(Dictionary<string, string>? values)
        {
            var filter = ((App)Application.Current).serviceProvider.GetService<Filters.CardholderGroupByFilter>()!;
            this.AdviseAndAppend(filter);
            // Appended before loading; group-by falls back to Cardholder, and the filter-by ID
            // stays null when missing. LoadData's result is not awaited.
            filter.LoadData(ReportCommon.ReportFilterHelper.Instance.GetEnum(values, "CardholderGroupBy", ClientCommon.CardholderGroupBy.Cardholder), ReportCommon.ReportFilterHelper.Instance.GetIntNullable(values, "CardholderFilterBy"));
        }

        /// <summary>
        /// Restores the saved AccessLevelIDs after the control is appended.
        /// </summary>
        public async Task CreateAccessLevelsFilter(Dictionary<string, string>? values)
        {
            var accessLevel = ((App)Application.Current).serviceProvider.GetService<Filters.AccessLevelsFilter>()!;
            this.AdviseAndAppend(accessLevel);
            await accessLevel.LoadAccessLevels(ReportCommon.ReportFilterHelper.Instance.GetIntArray(values, "AccessLevelIDs"));
        }

        private async Task CreatePointFilter(Dictionary<string, string>? values)
        {
            var point = ((App)Application.Current).serviceProvider.GetService<Filters.PointFilter>()!;
            this.AdviseAndAppend(point);
            // A saved Unknown is replaced with Controller, so a missing key and an Unknown value
            // both give Controller.
            var rht = ReportCommon.ReportFilterHelper.Instance.GetEnum(values, "ReportHardwareType", HardwareType.Controller);
            if (rht == HardwareType.Unknown)
            {
                rht = HardwareType.Controller;
            }
            // Likewise both a missing value and Unknown give GlobalHardwareType.Virtual.
            var ght = ReportCommon.ReportFilterHelper.Instance.GetEnum(values, "GlobalHardwareType", GlobalHardwareType.Virtual);
            if (ght == GlobalHardwareType.Unknown)
            {
                ght = GlobalHardwareType.Virtual;
            }
            // Site and device are optional, and the sites are loaded for the chosen hardware
            // types.
            await point.LoadSites(rht, ght, ReportCommon.ReportFilterHelper.Instance.GetIntNullable(values, "SiteId"), ReportCommon.ReportFilterHelper.Instance.GetIntNullable(values, "DeviceId"));
        }

        private async Task CreateDoorsFilter(Dictionary<string, string>? values, HardwareType hardwareType)
        {
            var door = ((App)Application.Current).serviceProvider.GetService<Filters.DoorsFilter>()!;
            // Set before the data loads, so the list is built for that hardware type.
            door.HardwareType = hardwareType;
            this.AdviseAndAppend(door);
            await door.LoadData(ReportCommon.ReportFilterHelper.Instance.GetIntArray(values, "ObjectIDs"));
        }

        private async Task CreateAtmaSitesFilter(Dictionary<string, string>? values)
        {
            var card = ((App)Application.Current).serviceProvider.GetService<Filters.AtmaSitesFilter>()!;
            this.AdviseAndAppend(card);
            await card.LoadData(ReportCommon.ReportFilterHelper.Instance.GetIntArray(values, "ObjectIDs"));
        }

        public async Task CreateElevatorsFilter(Dictionary<string, string>? values)
        {
            var card = ((App)Application.Current).serviceProvider.GetService<Filters.ElevatorsFilter>()!;
            this.AdviseAndAppend(card);
            await card.LoadData(ReportCommon.ReportFilterHelper.Instance.GetIntArray(values, "ObjectIDs"));
        }

        public async Task CreateFloorsFilter(Dictionary<string, string>? values)
        {
            var card = ((App)Application.Current).serviceProvider.GetService<Filters.FloorsFilter>()!;
            this.AdviseAndAppend(card);
            await card.LoadData(ReportCommon.ReportFilterHelper.Instance.GetIntArray(values, "ObjectIDs"));
        }

        private async Task CreateCredentialCodeFilter(Dictionary<string, string>? values)
        {
            var card = ((App)Application.Current).serviceProvider.GetService<Filters.CredentialCodeFilter>()!;
            this.AdviseAndAppend(card);
            // Saved credential codes come from CredentialCodes; the second argument is always null
            // here.
            await card.LoadCardFormats(ReportCommon.ReportFilterHelper.Instance.GetCredentialCodes(values, "CredentialCodes"), null);
        }

        private async Task CreateOperatorsFilter(Dictionary<string, string>? values)
        {
            var card = ((App)Application.Current).serviceProvider.GetService<Filters.OperatorsFilter>()!;
            this.AdviseAndAppend(card);
            await card.LoadData(ReportCommon.ReportFilterHelper.Instance.GetIntArray(values, "ObjectIDs"));
        }

        private void CreateCardholderInactivityOptionsFilter(Dictionary<string, string>? values)
        {
            // Each option defaults to false when values has no entry, matching the three keys
            // CollectFilterParams writes.
            var o = new Filters.CardholderInactivityOptionsFilter(
                showDisabledCards: ReportCommon.ReportFilterHelper.Instance.GetBool(values, "ShowDisabledCards", false),
                showExpiredUsers: ReportCommon.ReportFilterHelper.Instance.GetBool(values, "ShowExpiredUsers", false),
                showUsersWithoutCards: ReportCommon.ReportFilterHelper.Instance.GetBool(values, "ShowUsersWithoutCards", false));
    
            this.AdviseAndAppend(o);
        }

        /// <summary>
        /// IncludeAll is set before loading; a missing CardholderID gives 0.
        /// </summary>
        private async Task CreateCardholderFilter(Dictionary<string, string>? values, bool includeAll = false)
        {
            var card = ((App)Application.Current).serviceProvider.GetService<Filters.CardholderFilter>()!;
            card.IncludeAll = includeAll;
            this.AdviseAndAppend(card);
            await card.LoadData(ReportCommon.ReportFilterHelper.Instance.GetInt(values, "CardholderID", 0));
        }

        /// <summary>
        /// The overload passes MinValue, so the saved DateTime value, if any, is used.
        /// </summary>
        private void CreateDateTimeFilter(Dictionary<string, string>? values) => CreateDateTimeFilter(values, DateTime.MinValue);
        /// <summary>
        /// Here an explicit defaultValue wins over the saved DateTime value, the reverse of the
        /// date-time range filter's precedence.
        /// </summary>
        private void CreateDateTimeFilter(Dictionary<string, string>? values, DateTime defaultValue)
        {
            // Relative mode turns even this single date-time request into a relative range filter
            // with no default offset.
            if (RelativeDateRanges)
            {
                this.CreateRelativeDateTimeRange(values);
                return;
            }

            if (defaultValue == DateTime.MinValue)
            {
                defaultValue = ReportCommon.ReportFilterHelper.Instance.GetDateTime(values, "DateTime");
            }
            // With no default and no saved value, the parameterless constructor leaves the date
            // and time to the filter itself.
            var filter = defaultValue == DateTime.MinValue ? new Filters.DateTimeFilter() : new Filters.DateTimeFilter(defaultValue);

            this.AdviseAndAppend(filter);
        }

        private void CreateDateFilter(Dictionary<string, string>? values)
        {
            // Not affected by RelativeDateRanges; a missing Date gives the parameterless
            // DateFilter.
            var _datetime = ReportCommon.ReportFilterHelper.Instance.GetDateTime(values, "Date");
            var filter = _datetime == DateTime.MinValue ? new Filters.DateFilter() : new Filters.DateFilter(_datetime);

            this.AdviseAndAppend(filter);
        }

        private void CreateSpecifiedDateRangeFilter(Dictionary<string, string>? values, string name)
        {
            // name is passed as the filter's name; the saved span comes from SpecifiedDateRange,
            // and a missing key gives whatever GetTimeSpan returns.
            var filter = new Filters.SpecifiedDateRangeFilter(name, ReportCommon.ReportFilterHelper.Instance.GetTimeSpan(values, "SpecifiedDateRange"));

            this.AdviseAndAppend(filter);
        }

        private async Task CreateParkingFilter(Dictionary<string, string>? values)
        {
            // Constructed directly rather than resolved from the service provider; the saved
            // Parking value defaults to -1.
            var filter = new Filters.ParkingFilter();

            this.AdviseAndAppend(filter);
            await filter.Load(ReportCommon.ReportFilterHelper.Instance.GetInt(values, "Parking", -1));
        }

        /// <summary>
        /// Decides whether the form acts as a scheduled-task editor or as a plain report runner.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            ITreeForm? form = this.FindParent<ITreeForm>();
            if (form == null)
            {
                return;
            }

            // Exactly one list item that is a TreeFormElement with a ScheduledTasksCache leaves
            // the form's own buttons alone; any other list shows the Run button instead.
            if (form.RootTreeFormListControl.Items.Count == 1
                && form.RootTreeFormListControl.Items[0] is GalleLin.Ultra.Models.TreeFormElement tf
                && (tf.Cache is ScheduledTasksCache))
            {
            }
            else
            {
                // not sceduled task
                form.DeleteButtonControl.Visibility = Visibility.Collapsed;
                // Delete, Cancel, New and Save are hidden together, leaving Run as the action for
                // a plain report.
                form.CancelButtonControl.Visibility = Visibility.Collapsed;
                form.NewButtonControl.Visibility = Visibility.Collapsed;
                form.SaveButtonControl.Visibility = Visibility.Collapsed;

                if (runButton == null)
                {
                    runButton = new Button();
                    runButton.Content = "Run";
                    runButton.Click += this.RunButton_Click;
                    runButton.MinWidth = 80;
                    runButton.Margin = new Thickness(0, 0, 5, 0);
                    // Inserted at index 0, so Run comes before the buttons already in the bottom
                    // panel.
                    form.BottomButtonsStackPanel.Children.Insert(0, runButton);
                }
            }
        }

        /// <summary>
        /// Runs the selected report with the current filter values; each guard returns before the
        /// Rendering busy state starts.
        /// </summary>
        private void RunButton_Click(object sender, RoutedEventArgs e)
        {
            ITreeForm? baseWindow = this.FindParent<ITreeForm>();
            if (baseWindow == null)
            {
                return;
            }

            if (SelectedReportType == null)
            {
                return;
            }

            // true from ValidateReportFilters means at least one filter failed, so the report is
            // not run.
            if (this.ValidateReportFilters())
            {
                return;
            }

            // The busy state starts here; the Finish call is in RunSelectedReport's finally block.
            baseWindow.LongTask.Start(LongTaskType.Rendering);
            // Values are read on the UI thread at click time, before the deferred run, and any
            // defaults are saved at this moment.
            var filters = this.CollectFilterParams();
            // Queued at ContextIdle, below render priority, so pending layout and rendering run
            // first; the extra 200 ms delay comes before the report call.
            this.Dispatcher.BeginInvoke(async () =>
            {
                await Task.Delay(200);
                await this.RunSelectedReport(filters);
            }, System.Windows.Threading.DispatcherPriority.ContextIdle);
        }

        /// <summary>
        /// async void, since it handles an event; only a ReportType data context builds filters,
        /// and always with no saved values, so each filter starts at its default.
        /// </summary>
        private async void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ITreeForm? form = this.FindParent<ITreeForm>();
            if (form == null)
            {
                return;
            }

            ClientCommon.WebServiceModels.Reports.ReportType? reportType = e.NewValue as ClientCommon.WebServiceModels.Reports.ReportType;
            if (reportType != null)
            {
                // Exceptions while building filters are caught and shown inside ActivateFilters.
                await this.ActivateFilters(reportType);
            }
        }

        /// <summary>
        /// Passes the collected parameters to the hosting window's RunReport and maps its
        /// exceptions to dialogs.
        /// </summary>
        private async Task RunSelectedReport(Dictionary<string, object?> filters)
        {
            ITreeForm? treeForm = this.FindParent<ITreeForm>();
            if (treeForm == null)
            {
                return;
            }

            if (SelectedReportType == null)
            {
                return;
            }

            // The window owning this control is used both to run the report and as owner of the
            // message boxes.
            Window? window = Window.GetWindow(this);

            try
            {
                await window.RunReport(SelectedReportType, filters);
            }
            catch (NotImplementedException nix)
            {
                // The title is the name of the report selected in the form's list, or Report
                // execution when none is selected; the exception's own message is the text.
                ThemedMessageBox.Show(((treeForm.DevicesList.SelectedItem as ClientCommon.WebServiceModels.Reports.ReportType)?.Name ?? "Report execution"), nix.Message, System.Windows.MessageBoxButton.OK, MessageBoxResult.OK,
                      new ThemedMessageBoxParameters(MessageBoxImage.Information, false)
                      {
                          Owner = window,
                          ShowActivated = true,
                          AllowTextSelection = true,
                          WindowStartupLocation = WindowStartupLocation.CenterOwner,
                      });
            }
            catch (ReportCommon.NoDataAvailableException)
            {
                // Ends the busy state before the warning box appears; the finally block calls
                // Finish again afterwards.
                treeForm.LongTask.Finish(LongTaskType.Rendering);
                ThemedMessageBox.Show(((treeForm.DevicesList.SelectedItem as ClientCommon.WebServiceModels.Reports.ReportType)?.Name ?? "Report execution"), String.Format("No data available for report \"{0}\"", SelectedReportType.Name), System.Windows.MessageBoxButton.OK, MessageBoxResult.OK,
                      new ThemedMessageBoxParameters(MessageBoxImage.Warning, false)
                      {
                          Owner = window,
                          ShowActivated = true,
                          AllowTextSelection = true,
                          WindowStartupLocation = WindowStartupLocation.CenterOwner,
                      });
            }
            catch (Exception ex)
            {
                // Any other failure is shown in the error window without a wrapping message.
                new ErrorModalWindow(ex).ShowDialog();
            }
            finally
            {
                // Ends the Rendering busy state on every path through the try, including after
                // each dialog closes.
                treeForm.LongTask.Finish(LongTaskType.Rendering);
            }
        }
    }
}
