/*
 * Keeps the client-side cache of doors in step with the server and connects it to the Doors
 * editor. PreLoadCache loads controllers, readers, time periods and tenants into the shared cache
 * and binds sorted, filtered views of them to the editor's lists. GetItems loads the doors
 * themselves into the form's item source. Save and Delete first validate or confirm in a message
 * box, then call the injected doors client, and only after that change the cached collection. Each
 * server call runs between form.LongTask Start and Finish. InitNewObject fills a fresh door with
 * default settings and the first cached reader.
 */
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.AssaAbloy;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Common.AssaAbloy;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.AssaAbloy;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.HardwareConfiguration.AssaAbloy
{
    /// <summary>
    /// Works on the door collection held in globalData.Cache, reached through the CacheBase base
    /// class, so every view bound to that collection sees the adds and removes made here.
    /// </summary>
    public class DoorsCache : CacheBase
    {
        /// <summary>
        /// Keys passed to form.LongTask. Each Start in this class is paired with a Finish using the
        /// same key on both the success and the failure path.
        /// </summary>
        enum LongTaskType : int 
        { 
            SaveDoor,
            CheckDeleteDoor,
            DeleteDoor
        }

        private readonly ILoggerAdapter<DoorsCache> logger;
        /// <summary>
        /// Server client used by Save and Delete for Add, Update and Delete calls.
        /// </summary>
        private readonly Ultra.Interfaces.ServerClient.HardwareConfiguration.AssaAbloy.IDoors doors;


        public DoorsCache(GlobalData globalData, ILoggerAdapter<DoorsCache> logger, Ultra.Interfaces.ServerClient.HardwareConfiguration.AssaAbloy.IDoors doors) :
            base(globalData)
        {
            this.logger = logger;
            this.doors = doors;
        }

        #region Form life cycle

        /// <summary>
        /// Runs only when the form currently shows a Doors control; for any other content it
        /// returns before loading anything.
        /// </summary>
        internal async Task PreLoadCache(ITreeForm form)
        {
            if (form.ContentHolder.Content is not Doors control)
            {
                return;
            }
            // The list services come from the application's service provider, not from the
            // constructor, so they are resolved on each call.
            IControllers controllers = ((App)Application.Current).serviceProvider.GetRequiredService<IControllers>();
            IReaders readers = ((App)Application.Current).serviceProvider.GetRequiredService<IReaders>();
            Business.Interfaces.SystemAdministration.ITimePeriods timePeriods = ((App)Application.Current).serviceProvider.GetRequiredService<Business.Interfaces.SystemAdministration.ITimePeriods>();
            Business.Interfaces.HardwareConfiguration.ITenants tenants = ((App)Application.Current).serviceProvider.GetRequiredService<Business.Interfaces.HardwareConfiguration.ITenants>();

            // The four lookups are fetched in parallel, and binding starts only after all of them
            // have finished, so each cache collection below is filled.
            await Task.WhenAll(new List<Task>() {
                            this.GetServerData<AssaAbloyController>(form, globalData, () => controllers.GetList(form.ContentHolder, form)),
                            this.GetServerData<AssaAbloyReader>(form, globalData, () => readers.GetList(form.ContentHolder, form)),
                            this.GetServerData<TimePeriod>(form, globalData, () => timePeriods.GetList(form.ContentHolder, form)),
                            this.GetServerData<Tenant>(form, globalData, () => tenants.Get(form.ContentHolder, form))
            });

            control.ReadersListSource.Source = globalData.Cache.Get<AssaAbloyReader>();
            var collectionView = (ListCollectionView)control.ReadersListSource.View;
            collectionView.CustomSort = new ByNameSorter();
            collectionView.Filter = control.ReaderFilter;

            control.TimePeriodsListSource.Source = globalData.Cache.Get<TimePeriod>();
            collectionView = (ListCollectionView)control.TimePeriodsListSource.View;
            collectionView.CustomSort = new ByNameSorter();
            collectionView.Filter = control.TimePeriodFilter;

            // The three time-period sources share one cached collection, but each source gets its
            // own view with its own sort and filter.
            control.FirstPerosnActivateTimePeriodsListSource.Source = globalData.Cache.Get<TimePeriod>();
            collectionView = (ListCollectionView)control.FirstPerosnActivateTimePeriodsListSource.View;
            collectionView.CustomSort = new ByNameSorter();
            collectionView.Filter = control.TimePeriodFilter;

            control.AccessModeTimePeriodsListSource.Source = globalData.Cache.Get<TimePeriod>();
            collectionView = (ListCollectionView)control.AccessModeTimePeriodsListSource.View;
            collectionView.CustomSort = new ByNameSorter();
            collectionView.Filter = control.TimePeriodFilter;

            control.TenantsListSource.Source = globalData.Cache.Get<Tenant>();
            collectionView = (ListCollectionView)control.TenantsListSource.View;
            collectionView.CustomSort = new ByNameSorter();
            collectionView.Filter = control.TenantFilter;

            // Removes every entry except the first before appending the tenant view. A repeated
            // preload therefore replaces the previous container instead of stacking a second copy.
            while (control.TenantListCompositeCollection.Count > 1)
            {
                control.TenantListCompositeCollection.RemoveAt(control.TenantListCompositeCollection.Count - 1);
            }

            control.TenantListCompositeCollection.Add(new CollectionContainer
            {
                Collection = collectionView
            });

            // Controllers are handed to the form's filter last, after all the list views are
            // bound.
            await form.SetFilterBySource<AssaAbloyController>(globalData.Cache.Get<AssaAbloyController>());
        }

        #endregion Form life cycle

        internal async Task GetItems(ITreeForm form)
        {
            IDoors list = ((App)Application.Current).serviceProvider.GetRequiredService<IDoors>();
            await this.GetServerData<AssaAbloyDoor>(form, globalData, () => list.GetList(form.ContentHolder, form));

            // The flag is false while the source and sort are being replaced and is set back to
            // true only once both are in place.
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = globalData.Cache.Get<AssaAbloyDoor>();
            ((ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
            form.ItemsSortedSourceSorceCompletelySet = true;
        }

        /// <summary>
        /// Returns false, and leaves the cache unchanged, when validation fails or the server call
        /// throws.
        /// </summary>
        internal async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            ObservableCollection<AssaAbloyDoor> DoorsCache = globalData.Cache.Get<AssaAbloyDoor>();
            AssaAbloyDoor door = (AssaAbloyDoor)data;
            string str = string.Empty;
            // The name check ignores case and skips the door itself by ID. For example, saving
            // "Front" while another door with a different ID is named "FRONT" is rejected, but
            // renaming a door to its own name in new casing passes.
            if (DoorsCache.Any<AssaAbloyDoor>(x => x.Name.ToLower() == door.Name.ToLower() && x.ID != door.ID))
            {
                str = string.Format("Door with name '{0}' already exists", door.Name);
            }
            if (!string.IsNullOrEmpty(str))
            {
                ThemedMessageBox.Show("Door validation", str, 
                    MessageBoxButton.OK,
                    MessageBoxResult.OK,
                    new ThemedMessageBoxParameters(MessageBoxImage.Hand, false)
                    {
                        Owner = Window.GetWindow(form.ContentHolder),
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    });
                return false;
            }

            form.LongTask.Start(LongTaskType.SaveDoor);

            ObservableCollection<AssaAbloyReader>? hearders = globalData.Cache.Get<AssaAbloyReader>();
            if (hearders != null)
            {
                // The controller is copied from the chosen reader. If the reader is not in the
                // cache, the door keeps the ControllerID it already had.
                AssaAbloyReader? reader = hearders.FirstOrDefault(x => x.ID == door.ReaderID);
                if (reader != null)
                {
                    door.ControllerID = reader.ControllerID;
                }
            }

            try
            {
                // An ID of int.MaxValue is treated as a door that does not exist yet. The server's
                // Add returns the real ID, which replaces it.
                if (door.ID == int.MaxValue)
                {
                    door.ID = await doors.Add(door, default);                    
                    door.IsFullObject = true;
                    // A new door enters the cache only after Add succeeds, so a failed add leaves
                    // no entry behind.
                    DoorsCache.Add(door);
                }
                else
                {
                    await doors.Update(door, default);
                }
                // Ends the edit that was just saved and immediately opens a new one, leaving the
                // door in edit mode.
                door.EndEdit();
                door.BeginEdit();
            }
            catch (Exception ex)
            {
                // Finish must run here as well, or the SaveDoor task would stay started after a
                // failed request.
                form.LongTask.Finish(LongTaskType.SaveDoor);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex, null); return false;
            }

            form.LongTask.Finish(LongTaskType.SaveDoor);
            return true;
        }
    
        /// <summary>
        /// Non-door objects are ignored. Only the fields set below get defaults; everything else
        /// keeps its initial value.
        /// </summary>
        internal void InitNewObject(BaseClass baseClass)
        {
            if (baseClass is not AssaAbloyDoor door)
            {
                return;
            }

            door.ShuntTime = 30;
            door.UnlockTime = 5;
            door.AlternateUnlockTime = 10;

            door.SecuredRxHeld = true;
            door.SecuredAjar = true;
            door.SecuredForced = true;
            door.SecuredNormal = true;
            door.SecuredAccessGranted = true;
            door.SecuredAccessDenied = true;

            door.PassageRxHeld = true;
            door.PassageAjar = true;
            door.PassageNormal = true;
            door.AutoUnlockTimePeriodID = 0;

            door.SecondCredentialTimeout = 5;
            door.AntiTailgateDelay = 5;
            door.InvalideCredentialLockout = 5;
            door.LockoutDuration = 5;

            door.FirstPersonActivateTimePeriodID = 0;
            // These fields start at -1, while AutoUnlockTimePeriodID and
            // FirstPersonActivateTimePeriodID start at 0.
            door.AccessModeTimePeriodID = -1;

            door.AccessMode = AccessPointModeType.Card_And_PIN;
            door.AltTenantID = -1;

            // Takes the first reader in cache order, not in name order. With no cached readers,
            // ReaderID and ControllerID are left as they were.
            AssaAbloyReader? reader = globalData.Cache.Get<AssaAbloyReader>()?.FirstOrDefault();
            if (reader != null)
            {
                door.ControllerID = reader.ControllerID;
                door.ReaderID = reader.ID;
            }
        }

        /// <summary>
        /// Returns false if the user answers anything but Yes or the request fails. Yes is the
        /// dialog's default button.
        /// </summary>
        internal async Task<bool> Delete(ITreeForm form, IBaseClass data)
        {
            if (
                ThemedMessageBox.Show("Door deleting...", "Do you really want to delete current door?",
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

            form.LongTask.Start(LongTaskType.DeleteDoor);
            try
            {
                // The cached door is looked up before the server call. First throws if it is
                // missing, which goes to the catch block, so the server delete is never sent.
                AssaAbloyDoor current = globalData.Cache.Get<AssaAbloyDoor>().First(x => x.ID == data.ID);
                await doors.Delete(data.ID, default);
                // The door is removed from the cache only after the server delete succeeds.
                globalData.Cache.Get<AssaAbloyDoor>().Remove(current);
                form.LongTask.Finish(LongTaskType.DeleteDoor);
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.DeleteDoor);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex, null); return false;
            }

            return true;
        }
    }
}
