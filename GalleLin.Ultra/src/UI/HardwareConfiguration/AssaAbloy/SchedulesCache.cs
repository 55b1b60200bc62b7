/*
 * Loads, validates, saves and deletes AssaAbloySchedule items kept in the shared globalData cache,
 * and binds them to a tree form's sorted item source and tenant filter. Each server call goes
 * through either DataReceiverHelper or the injected schedules service. In Save, CheckEnableDelete
 * and Delete, form.LongTask is started before the request and finished on both the success and
 * failure paths, so the busy state is cleared. PreLoadCache fills the tenant list that
 * FilterSchedulesByTenant matches against, and GetItems fills the schedules. CheckEnableDelete
 * only asks for confirmation and returns true on Yes, while Delete does no prompting of its own.
 */
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.AssaAbloy;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.AssaAbloy;
using GalleLin.Ultra.Models;
using IBaseClass = GalleLin.ClientCommon.WebServiceModels.Interfaces.IBaseClass;

namespace GalleLin.Ultra.UI.HardwareConfiguration.AssaAbloy
{
    public class SchedulesCache : CacheBase
    {
        private readonly ILoggerAdapter<SchedulesCache> logger;
        private readonly ISchedules schedules;


        public SchedulesCache(GlobalData globalData, ILoggerAdapter<SchedulesCache> logger, ISchedules schedules) : base(globalData)
        {
            this.logger = logger;
            this.schedules = schedules;
        }

        internal async Task PreLoadCache(ITreeForm form)
        {
            // Tenants load only when the form hosts a Schedules control; any other content returns
            // without loading anything.
            if (((ContentControl)form.ContentHolder).Content is not Schedules control)
                return;
            var tennats = ((App)Application.Current).serviceProvider.GetRequiredService<ITenants>();
            await DataReceiverHelper.GetServerData(this, form, globalData, () => tennats.Get(form.ContentHolder, form));
            // Binds the cached tenants once the server call has had a chance to fill them, and the
            // ByNameSorter then orders the view by name.
            control.TenantListSource.Source = globalData.Cache.Get<Tenant>();
            ((System.Windows.Data.ListCollectionView)control.TenantListSource.View).CustomSort = new ByNameSorter();
            await form.SetFilterBySource(globalData.Cache.Get<Tenant>());
        }

