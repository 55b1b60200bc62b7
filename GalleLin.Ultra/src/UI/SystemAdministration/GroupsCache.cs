/*
 * Loads, validates, saves, deletes and lazily completes groups for a tree form, keeping the shared
 * `globalData.Cache` list of `Group` in step with the server through `IGroups`. A page first calls
 * one of the `*_PreLoadCache` methods, which sets `GroupType` and binds tenant and device list
 * sources on the page's control. `GroupType` is later stamped onto new groups by `Save`. `GetList`
 * binds the cached groups to the form's sorted view. `Save`, `Delete` and `GetAsync` mark their
 * server work with `LongTask` start and finish calls of one task type, and on failure report
 * through `HttpExceptionParcer` rather than throwing.
 */
namespace GalleLin.Ultra.UI.SystemAdministration
{
    using Microsoft.Extensions.DependencyInjection;
    using Serilog;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using GalleLin.Common;
    using GalleLin.ClientCommon;
    using GalleLin.ClientCommon.WebServiceModels;
    using GalleLin.ClientCommon.WebServiceModels.Interfaces;
    using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
    using GalleLin.Ultra.Models;
    using GalleLin.Ultra.Extentions;
    using GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration;
    using GalleLin.Ultra.Interfaces;
    using DevExpress.Xpf.Core;
    using System.Windows;
    using System.Windows.Data;
    using GalleLin.Ultra.ViewModels.Common;

    public class GroupsCache : CacheBase
    {

        #region private Fields

        private readonly IGroups groups;
        private readonly IOperatorCommandHelper operatorCommandHelper;

        #endregion

        #region Public Properties

        /// <summary>
        /// Hardware type of the page last preloaded; `Save` assigns it to every new group before
        /// sending it to the server.
        /// </summary>
        public GlobalHardwareType GroupType { get; private set; } = GlobalHardwareType.Controllers;

        /// <summary>
        /// Stays null until a preload for a type other than `Controllers` or `Cardholders` gets a
        /// non-null device result. The null check in `PreloadCache` stops later preloads from
        /// fetching again.
        /// </summary>
        public ObservableCollection<IGroupFilter> ControllersCache { get; private set; } = null;
        #endregion

        #region public Constructors

        /// <param name="globalData">Данные приложения</param>
        public GroupsCache(GlobalData globalData, IGroups groups, IOperatorCommandHelper operatorCommandHelper) : base(globalData)
        {
            this.groups = groups;
            this.operatorCommandHelper = operatorCommandHelper;
        }
        #endregion

        #region Internal Methods

        internal async Task GetList(ITreeForm form)
        {
            // The list is fetched through the `Business` `IGroups` service resolved from the
            // application's provider, not through the injected `groups` field.
            var serviceProvider = ((App)Application.Current).serviceProvider;
            var service = serviceProvider.GetService<Business.Interfaces.SystemAdministration.IGroups>();
            await DataReceiverHelper.GetServerData(this, form, globalData, () => service!.GetList(form.ContentHolder, form));
            
            // The flag is false for the whole span in which the source, sorter and sort refresh
            // change, and turns true only after all three are done.
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = globalData.Cache.Get<Group>();
            ((ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
            form.RefreshItemSorting();
            form.ItemsSortedSourceSorceCompletelySet = true;

        }

        internal async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            var group = (Group)data;
            var error = string.Empty;

            // Duplicate rule: names compare case-insensitively via `ToLower`, the group itself is
            // skipped by ID, and only groups of the same `GroupType` count. Example: with "Lobby"
            // (ID 5, Door) cached, saving "lobby" ID 9 Door fails, while "lobby" ID 5 or "lobby"
            // as a Reader group passes. A null cache yields null, which is not `true`, so there is
            // no error.
            if (globalData.Cache.Get<Group>()?.Any(x => x.Name.ToLower() == group.Name.ToLower() && x.ID != group.ID && x.GroupType == group.GroupType) == true)
            {
                error = string.Format("Group with name '{0}' already exists", group.Name);
            }

            if (!string.IsNullOrEmpty(error))
            {
                ThemedMessageBox.Show(title: "Group validation", text: error,
                           messageBoxButtons: MessageBoxButton.OK,
                           defaultButton: MessageBoxResult.OK,
                           parameters: new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                           {
                               Owner = Window.GetWindow(form.ContentHolder),
                               ShowActivated = true,
                               AllowTextSelection = true,
                               WindowStartupLocation = WindowStartupLocation.CenterOwner
                           });
                // Returned before any `LongTask` is started, so nothing needs finishing here.
                return false;
            }

            form.LongTask.Start(LongTaskType.SaveGroups);

            // An ID of `int.MaxValue` marks a group not yet stored on the server; `Add` returns
            // the real ID, which replaces it.
            if (group.ID == int.MaxValue)
            {
                try
                {
                    group.GroupType = GroupType;
                    var newId = await groups.Add(group);
                    group.ID = newId;
                }
                catch (Exception ex)
                {
                    // The task is finished before the error is shown, so the long-task state ends
                    // on the failure path too.
                    form.LongTask.Finish(LongTaskType.SaveGroups);
                    HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                    return false;
                }

                // Marked full so `GetAsync` will not fetch it again. It is added to the shared
                // cache only after the server accepted it.
                group.IsFullObject = true;

                globalData.Cache.Get<Group>()?.Add(group);
            }
            else
            {
                try
                {
                    await groups.Update(group);
                }
                catch (Exception ex)
                {
                    form.LongTask.Finish(LongTaskType.SaveGroups);
                    HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                    return false;
                }

                // An existing group is already in the cache; only its position may change if the
                // name was edited, so the view is re-sorted.
                form.RefreshItemSorting();
            }
 
            // Ending the edit and opening a new one at once is the same pair `GetAsync` uses after
            // loading, so the group stays in edit mode after a save.
            group.EndEdit();
            group.BeginEdit();

            form.LongTask.Finish(LongTaskType.SaveGroups);
            return true;
        }


        internal async Task<bool> Delete(ITreeForm form, IBaseClass data)
        {
            // Any answer other than Yes, including closing the box, returns false with no server
            // call.
            if (ThemedMessageBox.Show("Group deleting...",
                                            "Do you really want to delete current group?",
                                            MessageBoxButton.YesNo,
                                            MessageBoxResult.Yes,
                                            new ThemedMessageBoxParameters(MessageBoxImage.Question, false)
                                            {
                                                Owner = Window.GetWindow(form.ContentHolder),
                                                ShowActivated = true,
                                                AllowTextSelection = true,
                                                WindowStartupLocation = WindowStartupLocation.CenterOwner
                                            }) != MessageBoxResult.Yes)
            {
                return false;
            }

            form.LongTask.Start(LongTaskType.DeleteGroups);
            form.LongTask.Start(LongTaskType.DeleteGroups);

            try
            {
                await groups.Delete(data.ID);
                // The cache entry is removed only after the server delete succeeded; on failure
                // the group stays listed.
                globalData.Cache.Get<Group>()?.Remove((Group)data);
                form.LongTask.Finish(LongTaskType.DeleteGroups);
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.DeleteGroups);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }

            return true;
        }

