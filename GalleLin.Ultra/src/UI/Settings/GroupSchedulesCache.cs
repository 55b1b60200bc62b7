/*
 * Drives a grouped-schedule settings form, using the shared globalData cache and services resolved
 * from the injected provider. PreLoadCache prepares the GroupSchedules content. It sorts and
 * filters the start and end command views, builds the device-type list from licensed hardware
 * types, adds group-level operator commands and binds tenants. GetItemsSource loads grouped
 * schedules and binds them by name to the form's list, and Save and Delete read that same cached
 * list. Save validates a schedule, copies its start devices into its end schedule, and then adds
 * or updates it on the server and in the cache. Delete confirms with the user, deletes on the
 * server and removes the cached entry.
 */
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Settings;
using static GalleLin.ClientCommon.WebServiceModels.SystemAdministration.ScheduledTask;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Settings;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels.Settings;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Microsoft.Extensions.DependencyInjection;
using DevExpress.Xpf.Core;
using GalleLin.Ultra.ViewModels;
using GalleLin.Common;
using GalleLin.Ultra.Business.Interfaces.Settings;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
using GalleLin.ClientCommon;
using IBaseClass = GalleLin.ClientCommon.WebServiceModels.Interfaces.IBaseClass;

namespace GalleLin.Ultra.UI.Settings
{
    /// <summary>
    /// Represent schedules cache model for schedules
    /// </summary>
    public class GroupSchedulesCache : CacheBase
    {
        /// <summary>
        /// Resolves the tenant, business grouped-schedule and server-client grouped-schedule
        /// services at the point each method needs them.
        /// </summary>
        private readonly IServiceProvider serviceProvider;
        public GroupSchedulesCache(GlobalData globalData, IServiceProvider serviceProvider) : base(globalData)
        {
            this.serviceProvider = serviceProvider;
        }
        /// <summary>
        /// Returns without changes when the form's content is not a GroupSchedules control.
        /// ContentHolder itself must be a ContentControl for the cast to succeed.
        /// </summary>
        public async Task PreLoadCache(ITreeForm form)
        {
            if (!(((ContentControl)form.ContentHolder).Content is GroupSchedules owner))
            {
                return;
            }
            // The start and end command views get the same CommandName ordering and the same owner
            // filter predicate, so both lists are arranged by one rule.
            var startCommands = (ListCollectionView)owner.StartCommandsSource.View;
            startCommands.CustomSort = new OperatorCommandSorter();
            startCommands.Filter = owner.CommandFilter;
            var endCommands = (ListCollectionView)owner.EndCommandsSource.View;
            endCommands.CustomSort = new OperatorCommandSorter();
            endCommands.Filter = owner.CommandFilter;
            //Add devices types
            if (globalData.License.IsGlobalTypeEnabled(GlobalHardwareType.Controllers))
            {
                // Device entries come first, one for each licensed hardware type, in a fixed
                // order. A type that fails the license check gets neither its device entry here
                // nor its group entry below.
                owner.DeviceTypes.Add(new OperatorCommandDeviceType() { ObjectType = ObjectType.OperatorCommand, NameWithParent = "Controllers", GroupType = GlobalHardwareType.Controllers });
            }

            if (globalData.License.IsGlobalTypeEnabled(GlobalHardwareType.Door))
            {
                owner.DeviceTypes.Add(new OperatorCommandDeviceType() { ObjectType = ObjectType.OperatorCommand, NameWithParent = "Doors", GroupType = GlobalHardwareType.Door });
            }

            if (globalData.License.IsGlobalTypeEnabled(GlobalHardwareType.Elevators))
            {
                owner.DeviceTypes.Add(new OperatorCommandDeviceType() { ObjectType = ObjectType.OperatorCommand, NameWithParent = "Elevators", GroupType = GlobalHardwareType.Elevators });
            }

            if (globalData.License.IsGlobalTypeEnabled(GlobalHardwareType.Reader))
            {
                owner.DeviceTypes.Add(new OperatorCommandDeviceType() { ObjectType = ObjectType.OperatorCommand, NameWithParent = "Readers", GroupType = GlobalHardwareType.Reader });
            }

            if (globalData.License.IsGlobalTypeEnabled(GlobalHardwareType.Input))
            {
                owner.DeviceTypes.Add(new OperatorCommandDeviceType() { ObjectType = ObjectType.OperatorCommand, NameWithParent = "Inputs", GroupType = GlobalHardwareType.Input });
            }

            if (globalData.License.IsGlobalTypeEnabled(GlobalHardwareType.Output))
            {
                owner.DeviceTypes.Add(new OperatorCommandDeviceType() { ObjectType = ObjectType.OperatorCommand, NameWithParent = "Outputs", GroupType = GlobalHardwareType.Output });
            }

            if (globalData.License.IsGlobalTypeEnabled(GlobalHardwareType.Floor))
            {
                owner.DeviceTypes.Add(new OperatorCommandDeviceType() { ObjectType = ObjectType.OperatorCommand, NameWithParent = "Floors", GroupType = GlobalHardwareType.Floor });
            }

            //Add groups types
            if (globalData.License.IsGlobalTypeEnabled(GlobalHardwareType.Controllers))
            {
                // Group entries are appended after all device entries, with ObjectType.Group and
                // the same GroupType. For example, with only Doors and Inputs licensed, the list
                // reads Doors, Inputs, Doors Groups, Inputs Groups.
                owner.DeviceTypes.Add(new OperatorCommandDeviceType() { ObjectType = ObjectType.Group, NameWithParent = "Controllers Groups", GroupType = GlobalHardwareType.Controllers });
            }

            if (globalData.License.IsGlobalTypeEnabled(GlobalHardwareType.Door))
            {
                owner.DeviceTypes.Add(new OperatorCommandDeviceType() { ObjectType = ObjectType.Group, NameWithParent = "Doors Groups", GroupType = GlobalHardwareType.Door });
            }

            if (globalData.License.IsGlobalTypeEnabled(GlobalHardwareType.Elevators))
            {
                owner.DeviceTypes.Add(new OperatorCommandDeviceType() { ObjectType = ObjectType.Group, NameWithParent = "Elevators Groups", GroupType = GlobalHardwareType.Elevators });
            }

            if (globalData.License.IsGlobalTypeEnabled(GlobalHardwareType.Reader))
            {
                owner.DeviceTypes.Add(new OperatorCommandDeviceType() { ObjectType = ObjectType.Group, NameWithParent = "Readers Groups", GroupType = GlobalHardwareType.Reader });
            }

            if (globalData.License.IsGlobalTypeEnabled(GlobalHardwareType.Input))
            {
                owner.DeviceTypes.Add(new OperatorCommandDeviceType() { ObjectType = ObjectType.Group, NameWithParent = "Inputs Groups", GroupType = GlobalHardwareType.Input });
            }

            if (globalData.License.IsGlobalTypeEnabled(GlobalHardwareType.Output))
            {
                owner.DeviceTypes.Add(new OperatorCommandDeviceType() { ObjectType = ObjectType.Group, NameWithParent = "Outputs Groups", GroupType = GlobalHardwareType.Output });
            }

            if (globalData.License.IsGlobalTypeEnabled(GlobalHardwareType.Floor))
            {
                owner.DeviceTypes.Add(new OperatorCommandDeviceType() { ObjectType = ObjectType.Group, NameWithParent = "Floors Groups", GroupType = GlobalHardwareType.Floor });
            }

            //Add operator commands for all types
            var hardwares = globalData.OperatorCommands.Select(t => t.HardwareType).Distinct().ToArray();
            // hardwares holds each distinct HardwareType from globalData.OperatorCommands once.
            // For every type except AccessControl, its distinct commands are added to
            // owner.commands as Group-level entries, so a command listed twice for one type yields
            // one entry.
            for (int i=0; i<hardwares.Length; i++)
            {
                var globalType = hardwares[i];
                if (globalType == GlobalHardwareType.AccessControl)
                {
                    continue;
                }
                foreach (var command in globalData.OperatorCommands.Where(t => t.HardwareType == globalType).Select(t => t.Command).Distinct().ToArray())
                {
                    owner.commands.Add(new OperatorCommand() { Command = command, HardwareType = globalType, ObjectType = ObjectType.Group });
                }
            }
            // cache tenants
            var itenants = serviceProvider.GetService<ITenants>();
            // Loads tenants from the server through the shared data-receiver helper. The cache's
            // Tenant list is then bound to the tenant view and sorted by name with parent.
            await DataReceiverHelper.GetServerData(this, form, globalData, () => itenants.Get(form.ContentHolder, form));
            owner.TenantListSource.Source = globalData.Cache.Get<Tenant>();
            ((ListCollectionView)(owner.TenantListSource.View)).CustomSort = new ByNameWithParentSorter();
        }
        public async Task GetItemsSource(ITreeForm form)
        {
            // cache GroupedSchedule
            var igroupedSchedules = serviceProvider.GetService<GalleLin.Ultra.Business.Interfaces.Settings.IGroupedSchedules>();
            // Grouped schedules are fetched into globalData.Cache first. The form's sorted source
            // is then pointed at that cached list, which Save and Delete later modify directly.
            await DataReceiverHelper.GetServerData(this, form, globalData, () => igroupedSchedules.GetList(form.ContentHolder, form));
            // The flag is lowered before the source is replaced and raised only after the name
            // sorter is set, which brackets the rebinding of the list.
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = globalData.Cache.Get<GroupedSchedule>();
            ((ListCollectionView)(form.ItemsSortedSource.View)).CustomSort = new ByNameSorter();
            form.ItemsSortedSourceSorceCompletelySet = true;
        }
        public async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            // data must be a GroupedSchedule, because the direct cast throws for any other type.
            var schedule = (GroupedSchedule)data;
            var GroupedScheduleCache = globalData.Cache.Get<GroupedSchedule>();
            string errorMsg = string.Empty;
            // An undefined start command is reported in place of the duplicate-name check, because
            // the name check runs only when the start command is defined. A duplicate means the
            // same Name with a different ID. An undefined end command is always appended after a
            // newline. Example: if only the end command is undefined, the message starts with a
            // newline, which Trim removes when it is shown.
            if (schedule.StartCommand.Command == HardwareCommands.Undefined)
            {
                errorMsg = $"Start Command is undefined";
            }
            else if (GroupedScheduleCache.Any(x => x.Name == schedule.Name && x.ID != schedule.ID))
            {
                errorMsg = $"Schedule with name '{schedule.Name}' already exists";
            }
            if (schedule.EndCommand.Command == HardwareCommands.Undefined)
            {
                errorMsg += Environment.NewLine + $"End Command is undefined";
            }
            if (!string.IsNullOrEmpty(errorMsg))
            {
                // The dialog is modal and centred on the form's window. Returning false here means
                // nothing was sent to the server or changed in the cache.
                ThemedMessageBox.Show("Grouped schedule validation", errorMsg.Trim(), MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error) { Owner = Window.GetWindow(form.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
                return false;
            }
            form.LongTask.Start(LongTaskType.SaveSchedule);
                        
            // The end schedule's device list is replaced with the start schedule's devices and
            // takes its Enabled flag. After this step both halves target the same devices,
            // whatever the end list held before.
            schedule.EndSchedule.ScheduleDevices.Clear();

            foreach (var scheduleDevice in schedule.StartSchedule.ScheduleDevices)
            {
                schedule.EndSchedule.ScheduleDevices.Add(scheduleDevice);
            }
            schedule.EndSchedule.Enabled = schedule.StartSchedule.Enabled;            
            var service = serviceProvider.GetService<GalleLin.Ultra.Interfaces.ServerClient.Settings.IGroupedSchedules>();
            // int.MaxValue marks a schedule that has never been saved. It is added on the server,
            // receives the IDs the server returns for the group and its start and end schedules,
            // and only then is appended to the cache. Any other ID is updated in place, and the
            // list is re-sorted.
            if (schedule.ID == int.MaxValue)
            {
                try
                {
                    var scheduleResponse = await service.Add(schedule);
                    schedule.ID = scheduleResponse.GroupScheduleID;
                    schedule.StartSchedule.ID = schedule.StartSchedule.ID = scheduleResponse.StartScheduleID;
                    schedule.EndSchedule.ID = schedule.EndSchedule.ID = scheduleResponse.EndScheduleID;
                }
                catch (Exception ex)
                {
                    // On failure the long task is ended, the error is shown through
                    // HttpExceptionParcer, and the schedule is not added to the cache.
                    form.LongTask.Finish(LongTaskType.SaveSchedule);
                    HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                    return false;
                }
                GroupedScheduleCache.Add(schedule);
            }
            else
            {
                try
                {
                    await service.Update(schedule);
                }
                catch (Exception ex)
                {
                    // A failed update ends the long task and shows the error. The cached object
                    // may still hold the edited values, because it is the same instance the form
                    // edits.
                    form.LongTask.Finish(LongTaskType.SaveSchedule);
                    HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                    return false;
                }
                form.RefreshItemSorting();
            }
            // Commits the current edit and immediately opens a new one on the saved values.
            schedule.EndEdit();
            schedule.BeginEdit();
            form.LongTask.Finish(LongTaskType.SaveSchedule);
            return true;
        }

        public async Task<bool> Delete(ITreeForm form, IBaseClass data)
        {
            var schedule = (GroupedSchedule)data;
            var GroupedScheduleCache = globalData.Cache.Get<GroupedSchedule>();
            // Yes is the default answer. Any other answer returns false without a server call.
            var question = ThemedMessageBox.Show("Grouped schedule deleting...", $"Do you really want to delete current schedule?", MessageBoxButton.YesNo, MessageBoxResult.Yes, new ThemedMessageBoxParameters(MessageBoxImage.Question) { Owner = Window.GetWindow(form.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
            if (question != MessageBoxResult.Yes)
            {
                return false;
            }
            form.LongTask.Start(LongTaskType.DeleteSchedule);
            try
            {
                var service = serviceProvider.GetService<GalleLin.Ultra.Interfaces.ServerClient.Settings.IGroupedSchedules>();
                // The cache entry is removed only after the server delete returns, so a failed
                // call leaves the list unchanged.
                await service.Delete(data.ID);
                GroupedScheduleCache.Remove(schedule);
                form.LongTask.Finish(LongTaskType.DeleteSchedule);
            }
            catch (Exception ex)
            {
                // Ends the long task before the error is shown, so the form does not stay in its
                // busy state.
                form.LongTask.Finish(LongTaskType.DeleteSchedule);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Identifies which operation each LongTask Start and Finish call refers to.
        /// </summary>
        private enum LongTaskType
        {
            SaveSchedule,
            DeleteSchedule
        }

        /// <summary>
        /// Orders OperatorCommand items by CommandName with culture-sensitive string.Compare. A
        /// pair where either item is not an OperatorCommand compares as equal.
        /// </summary>
        private class OperatorCommandSorter : IComparer
        {
            public int Compare(object x, object y)
            {
                var op1 = x as OperatorCommand;
                var op2 = y as OperatorCommand;

                if (op1 == null || op2 == null)
                {
                    return 0;
                }

                return string.Compare(op1.CommandName,op2.CommandName);
            }
        }
    }
}