        internal async Task GetItems(ITreeForm form)
        {
            var list = ((App)Application.Current).serviceProvider.GetRequiredService<GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.AssaAbloy.ISchedules>();
            await DataReceiverHelper.GetServerData(this, form, globalData, () => list.GetList(form.ContentHolder, form));
            // The flag is cleared before the source is swapped and set again only after the custom
            // sort is applied, so anything reading it can tell the view is being rebuilt.
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = globalData.Cache.Get<AssaAbloySchedule>();
            ((System.Windows.Data.ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
            form.ItemsSortedSourceSorceCompletelySet = true;
        }

        internal async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            // This local shares the class name and holds the cached schedule list that a new item
            // is appended to.
            var SchedulesCache = globalData.Cache.Get<AssaAbloySchedule>();
            var ctrl = (AssaAbloySchedule)data;
            string checkMessage = string.Empty;
            // The name check ignores case and skips the schedule itself by ID. For example,
            // renaming "Night" to "night" on the same schedule passes, but a second schedule named
            // "NIGHT" is rejected.
            if (SchedulesCache.Any(x => x.Name.ToLower() == ctrl.Name.ToLower() && x.ID != ctrl.ID))
                checkMessage = $"Schedule with name '{ctrl.Name}' already exists";
            if (!string.IsNullOrEmpty(checkMessage))
            {
                ThemedMessageBox.Show("Schedule validation", checkMessage, MessageBoxButton.OK, MessageBoxResult.OK,
                    new ThemedMessageBoxParameters(MessageBoxImage.Error, false) { Owner = Window.GetWindow(form.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
                return false;
            }

            form.LongTask.Start(LongTaskType.SaveSchedule);
            try
            {
                // int.MaxValue marks an unsaved schedule. The server's returned ID replaces it,
                // and the item is added to the cache only in this branch, because an updated item
                // is already there.
                if (ctrl.ID == int.MaxValue)
                {
                    ctrl.ID = await schedules.Add(ctrl);
                    ctrl.IsFullObject = true;
                    SchedulesCache.Add(ctrl);
                }
                else
                {
                    await schedules.Update(ctrl);
                }
                // Commits the current values and opens a new edit session, so the object stays
                // editable after the save.
                ctrl.EndEdit();
                ctrl.BeginEdit();
            }
            catch (Exception ex)
            {
                // Finishing here as well as after the try keeps a failed request from leaving the
                // busy task running. Returning false tells the caller that nothing was saved.
                form.LongTask.Finish(LongTaskType.SaveSchedule);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex, null);
                return false;
            }
            form.LongTask.Finish(LongTaskType.SaveSchedule);
            return true;

        }

        /// <summary>
        /// Non-schedule or non-tenant inputs, and nulls, return true so those rows are never
        /// hidden. A tenant with ID int.MinValue matches every schedule, while tenant 5 shows only
        /// schedules whose TenantID is 5.
        /// </summary>
        internal bool FilterSchedulesByTenant(object o, object a)
        {
            var item = o as AssaAbloySchedule;
            var tenant = a as Tenant;
            if (item is null || tenant is null)
                return true;
            return item.TenantID == tenant.ID || tenant.ID == int.MinValue;
        }

        internal async Task<bool> CheckEnableDelete(ITreeForm form, IBaseClass data)
        {
            var drAnswer = ThemedMessageBox.Show("Schedule deleting...", "Do you really want to delete current schedule?", MessageBoxButton.YesNo, MessageBoxResult.Yes,
                                   new ThemedMessageBoxParameters(MessageBoxImage.Warning, false) { Owner = Window.GetWindow(form.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
            if (drAnswer != MessageBoxResult.Yes)
                return false;

            form.LongTask.Start(LongTaskType.CheckDeleteSchedule);
            try
            {
                // An empty or whitespace result means no second prompt is shown. Otherwise the
                // returned text is listed to the user before asking again.
                var tenantList = await schedules.CheckForDelete(data.ID);
                // The task is finished before the second dialog so the busy state is not held
                // while waiting for the user.
                form.LongTask.Finish(LongTaskType.CheckDeleteSchedule);
                if (!string.IsNullOrWhiteSpace(tenantList))
                {
                    drAnswer = ThemedMessageBox.Show("Schedule deleting...", $"Current schedule used by:{Environment.NewLine}{tenantList}{Environment.NewLine}" +
                                       $"Do you really want to delete current schedule and all child objects?", MessageBoxButton.YesNo, MessageBoxResult.Yes,
                                   new ThemedMessageBoxParameters(MessageBoxImage.Warning, false) { Owner = Window.GetWindow(form.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
                    if (drAnswer != MessageBoxResult.Yes)
                        return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.CheckDeleteSchedule);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex, null);
                return false;
            }
        }

        internal async Task<bool> Delete(ITreeForm form, IBaseClass data)
        {
            form.LongTask.Start(LongTaskType.DeleteSchedule);
            try
            {
                // First throws if the schedule is missing from the cache. This happens before the
                // server call, so the catch below runs and nothing is deleted on the server.
                var remove = globalData.Cache.Get<AssaAbloySchedule>().First(x => x.ID == data.ID);
                await schedules.Delete(data.ID);
                // The cache entry is removed only after the server delete returns, so a failed
                // request leaves the item in the list.
                globalData.Cache.Get<AssaAbloySchedule>().Remove(remove);
                form.LongTask.Finish(LongTaskType.DeleteSchedule);
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.DeleteSchedule);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex, null);
                return false;
            }
            return true;
        }

        /// <summary>
        /// These keys are passed to LongTask.Start and Finish, with one key for each operation so
        /// every start has a matching finish.
        /// </summary>
        private enum LongTaskType
        {
            SaveSchedule,
            CheckDeleteSchedule,
            DeleteSchedule,
        }
    }
}