        internal async Task GetAsync(ITreeForm form, IBaseClass data)
        {
            // Skips non-`Group` data, groups already loaded in full, and unsaved new groups that
            // the server cannot know.
            if (data is not Group group || group.IsFullObject || group.ID == int.MaxValue)
            {
                return;
            }

            form.LongTask.Start(LongTaskType.LoadGroupInfo);

            try
            {
                // Read before `Update`, so the choice below depends on the state before the server
                // values are applied.
                var isChanged = group.HasChanges;

                group.Update(await groups.Get(group.ID));
                group.IsFullObject = true;

                // The edit baseline is reset only when the user had nothing pending; otherwise the
                // open edit is left as it is.
                if (!isChanged)
                {
                    group.EndEdit();
                    group.BeginEdit();
                }

                form.LongTask.Finish(LongTaskType.LoadGroupInfo);
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.LoadGroupInfo);
                // `IsFullObject` is set only after a successful `Update`, so after a failure the
                // next call tries the load again.
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
            }
        }

        /// <summary>
        /// Tags that pair each `LongTask` `Start` with its `Finish`.
        /// </summary>
        private enum LongTaskType
        {
            SaveGroups, DeleteGroups, LoadGroupInfo
        }
        #endregion

        #region Pages

        private async Task PreloadCache(GlobalHardwareType hardwareType, ITreeForm form)
        {
            GroupType = hardwareType;

            // If the form does not hold a `Groups` control, `GroupType` has still been changed but
            // nothing is loaded.
            var control = ((System.Windows.Controls.ContentControl)form.ContentHolder).Content as Groups;
            if (control == null){
                return;
            }
            
            var serviceProvider = ((App)Application.Current).serviceProvider;
            var tenantsService = serviceProvider.GetService<Business.Interfaces.HardwareConfiguration.ITenants>();

            var result = new List<Task>
            {
                DataReceiverHelper.GetServerData(this, form, globalData, () => tenantsService.Get(form.ContentHolder, form))
            };

            // Pages for Door, Reader and other non-controller types also need the controller list.
            // It is fetched once, in parallel with the tenants.
            if (ControllersCache == null && hardwareType != GlobalHardwareType.Controllers && hardwareType != GlobalHardwareType.Cardholders)
            {
                result.Add(operatorCommandHelper.GetDevices(GlobalHardwareType.Controllers, form, form).ContinueWith((t) =>
                {
                    if (t.Exception != null)
                    {
                        // `Handle` with a throwing predicate rethrows the inner exception,
                        // faulting this continuation so `Task.WhenAll` below raises it.
                        t.Exception.Handle(x => throw x);
                        return;
                    }

                    if (t.IsCompleted && !t.IsFaulted && !t.IsCanceled && t.Result != null)
                    {
                        // A null result leaves `ControllersCache` null, so a later preload
                        // retries.
                        ControllersCache = new ObservableCollection<IGroupFilter>(t.Result.Select(x => x.BaseHardwareClass).Cast<IGroupFilter>());
                    }
                }));
            }

            // Tenants must be in the cache before the tenant source below is bound to them.
            await Task.WhenAll(result);

            control.TenantListSource.Source = globalData.Cache.Get<global::GalleLin.ClientCommon.WebServiceModels.Tenant>();
            ((ListCollectionView)control.TenantListSource.View).CustomSort = new ByNameWithParentSorter();

            var assignedListSource = control.AssignedListSource;
            var availableListSource = control.AvailableListSource;

            // Devices of the page's own hardware type are fetched after the parallel step and are
            // not cached here.
            var devices = await operatorCommandHelper.GetDevices(hardwareType, form, form);

            // Both sources share one collection; their views get different filters from the
            // control, which split it into assigned and available items.
            availableListSource.Source = assignedListSource.Source = new ObservableCollection<BaseHardwareClass>(devices.Select(x => x.BaseHardwareClass));

            ((ListCollectionView)control.AvailableListSource.View).CustomSort = new ByNameWithParentSorter();
            ((ListCollectionView)control.AvailableListSource.View).Filter = control.AvailableListFilter;

            ((ListCollectionView)control.AssignedListSource.View).CustomSort = new ByNameWithParentSorter();
            ((ListCollectionView)control.AssignedListSource.View).Filter = control.AssignedListFilter;

            // The form's filter choices are built from the same tenant list the page shows.
            await form.SetFilterBySource(globalData.Cache.Get<global::GalleLin.ClientCommon.WebServiceModels.Tenant>());
        }

