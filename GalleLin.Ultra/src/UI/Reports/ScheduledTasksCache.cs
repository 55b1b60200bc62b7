/*
 * Backs the report schedule screens: it deletes a schedule after the user confirms, loads and
 * filters the list of report schedules, saves edits, and fills the editor's list of report types.
 * Server calls are wrapped in form.LongTask Start/Finish pairs, and failures are shown through
 * HttpExceptionParcer. The report type list is kept in ReportsCache between calls. It is reloaded
 * only while that property is null or empty, and it is reset to null after a failed load so the
 * next call tries again. Save and preload do nothing unless the form's content is a
 * ScheduleReports editor.
 */
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.Reports;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Ultra.Business.Interfaces.Reports;
using GalleLin.Ultra.Business.Interfaces.Settings;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels.Settings.Schedules;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Net.Http;
using System.Windows.Controls;
using System.Windows.Data;
using IClientSchedules = GalleLin.Ultra.Interfaces.ServerClient.Settings.ISchedules;

namespace GalleLin.Ultra.UI.Reports {
    class ScheduledTasksCache : CacheBase {
        /// <summary>
        /// Identifies the long operation the form is tracking; Start and Finish are called with the
        /// same value.
        /// </summary>
        public enum LongTaskType {
            DeleteSchedules,
            LoadReports,
        }

        private readonly IServiceProvider _ServiceProvider;
        private readonly ISchedules _SchedulesBusiness;
        private readonly IClientSchedules _Schedules;

        public ObservableCollection<ScheduledTask> ScheduledTaskCache { get; private set; }
        public ObservableCollection<ReportType> ReportsCache { get; set; }

        public ScheduledTasksCache(GlobalData globalData, IServiceProvider serviceProvider, ISchedules schedulesBusiness, IClientSchedules schedules)
        : base(globalData) {
            ScheduledTaskCache = new ObservableCollection<ScheduledTask>();
            _ServiceProvider = serviceProvider;
            _SchedulesBusiness = schedulesBusiness;
            _Schedules = schedules;
        }

        public async Task<bool> Schedules_Delete(ITreeForm form, IBaseClass data) {
            // Yes is the default button. Any answer other than Yes returns false before the server
            // is contacted. The dialog is owned by and centered on the window holding the form
            // content.
            if ( ThemedMessageBox.Show("Schedule deleting...",
                    "Do you really want to delete current schedule?",
                    System.Windows.MessageBoxButton.YesNo,
                    System.Windows.MessageBoxResult.Yes,
                    new ThemedMessageBoxParameters(System.Windows.MessageBoxImage.Question, false) {
                        Owner = System.Windows.Window.GetWindow(form.ContentHolder),
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner
                    }
                    ) != System.Windows.MessageBoxResult.Yes ) {
                return false;
            }
            form.LongTask.Start(LongTaskType.DeleteSchedules);
            try {
                // The server delete runs first, so the local list loses the item only after the
                // delete succeeds.
                await _Schedules.Delete(data.ID);
                globalData.Cache.Get<ScheduledTask>().Remove((ScheduledTask)data);
                form.LongTask.Finish(LongTaskType.DeleteSchedules);
            } catch ( Exception e ) {
                // Finish is repeated here so the long-task marker is cleared on failure too; the
                // error is shown and reported to the caller as false.
                form.LongTask.Finish(LongTaskType.DeleteSchedules);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, e);
                return false;
            }
            return true;
        }

        public async Task ReportSchedules_GetList(ITreeForm form) {
            form.ItemsSortedSourceSorceCompletelySet = false;
            // The returned collection becomes the source. The filter below keeps only report
            // schedules, even if other task types are present.
            form.ItemsSortedSource.Source = await _SchedulesBusiness.LoadSchedules(form, ScheduleTaskType.Reports);
            ListCollectionView collectionView = ( ListCollectionView )form.ItemsSortedSource.View;
            collectionView.Filter = o => (o is ScheduledTask st) && st.TaskType == ScheduleTaskType.Reports;
            // Setting CustomSort replaces any SortDescriptions on the view, so name ordering comes
            // from ByNameSorter.
            collectionView.CustomSort = new ByNameSorter();
            form.RefreshItemSorting();
            form.ItemsSortedSourceSorceCompletelySet = true;
        }

        public Task<bool> ReportSchedules_Save(ITreeForm form, IBaseClass data) {
            if ( (form.ContentHolder.Content as ScheduleReports) is not ScheduleReports scheduleReports ) return Task.FromResult(false);
            // The editor's data context is updated before data is type-checked, so this happens
            // even when the method then returns false.
            scheduleReports.UpdgradeDataContext();
            if ( (object)data is not ReportSchedule reportSchedule ) return Task.FromResult(false);
            // Forcing the task type to Reports means the saved schedule passes the list filter in
            // ReportSchedules_GetList.
            reportSchedule.TaskType = ScheduleTaskType.Reports;
            return _SchedulesBusiness.Save(form, reportSchedule);
        }

        public async Task Reports_PreLoadCache(ITreeForm form) {
            if ( (form.ContentHolder.Content as ScheduleReports) is not ScheduleReports scheduleReports ) return;
            // A non-empty cached list is reused without a server call, and only the binding and
            // sorting below run again.
            if ( ReportsCache == null || ReportsCache.Count == 0 ) {
                form.LongTask.Start(LongTaskType.LoadReports);
                try {
                    ObservableCollection<ReportType> col = await _ServiceProvider.GetService<IReportTypes>().GetList(form.ContentHolder, null);
                    //excluded reports
                    HashSet<int> excludeReports = new HashSet<int>(Enum.GetValues<ReportTypes>().Where(x => AttributeHelper.IsNotImplemented(x)).Select(x => ( int )x));
                    UserRight userRoghts = globalData?.OperatorRights?.OperatorRights?.FirstOrDefault(x => x.Page == UIInterface.ReportsAndStatistics);
                    bool reportTaskAssignmentAvailable = globalData?.License.OptionalFeatures.Any(x => x.Feature == OptionalFeatures.ReportTaskAssignment && x.IsEnabled) == true;
                    // When the operator has no rights entry for the reports page, has view-only
                    // rights, or lacks an enabled ReportTaskAssignment license feature, a fixed
                    // set of eight report IDs is also excluded.
                    if ( userRoghts == null || userRoghts.Right == Rights.ViewOnly || !reportTaskAssignmentAvailable ) {
                        excludeReports.Add(45);
                        excludeReports.Add(46);
                        excludeReports.Add(47);
                        excludeReports.Add(48);
                        excludeReports.Add(49);
                        excludeReports.Add(50);
                        excludeReports.Add(51);
                        excludeReports.Add(52);
                    }
                    // Filtering is by ID. For example, server IDs 10, 45 and 60 with the
                    // restriction above leave 10 and 60, assuming neither of those is marked not
                    // implemented.
                    ReportsCache = new ObservableCollection<ReportType>(col.Where(r => !excludeReports.Contains(r.ID)));
                } catch ( Exception ex ) {
                    // Null forces a reload on the next call; meanwhile the editor's list is bound
                    // to null.
                    ReportsCache = null;
                    HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                }
                // This runs after both the success and failure paths, because the catch does not
                // rethrow.
                form.LongTask.Finish(LongTaskType.LoadReports);
            }
            // The binding is reapplied on every call, so a new editor instance also gets the
            // cached list, sorted by the Name property.
            scheduleReports.ReportsListSource.Source = ReportsCache;
            ListCollectionView collectionView = ( ListCollectionView )scheduleReports.ReportsListSource.View;
            collectionView.SortDescriptions.Clear();
            collectionView.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
        }
    }
}
