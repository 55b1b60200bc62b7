/*
 * Manages doors for a tree-style editing form, using the shared door collection in
 * globalData.Cache as the working copy of the server's data. Save and Delete first check the
 * user's input, the door-count license and the toggle-mode license, then call the injected doors
 * service, and change the cached collection only after the server call succeeds. PreLoadCache and
 * GetItemsSource fill the cache through GetServerData and bind sorted, filtered views to the Doors
 * control and to the form's item list. GetAsync loads the full record for a door on demand.
 * InitNewObject chooses a free address for a new door, and CopyDoor uses it when cloning one. A
 * new, unsaved door is marked by an ID of int.MaxValue, and the server calls for Save, Delete and
 * GetAsync are wrapped in a LongTask Start/Finish pair that uses the same key on both the success
 * path and the failure path.
 */
using DevExpress.Xpf.Core;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
using GalleLin.Common;
using GalleLin.Common.DCD;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.Ultra.Interfaces.ServerClient.Settings;
using GalleLin.Ultra.Business.Interfaces.SystemAdministration;
using CommonEscort = GalleLin.Common;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;


namespace GalleLin.Ultra.UI.HardwareConfiguration.DCD
{
    public class DoorsCache : CacheBase
    {
        /// <summary>
        /// Service used here for Add, Update, Delete and Get; PreLoadCache and GetItemsSource
        /// instead resolve IDoors from the application's service provider.
        /// </summary>
        private readonly IDoors doors;

        /// <summary>
        /// Keys passed to form.LongTask.Start and Finish; each Start in this class is paired with a
        /// Finish using the same key.
        /// </summary>
        private enum LongTaskType { SaveDoor, DeleteDoor, LoadDoorInfo }



        public DoorsCache(GlobalData globalData, IDoors doors) : base(globalData)
        {
            this.doors = doors;
        }

        /// <summary>
        /// Compares the count of all cached doors with the DCD_DOOR license quantity, which
        /// defaults to 3 when no such license entry exists. LicenseOK allows the count to equal the
        /// limit, so existing doors can still be saved, while CanAddNewItem needs room for one
        /// more. Example: limit 3 with 3 doors cached gives LicenseOK true and CanAddNewItem false.
        /// A null cache makes both true.
        /// </summary>
        public LicenseHelper IsLicenseOK()
        {
            int licenseQuantity = 3;
            HardwareLicense license = globalData.License.Hardware.FirstOrDefault(x => x.Hardware == LicenseFeature.DCD_DOOR);
            ObservableCollection<DCDDoor> DoorCache = globalData.Cache.Get<DCDDoor>();
            if (license != null)
                licenseQuantity = license.Quantity;
            if (DoorCache != null)
                return new LicenseHelper { LicenseOK = DoorCache.Count <= licenseQuantity, CanAddNewItem = DoorCache.Count < licenseQuantity };
            else
                return new LicenseHelper { LicenseOK = true, CanAddNewItem = true };

        }

        /// <summary>
        /// Counts the doors that use toggle mode or the Lock_Unlock first relay mode against the
        /// DCD_AUTO_DOOR license, whose limit is 0 when no license entry exists. Union counts a
        /// door that matches both conditions only once.
        /// </summary>
        public LicenseHelper IsToggleModeLicenseOK(int doorID)
        {
            int licenseQuantity = 0;
            HardwareLicense license = globalData.License.Hardware.FirstOrDefault(x => x.Hardware == LicenseFeature.DCD_AUTO_DOOR);
            ObservableCollection<DCDDoor> DoorCache = globalData.Cache.Get<DCDDoor>();
            if (license != null)
                licenseQuantity = license.Quantity;
            if (DoorCache != null)
            {
                IEnumerable<DCDDoor> x = DoorCache.Where(x => x.ToggleMode).Union(DoorCache.Where(x => x.FirstRelayMode == FirstRelayMode.Lock_Unlock));
                var usedDoorsQuantity = DoorCache.Where(x => x.ToggleMode).Union(DoorCache.Where(x => x.FirstRelayMode == FirstRelayMode.Lock_Unlock)).Count();
                bool licenseOK = usedDoorsQuantity < licenseQuantity;
                // When the used count exactly equals the limit, the door with doorID still passes
                // if it is already one of the counted doors, so an existing toggle door can be
                // saved again. Example: limit 2 with doors 5 and 7 toggled gives true for 5 and
                // false for any other ID. A count above the limit always fails.
                if (usedDoorsQuantity > 0 && !licenseOK && licenseQuantity == usedDoorsQuantity)
                    licenseOK = x.Any(x => x.ID == doorID);
                return new LicenseHelper { LicenseOK = licenseOK, CanAddNewItem = licenseOK };
            }
            else
                return new LicenseHelper { LicenseOK = true, CanAddNewItem = true };

        }

