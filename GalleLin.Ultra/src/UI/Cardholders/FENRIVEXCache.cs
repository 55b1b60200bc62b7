/*
 * Loads door, access-level and device data for the FENRIVEX views, caches the shared lists and
 * binds them to the views' collection sources with name sorting and filters. The door list and the
 * access-level object list are kept in fields and reused by later calls of the door and floor
 * preloads, while the tags preload refetches doors every time. Each method starts a long task on
 * the form, finishes it on both success and failure, and hands exceptions to the content holder's
 * error handler instead of rethrowing. Save sends edited door settings to the service and resets
 * their edit state.
 */
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Data;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels.Cardholders;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Cardholders;
using GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration;
using GalleLin.Ultra.Models;
using GalleLin.ClientCommon.WebServiceModels;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace GalleLin.Ultra.UI.Cardholders
{
    public class FENRIVEXCache : CacheBase
    {
        private readonly IServiceProvider serviceProvider;
        /// <summary>
        /// Shared by every preload path; stays null until a door fetch succeeds, and the tags
        /// preload overwrites it on each call.
        /// </summary>
        public FENRIVEXDoors FENRIVEXDoorsLists { get; private set; }
        /// <summary>
        /// Fetched once, then filtered per hardware type, so door and floor preloads reuse the same
        /// list.
        /// </summary>
        private IEnumerable<ObjectForAccessLevel> objectForAccesses;
        public FENRIVEXCache(GlobalData globalData, IServiceProvider serviceProvider) : base(globalData)
        {
            this.serviceProvider = serviceProvider;
        }
        /// <summary>
        /// Does nothing, and starts no long task, when the form's content is not a
        /// FENRIVEXAvailableDoors view.
        /// </summary>
        private async Task fenrivexPreLoadCache(ITreeForm form, GlobalHardwareType deviceToLoad)
        {
            var control = form.ContentHolder.Content as FENRIVEXAvailableDoors;

            if (control is null)
            {
                return;
            }
            form.LongTask.Start(LongTaskType.LoadDevices);

            // The cached door list is reused; a failed fetch returns before the view receives any
            // list.
            if (FENRIVEXDoorsLists is null)
            {
                try
                {
                    FENRIVEXDoorsLists = await serviceProvider.GetService<IUMCDoors>().GetList();
                }
                catch (Exception exc)
                {
                    form.LongTask.Finish(LongTaskType.LoadDevices);
                    form.ContentHolder.RequestErrorParce(exc);
                    return;
                }
                // Ending and then beginning an edit makes the freshly loaded values the starting
                // point of a new edit session.
                FENRIVEXDoorsLists?.EndEdit();
                FENRIVEXDoorsLists?.BeginEdit();
            }

            control.FENRIVEXDoorsLists = FENRIVEXDoorsLists;

            IOperatorCommandHelper commandHelper = serviceProvider.GetService<IOperatorCommandHelper>();

            List<HardwareType> AllowedHardwarwareType = commandHelper.GetAllowedHardwareTypes();

            IEnumerable<BaseHardwareClass> devices;
            ObservableCollection<ObjectForAccessLevel> availableDevices = null;
            try
            {
                // If the service returns null, this field stays null and the Where below throws,
                // which lands in the catch like any other load failure.
                if (objectForAccesses is null)
                {
                    // Awaiting the continuation waits for the lambda too; rethrowing inside Handle
                    // faults the continuation, so a service error still reaches the catch below.
                    await serviceProvider.GetService<IAccessLevels>().GetAvailableDevices()
                        .ContinueWith(t =>
                       {
                           if (t.Exception != null)
                           {
                               t.Exception.Handle(x =>
                               {
                                   // Handle AgregateException but still bubble
                                   throw x;
                               });
                               return;
                           }

                           // Each returned item gets EndEdit before the list is cached, so later
                           // edits start from the server values.
                           if (t.IsCompleted && !t.IsFaulted && !t.IsCanceled && t.Result != null)
                           {
                               foreach (var item in t.Result)
                               {
                                   item.EndEdit();
                               }

                               objectForAccesses = t.Result;
                           }
                       });
                }

                // Any type other than Controllers takes the elevator path; each call passes an
                // extra list holding one entry with ID -1.
                if (deviceToLoad == GlobalHardwareType.Controllers)
                {
                    devices = await commandHelper.Load_Controllers(AllowedHardwarwareType, form, form, new List<BaseHardwareClass> { new BaseHardwareClass { ID = -1, TenantID = 0, Name = "All controllers" } });
                }
                else
                {
                    devices = await commandHelper.Load_Elevators(AllowedHardwarwareType, form, form, new List<BaseHardwareClass> { new BaseHardwareClass { ID = -1, TenantID = 0, Name = "All ECU" } });
                }

                // The long task is finished here on success, before the views are bound.
                form.LongTask.Finish(LongTaskType.LoadDevices);

                // For example, the door preload keeps only objects whose type maps to Controllers,
                // and the floor preload only those mapping to Elevators.
                availableDevices = new ObservableCollection<ObjectForAccessLevel>(objectForAccesses.Where(x => x.ObjectType.ObjectType2GlobalHardwareType() == deviceToLoad));
            }
            catch (Exception exc)
            {
                form.LongTask.Finish(LongTaskType.LoadDevices);
                form.ContentHolder.RequestErrorParce(exc);
                return;
            }

            // Both sources share one collection; the assigned and available filters decide which
            // items each list shows.
            control.AssignedListSource.Source = availableDevices;

            control.AvailableListSource.Source = availableDevices;


            // Sorting and filtering are applied only when the view is a ListCollectionView.
            if (control.AssignedListSource.View is ListCollectionView dpView)
            {
                dpView.SortDescriptions.Clear();
                dpView.SortDescriptions.Add(new(nameof(BaseClass.Name), System.ComponentModel.ListSortDirection.Ascending));
                dpView.Filter = control.AssignedFilter;

            }

            if (control.AvailableListSource.View is ListCollectionView elView)
            {
                elView.SortDescriptions.Clear();
                elView.SortDescriptions.Add(new(nameof(BaseClass.Name), System.ComponentModel.ListSortDirection.Ascending));
                elView.Filter = control.AvailableFilter;
            }

            // The loaded devices back both device lists, which are sorted through ByNameSorter as
            // a CustomSort.
            control.AvailableControllersListSource.Source = devices;

            control.AssignedControllersListSource.Source = devices;

            (control.AvailableControllersListSource.View as ListCollectionView).CustomSort = new ByNameSorter();

            (control.AssignedControllersListSource.View as ListCollectionView).CustomSort = new ByNameSorter();
        }
        /// <summary>
        /// Door editing loads controller devices.
        /// </summary>
        public Task FENRIVEXDoorsPreLoadCache(ITreeForm form)
        {
            return fenrivexPreLoadCache(form, GlobalHardwareType.Controllers);
        }
        /// <summary>
        /// Floor editing loads elevator devices.
        /// </summary>
        public Task FENRIVEXFloorsPreLoadCache(ITreeForm form)
        {
            return fenrivexPreLoadCache(form, GlobalHardwareType.Elevators);
        }
        /// <summary>
        /// Unlike the door and floor preloads, this refetches the door list on every call and
        /// replaces the cached one.
        /// </summary>
        public async Task FENRIVEXTagsPreLoadCache(ITreeForm form)
        {
            var control = form.ContentHolder.Content as FENRIVEXTags;

            if (control is null)
            {
                return;
            }
            LongTaskType longTaskType = LongTaskType.LoadFENRIVEXTags;
            form.LongTask.Start(longTaskType);
            try
            {
                IUMCDoors fenrivexService = serviceProvider.GetService<IUMCDoors>();

                FENRIVEXDoorsLists = await serviceProvider.GetService<IUMCDoors>().GetList();
                FENRIVEXDoorsLists?.EndEdit();
                FENRIVEXDoorsLists?.BeginEdit();

                // A null list leaves both sources null, and ApplyFilter then skips their views.
                control.AssignedTagsSource.Source = FENRIVEXDoorsLists?.Doors;
                control.AvailableDoorsSource.Source = FENRIVEXDoorsLists?.Doors;
                control.FENRIVEXDoorsLists = FENRIVEXDoorsLists;


                ApplyFilter(control.AssignedTagsSource.View, control.AssignedFilter);
                ApplyFilter(control.AvailableDoorsSource.View, control.AvailableFilter);


                form.LongTask.Finish(longTaskType);
            }
            catch (Exception exc)
            {
                form.LongTask.Finish(longTaskType);
                form.ContentHolder.RequestErrorParce(exc);
            }
        }
        /// <summary>
        /// A null filter leaves the view's current filter in place; the sort is always reset to
        /// Name ascending.
        /// </summary>
        private void ApplyFilter(ICollectionView view, Predicate<object> filter)
        {
            if (view is null)
                return;

            view.SortDescriptions.Clear();
            view.SortDescriptions.Add(new(nameof(BaseClass.Name), System.ComponentModel.ListSortDirection.Ascending));
            if (filter != null)
                view.Filter = filter;
        }
        /// <summary>
        /// Returns false after showing the server error, and true once the update completes; data
        /// must be a FENRIVEXDoors, or the cast throws before the try block.
        /// </summary>
        public async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            form.LongTask.Start(LongTaskType.UpdateFENRIVEXDoors);
            FENRIVEXDoors setting = (FENRIVEXDoors)data;
            try
            {
                await serviceProvider.GetService<IUMCDoors>().Update(setting);
                // After a successful update, the saved values become the baseline of a new edit
                // session.
                setting.EndEdit();
                setting.BeginEdit();
            }
            catch (Exception exc)
            {
                // On failure the setting keeps its edit state, so the pending changes are not
                // committed.
                form.LongTask.Finish(LongTaskType.UpdateFENRIVEXDoors);
                form.ContentHolder.RequestErrorParce(exc);
                return false;
            }

            form.LongTask.Finish(LongTaskType.UpdateFENRIVEXDoors);
            return true;
        }

        /// <summary>
        /// Keys for the form's long-task indicator; each Start above is matched by a Finish with
        /// the same key on both the success and the error path.
        /// </summary>
        enum LongTaskType
        {
            LoadDevices,
            UpdateFENRIVEXDoors,
            LoadFENRIVEXTags
        }
    }
}