        /// <summary>
        /// Each of these wrappers only chooses the hardware type that `PreloadCache` loads.
        /// </summary>
        internal Task Controllers_PreLoadCache(ITreeForm form)
        {
            return PreloadCache(GlobalHardwareType.Controllers, form);
        }

        /// <summary>
        /// Returns false on null input; otherwise the group must match the given type and either
        /// belong to the tenant or the tenant ID is `int.MinValue`, which matches every tenant.
        /// Example: a Door group with TenantID 3 passes for tenant 3 or tenant `int.MinValue`, but
        /// fails for tenant 4 or when `GroupType` is Reader.
        /// </summary>
        public bool Filter(global::GalleLin.ClientCommon.WebServiceModels.SystemAdministration.Group grp, global::GalleLin.ClientCommon.WebServiceModels.BaseHardwareClass tenant, GlobalHardwareType GroupType)
        {
            if (tenant == null || grp == null)
            {
                return false;
            }
            return (grp.GroupType == GroupType) && ((grp.TenantID == tenant.ID) || (tenant.ID == int.MinValue));
        }

        internal Task Doors_PreLoadCache(ITreeForm form)
        {
            return PreloadCache(GlobalHardwareType.Door, form);
        }

        internal Task Elevators_PreLoadCache(ITreeForm form)
        {
            return PreloadCache(GlobalHardwareType.Elevators, form);
        }

        internal Task Readers_PreLoadCache(ITreeForm form)
        {
            return PreloadCache(GlobalHardwareType.Reader, form);
        }

        internal Task Inputs_PreLoadCache(ITreeForm form)
        {
            return PreloadCache(GlobalHardwareType.Input, form);
        }

        internal Task Outputs_PreLoadCache(ITreeForm form)
        {
            return PreloadCache(GlobalHardwareType.Output, form);
        }

        internal Task Floors_PreLoadCache(ITreeForm form)
        {
            return PreloadCache(GlobalHardwareType.Floor, form);
        }

        /// <summary>
        /// Unlike `PreloadCache`, this expects a `CardholderGroups` control and loads only tenants:
        /// no device lists and no controller cache.
        /// </summary>
        internal async Task Cardholders_PreLoadCache(ITreeForm form)
        {
            GroupType = GlobalHardwareType.Cardholders;

            var control = ((System.Windows.Controls.ContentControl)form.ContentHolder).Content as CardholderGroups;
            if (control == null){
                    return;
                }
            var serviceProvider = ((App)Application.Current).serviceProvider;
            var tenantsService = serviceProvider.GetService<Business.Interfaces.HardwareConfiguration.ITenants>();

            await Task.WhenAll(new List<Task>
            {
                DataReceiverHelper.GetServerData(this, form, globalData, () => tenantsService!.Get(form.ContentHolder, form))
            });

            control.TenantListSource.Source = globalData.Cache.Get<global::GalleLin.ClientCommon.WebServiceModels.Tenant>();
            ((ListCollectionView)control.TenantListSource.View).CustomSort = new ByNameWithParentSorter();

            await form.SetFilterBySource(globalData.Cache.Get<global::GalleLin.ClientCommon.WebServiceModels.Tenant>());
        }

        #endregion

    }
}