        /// <summary>
        /// Validation runs in this order: name and address clashes, then the door-count license,
        /// then the toggle license. Any failure shows a message and returns false before the server
        /// is contacted.
        /// </summary>
        internal async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            DCDDoor door = (DCDDoor)data;
            string ValidationString = String.Empty;

            ObservableCollection<DCDDoor> DoorCache = globalData.Cache.Get<DCDDoor>();
            // Names are compared case-insensitively. Excluding door.ID keeps a door from clashing
            // with its own cached entry.
            if (DoorCache.Any(x => x.Name.ToLower() == door.Name.ToLower() && x.ID != door.ID))
                ValidationString = $"Door with name '{door.Name}' already exists";
            // An address only clashes with doors on the same controller.
            if (DoorCache.Any(x => x.Address == door.Address && x.ID != door.ID && x.ControllerID == door.ControllerID))
            {
                // Both clash messages go into one dialog, on separate lines.
                if (ValidationString != string.Empty)
                    ValidationString += Environment.NewLine;
                ValidationString += $"Door with address '{door.Address}' already exists";
            }
            Window window = Window.GetWindow(form.ContentHolder);

            if (!String.IsNullOrEmpty(ValidationString))
            {
                ThemedMessageBox.Show("Door validation", ValidationString, MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Hand, false)
                {
                    Owner = window,
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                });
                return false;
            }
            // Because && binds tighter than ||, new doors need CanAddNewItem, while existing doors
            // only need LicenseOK.
            if (door.ID == int.MaxValue && !IsLicenseOK().CanAddNewItem ||
                door.ID != int.MaxValue && !IsLicenseOK().LicenseOK)
            {
                ThemedMessageBox.Show("Door validation", "The maximum number of Doors has been exceeded. Please see your administrator to increase this limit.", MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Hand, false)
                {
                    Owner = window,
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                });
                return false;
            }
            // The toggle license is checked only for doors that would count toward it.
            if (door.ToggleMode || door.FirstRelayMode == FirstRelayMode.Lock_Unlock)
            {
                if (!IsToggleModeLicenseOK(door.ID).LicenseOK)
                {
                    ThemedMessageBox.Show("Door validation", "The maximum number of Doors with toggle mode has been exceeded. Please see your administrator to increase this limit.", MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Hand, false)
                    {
                        Owner = window,
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    });
                    return false;
                }
            }
            // The emergency-mode object receives the door's identity and settings before sending;
            // for a new door the ID copied here is still int.MaxValue.
            if (door.EmergencyMode != null)
            {
                door.EmergencyMode.Name = door.Name;
                door.EmergencyMode.Description = door.Description;
                door.EmergencyMode.ControllerID = door.ControllerID;
                door.EmergencyMode.Address = door.Address;
                door.EmergencyMode.AlarmMode = door.AlarmMode;
                door.EmergencyMode.SelectedEvents = door.SelectedEvents;
                door.EmergencyMode.TenantID = door.TenantID;
                door.EmergencyMode.AltTenantID = door.AltTenantID;
                door.EmergencyMode.AntiPassbackMode = door.AntiPassbackMode;
                door.EmergencyMode.ExitDoor = door.ExitDoor;
                door.EmergencyMode.ID = door.ID;
            }

            form.LongTask.Start(LongTaskType.SaveDoor);
            // The new-door path takes the server-assigned ID, events, ActiveForAlarm flag and
            // alarm IDs from the Add response, matching alarms by Number. First throws if an alarm
            // number is missing from the response; the catch reports the error and returns false.
            if (door.ID == int.MaxValue)
            {
                try
                {
                    DCDDoor res = await doors.Add(door);
                    door.ID = res.ID;
                    door.SelectedEvents = res.SelectedEvents;
                    door.ActiveForAlarm = res.ActiveForAlarm;
                    foreach (var item in door.Alarms)
                    {
                        item.ID = res.Alarms.First(x => x.Number == item.Number).ID;
                    }
                    // Marks the door as complete so GetAsync does not fetch it again.
                    door.IsFullObject = true;

                }
                catch (Exception ex)
                {
                    form.LongTask.Finish(LongTaskType.SaveDoor);
                    HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                    return false;
                }
                // The door enters the cache only after Add succeeded, so a failed add leaves no
                // entry.
                DoorCache.Add(door);
            }
            else
            {
                try
                {
                    DCDDoor res = await doors.Update(door);
                    foreach (var item in door.Alarms)
                    {
                        item.ID = res.Alarms.First(x => x.Number == item.Number).ID;
                    }
                    door.SelectedEvents = res.SelectedEvents;
                    door.ActiveForAlarm = res.ActiveForAlarm;
                    form.RefreshItemSorting();
                    // Original holds the door's values from before this edit. If the anti-passback
                    // mode has moved away from Controller_Based_Soft or Server_Based, every cached
                    // door that used this door as its exit door is reset to no exit door and mode
                    // None. EndEdit commits that reset on those doors locally; they are not sent
                    // to the server here.
                    DCDDoor original = ((DCDDoor)door.Original);
                    if (original.AntiPassbackMode != door.AntiPassbackMode)
                    {
                        if (original.AntiPassbackMode == DoorAntiPassbackMode.Controller_Based_Soft || original.AntiPassbackMode == DoorAntiPassbackMode.Server_Based)
                        {
                            DoorCache.Where(x => x.ExitDoor == door.ID).ToList().ForEach(x =>
                            {
                                x.ExitDoor = 0;
                                x.AntiPassbackMode = DoorAntiPassbackMode.None;
                                x.EndEdit();
                            });
                        }
                    }
                }

                catch (Exception ex)
                {
                    form.LongTask.Finish(LongTaskType.SaveDoor);
                    HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                    return false;
                }
            }

            // EndEdit then BeginEdit commits the saved values and opens a new edit session, so
            // later changes are tracked against what the server now holds.
            if (door.EmergencyMode != null)
            {
                door.EmergencyMode.EndEdit();
                door.EmergencyMode.BeginEdit();
            }

            door.EndEdit();
            door.BeginEdit();
            // This Finish covers the success path; each failure path calls Finish in its own
            // catch.
            form.LongTask.Finish(LongTaskType.SaveDoor);
            return true;
        }

        /// <summary>
        /// Does nothing unless the form hosts a Doors control. The five cache loads and the
        /// customer-option read run at the same time. The view bindings below run only after
        /// Task.WhenAll, because they read the collections those loads put into globalData.Cache.
        /// </summary>
        public async Task PreLoadCache(ITreeForm form)
        {
            if (!(form.ContentHolder.Content is Doors control))
                return;

            var provider = ((App)System.Windows.Application.Current).serviceProvider;
            var tenantsService = provider.GetService<ITenants>();
            var sitesService = provider.GetService<GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.DCD.ISites>();
            var doorsService = provider.GetService<GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.DCD.IDoors>();
            var cardFormatsService = provider.GetService<ICardFormats>();
            var timePeriodsService = provider.GetService<ITimePeriods>();
            var customerSettingsService = provider.GetService<ICustomerSettings>();
            var tasks = new List<Task>() {
                this.GetServerData(form, globalData, () => tenantsService.Get(form.ContentHolder,form)),
                this.GetServerData(form, globalData, () => sitesService.GetList(form.ContentHolder,form)),
                this.GetServerData(form, globalData, () => doorsService.GetList(form.ContentHolder,form)),
                this.GetServerData(form, globalData, () => timePeriodsService.GetList(form.ContentHolder,form)),
                this.GetServerData(form, globalData, () => cardFormatsService.Get(form.ContentHolder,form)),
            };

            // Set by the continuation and read only after WhenAll, so it already holds its final
            // value when read.
            bool DoorsCommentBlockVisible = false;
            tasks.Add(customerSettingsService.CustomerOption_Get(CommonEscort.CustomerOption.DoorsCommentStatus)
                .ContinueWith(t =>
                {
                    // Rethrowing inside Handle faults the continuation task, so Task.WhenAll
                    // throws and none of the bindings below are applied.
                    if (t.Exception != null)
                    {
                        t.Exception.Handle((ex) =>
                        { throw ex; });
                        return;
                    }
                    if (t.IsCompletedSuccessfully && t.Result != null)
                    {
                        // The option's Description text is turned into the flag with the ToBoolean
                        // extension.
                        DoorsCommentBlockVisible = t.Result.Description.ToBoolean();
                    }
                }));
            await Task.WhenAll(tasks);

            control.TimeZoneListSource.Source = globalData.Cache.Get<TimePeriod>();
            // The sources are ObservableCollections, so WPF gives them ListCollectionView views,
            // which the casts rely on to set CustomSort and Filter.
            var lcw = (ListCollectionView)control.TimeZoneListSource.View;
            lcw.CustomSort = new ByNameSorter();

            control.SitesListSource.Source = globalData.Cache.Get<DCDSite>();
            lcw = (ListCollectionView)control.SitesListSource.View;
            lcw.CustomSort = new ByNameSorter();

            // The form's filter is built from the cached sites.
            await form.SetFilterBySource(globalData.Cache.Get<DCDSite>());

            control.ExitDoorListSource.Source = globalData.Cache.Get<DCDDoor>();
            lcw = (ListCollectionView)control.ExitDoorListSource.View;
            lcw.CustomSort = new ByNameSorter();
            lcw.Filter = control.FilterExitDoor;
            // Removes every entry after the first before appending the view, so loading again does
            // not stack duplicate containers; the first entry is left in place.
            while (control.ExitDoorListCompositeCollection.Count > 1)
                control.ExitDoorListCompositeCollection.RemoveAt(control.ExitDoorListCompositeCollection.Count - 1);
            control.ExitDoorListCompositeCollection.Add(new System.Windows.Data.CollectionContainer() { Collection = lcw });

            control.TenantsListSource.Source = globalData.Cache.Get<Tenant>();
            lcw = (ListCollectionView)control.TenantsListSource.View;
            lcw.CustomSort = new ByNameSorter();
            lcw.Filter = control.TenantFilter;
            while (control.TenantListCompositeCollection.Count > 1)
                control.TenantListCompositeCollection.RemoveAt(control.TenantListCompositeCollection.Count - 1);
            control.TenantListCompositeCollection.Add(new System.Windows.Data.CollectionContainer() { Collection = lcw });

            // A true option shows CommentText and hides CommentBlock; false does the reverse.
            if (DoorsCommentBlockVisible)
            {
                control.CommentBlock.Visibility = Visibility.Collapsed;
                control.CommentText.Visibility = Visibility.Visible;
            }
            else
            {
                control.CommentBlock.Visibility = Visibility.Visible;
                control.CommentText.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Reloads the door list from the server and binds it, sorted by name, as the form's item
        /// source. The form's completely-set flag is false during the swap and true after it. The
        /// current item's edit session is then committed and reopened.
        /// </summary>
        public async Task GetItemsSource(ITreeForm form)
        {
            var provider = ((App)System.Windows.Application.Current).serviceProvider;
            var doorsService = provider.GetService<GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.DCD.IDoors>();
            await this.GetServerData(form, globalData, () => doorsService.GetList(form.ContentHolder, form));
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = globalData.Cache.Get<DCDDoor>();
            ((ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
            (form.ContentHolder.DataContext as IBaseClass)?.EndEdit();
            (form.ContentHolder.DataContext as IBaseClass)?.BeginEdit();
            form.ItemsSortedSourceSorceCompletelySet = true;
        }

        /// <summary>
        /// Nothing is sent unless the user answers Yes. The cache entry is removed only after the
        /// server delete returns. If the door is not in the cache, First throws, and the catch
        /// reports the error and returns false.
        /// </summary>
        public async Task<bool> Delete(ITreeForm form, IBaseClass data)
        {
            if (ThemedMessageBox.Show("Door deleting...", "Do you really want to delete current door?", MessageBoxButton.YesNo, MessageBoxResult.Yes, new ThemedMessageBoxParameters(MessageBoxImage.Question, false)
            {
                Owner = Window.GetWindow(form.ContentHolder),
                ShowActivated = true,
                AllowTextSelection = true,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
            }) != MessageBoxResult.Yes)
                return false;
            form.LongTask.Start(LongTaskType.DeleteDoor);
            try
            {
                await doors.Delete(data.ID);
                ObservableCollection<DCDDoor> cache = globalData.Cache.Get<DCDDoor>();
                DCDDoor elementForDelete = cache.First(x => x.ID == data.ID);
                cache.Remove(elementForDelete);
                form.LongTask.Finish(LongTaskType.DeleteDoor);
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.DeleteDoor);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Skips null data, non-door data, doors already fully loaded and unsaved new doors, whose
        /// ID is int.MaxValue.
        /// </summary>
        public async Task GetAsync(ITreeForm form, IBaseClass data)
        {
            if (data == null)
                return;
            if (!(data is DCDDoor door) || door.IsFullObject || door.ID == int.MaxValue)
                return;
            form.LongTask.Start(LongTaskType.LoadDoorInfo);
            try
            {
                var res = await doors.Get(data.ID);
                // HasChanges is read before Update merges in the server data. If the user had no
                // pending edits, EndEdit commits the loaded values so they are not shown as
                // changes. Otherwise the edit session stays open.
                bool hasChanges = door.HasChanges;
                door.Update(res);
                door.AlarmsSimple = null;
                door.IsFullObject = true;
                if (!hasChanges)
                    door.EndEdit();
                form.LongTask.Finish(LongTaskType.LoadDoorInfo);
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.LoadDoorInfo);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
            }
        }

        /// <summary>
        /// Gives a new door a controller and a free address. When ControllerID is 0, the first
        /// cached site's ID is used, or 0 if there are no sites. The used addresses on that
        /// controller are then sorted.
        /// </summary>
        internal void InitNewObject(GalleLin.ClientCommon.WebServiceModels.BaseClass baseClass)
        {
            if (!(baseClass is DCDDoor newDoor))
                return;
            if (newDoor.ControllerID == 0)
                newDoor.ControllerID = globalData.Cache.Get<DCDSite>()?.FirstOrDefault()?.ID ?? 0;
            int[] addresses = globalData.Cache.Get<DCDDoor>()?
                .Where(x => x.ControllerID == newDoor.ControllerID)?
                .OrderBy(x => x.Address)?
                .Select(x => (int)x.Address)?.ToArray() ?? new int[0];

            if (addresses.Length == 0)
                newDoor.Address = 0;
            else if (addresses.Length != 0)
            {
                // Range(0, max) gives 0 to max-1, so the lowest gap below the highest used address
                // is chosen. Example: [0,1,3] gives [2], so the address is 2. With no gaps, for
                // example [0,1,2], the range is empty and the address becomes the count, 3.
                var fAd = Enumerable.Range(0, addresses[addresses.Length - 1]).Except(addresses).ToArray();
                if (fAd.Length != 0)
                    newDoor.Address = (byte)fAd[0];
                else
                    newDoor.Address = (byte)addresses.Length;
            }

            // Any chosen address above 99 falls back to 0.
            if (newDoor.Address > 99)
                newDoor.Address = 0;
        }

        /// <summary>
        /// CopyStarted is true on the control only while the copy runs. The source values are
        /// copied into the destination, and the name is emptied. If the destination's name equalled
        /// NameWithParent, NameWithParent is cleared first. InitNewObject then gives the copy a
        /// free address on the source's controller, and EndEdit/BeginEdit makes this state the new
        /// baseline.
        /// </summary>
        public void CopyDoor(ITreeForm sender, BaseHardwareClass src, BaseHardwareClass destination)
        {
            if (!(sender.ContentHolder.Content is Doors control))
                return;
            control.CopyStarted = true;
            var dstDoor = (DCDDoor)destination;
            destination.Update(src);
            if (destination.Name == destination.NameWithParent)
                destination.NameWithParent = null;
            destination.Name = string.Empty;
            InitNewObject(dstDoor);
            destination.EndEdit();
            destination.BeginEdit();
            control.CopyStarted = false;
        }
    }
}
