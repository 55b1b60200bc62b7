/*
 * Keeps the shared client cache of DCD floors in step with the server and with the elevator cars
 * that point at them. Save checks name and address uniqueness per elevator and a floor licence
 * limit, then adds or updates through the floors service and rewrites each linked car's
 * SelectedFloors list. Delete and GetAsync follow the same pattern: a server call first, then
 * cache changes, bracketed by a LongTask Start and Finish pair. PreLoadCache and GetItemsSource
 * fill globalData.Cache through list services and bind the view's collection sources to those
 * cached collections.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Xpf.Core;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System;
using Microsoft.Extensions.DependencyInjection;

using GalleLin.Common;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.ClientCommon.WebServiceModels;


namespace GalleLin.Ultra.UI.HardwareConfiguration.DCD
{
    public class FloorsCache : CacheBase
    {
        /// <summary>
        /// Keys passed to form.LongTask.Start and Finish, so each Start is matched by a Finish with
        /// the same value on the success and failure paths.
        /// </summary>
        private enum LongTaskType
        {
            SaveRcdRelays,
            SaveFloors,
            DeleteFloors,
            LoadFloorInfo
        };
        /// <summary>
        /// Service for single-floor calls (Add, Update, Delete, Get); the floor list is loaded
        /// through a separately resolved service in GetItemsSource.
        /// </summary>
        private readonly IFloors floors;

        public FloorsCache(GlobalData globalData, IFloors floors) : base(globalData)
        {
            this.floors = floors;
        }

        /// <summary>
        /// Filter predicate: items that are not floors, or a combo value that is not hardware,
        /// always pass; a selected ID of int.MinValue shows every floor. Example: elevator 7
        /// selected keeps floors with ElevatorID 7 and hides those with ElevatorID 8.
        /// </summary>
        public static bool FilterFloorsByElevator(object Item, object ControllersListComboBox)
        {
            if (Item is not DCDFloor floor)
                return true;

            if (ControllersListComboBox is not BaseHardwareClass selectedElevator)
                return true;

            return floor.ElevatorID == selectedElevator.ID || selectedElevator.ID == int.MinValue;
        }

        /// <summary>
        /// Returns false on a validation, licence or server failure and true once the floor is
        /// stored; an ID of int.MaxValue marks a floor not yet on the server.
        /// </summary>
        internal async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            DCDFloor floor = (DCDFloor)data;

            var validationError = string.Empty;
            ObservableCollection<DCDFloor> FloorsCache = globalData.Cache.Get<DCDFloor>();
            // Names compare case-insensitively, only within the same elevator and excluding the
            // floor itself. If both name and address clash, the address message wins because it is
            // assigned second.
            if (FloorsCache.Any(x => x.Name.ToLower() == floor.Name.ToLower() && x.ID != floor.ID && x.ElevatorID == floor.ElevatorID))
            {
                validationError = $"Floor with name '{floor.Name}' already exists";
            }
            if (FloorsCache.Any(x => x.Address == floor.Address && x.ID != floor.ID && x.ElevatorID == floor.ElevatorID))
            {
                validationError = $"Floor with address '{floor.Address}' already exists";
            }

            if (!string.IsNullOrEmpty(validationError))
            {
                ThemedMessageBox.Show("Floor validation", validationError, MessageBoxButton.OK, MessageBoxResult.OK,
                    new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                    {
                        ShowActivated = true,
                        AllowTextSelection = true,
                        Owner = Window.GetWindow(form.ContentHolder),
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    });
                return false;
            }

            LicenseHelper licenseIsOK = IsFloorLicenseOK();
            // A new floor needs CanAddNewItem (count below the limit), an existing one only
            // LicenseOK (count at or below it). Example: limit 3 with 3 cached floors rejects
            // adding but still allows editing.
            if ((floor.ID == int.MaxValue && !licenseIsOK.CanAddNewItem) || (floor.ID != int.MaxValue && !licenseIsOK.LicenseOK))
            {
                ThemedMessageBox.Show("Floor validation",
                    "The maximum number of floors has been exceeded. Please see your administrator to increase this limit.",
                    MessageBoxButton.OK,
                    MessageBoxResult.OK,
                    new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                    {
                        ShowActivated = true,
                        AllowTextSelection = true,
                        Owner = Window.GetWindow(form.ContentHolder),
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    });
                return false;
            }

            // Started only after validation, so the early returns above need no Finish; every path
            // after this calls Finish before returning.
            form.LongTask.Start(LongTaskType.SaveFloors);

            // Falls back to an empty collection when no cars are cached, so the joins below simply
            // yield nothing.
            ObservableCollection<DCDElevatorCar> ElevatorCarsCache = globalData.Cache.Get<DCDElevatorCar>() ?? new ObservableCollection<DCDElevatorCar>();

            if (floor.ID == int.MaxValue)
            {
                try
                {
                    // The server's ID replaces the int.MaxValue placeholder before the floor
                    // enters the cache and before that ID is appended to car lists.
                    floor.ID = await floors.Add(floor);
                }
                catch (Exception ex)
                {
                    form.LongTask.Finish(LongTaskType.SaveFloors);
                    HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                    return false;
                }

                // Marking the floor full makes GetAsync skip fetching it again.
                floor.IsFullObject = true;
                FloorsCache.Add(floor);

                if (ElevatorCarsCache != null)
                {
                    // Joins cached cars against the car IDs parsed from ActiveReaders. Example:
                    // ActiveReaders "4,9" and new floor ID 12 turn car 4's SelectedFloors "1,2"
                    // into "1,2,12", and an empty list into "12".
                    foreach (DCDElevatorCar eCar in ElevatorCarsCache.Join(floor.ActiveReaders.StringToArrayOfInt(),
                                                                         el => el.ID,
                                                                         id => id,
                                                                         (el, id) => el))
                    {
                        if (eCar.SelectedFloors.Length == 0)
                        {
                            eCar.SelectedFloors = floor.ID.ToString();
                        }
                        else
                        {
                            eCar.SelectedFloors = $"{eCar.SelectedFloors},{floor.ID}";
                        }
                        // EndEdit is called on each changed car, the same call used on the floor
                        // after saving.
                        eCar.EndEdit();
                    }
                }
            }
            else
            {
                try
                {
                    // The server update runs before any car list changes, so a failure leaves the
                    // cars untouched.
                    await floors.Update(floor);

                    if (ElevatorCarsCache != null)
                    {
                        // Old car IDs come from floor.Original and new ones from the current
                        // values; only the differences are applied. Example: old "1,2", new "2,3"
                        // removes the floor from car 1, adds it to car 3 and leaves car 2 alone.
                        var oldSelectables = ((DCDFloor)floor.Original).ActiveReaders.StringToArrayOfInt();
                        var newSelectables = floor.ActiveReaders.StringToArrayOfInt();

                        foreach (DCDElevatorCar eCar in ElevatorCarsCache.Join(oldSelectables.Except(newSelectables),
                                                                               eCar => eCar.ID,
                                                                               i => i,
                                                                               (eCar, i) => eCar))
                        {
                            List<int> eCarList = new List<int>(eCar.SelectedFloors.StringToArrayOfInt());
                            // List.Remove drops only the first occurrence of the floor ID.
                            eCarList.Remove(floor.ID);
                            eCar.SelectedFloors = string.Join(",", eCarList);

                            eCar.EndEdit();
                        }
                        foreach (DCDElevatorCar eCar in ElevatorCarsCache.Join(newSelectables.Except(oldSelectables),
                                                                               eCar => eCar.ID,
                                                                               i => i,
                                                                               (eCar, i) => eCar))
                        {
                            List<int> eCarList = new List<int>(eCar.SelectedFloors.StringToArrayOfInt());
                            eCarList.Add(floor.ID);
                            eCar.SelectedFloors = string.Join(",", eCarList);

                            eCar.EndEdit();
                        }
                    }

                    // The item list is sorted by name (see GetItemsSource), and an update may have
                    // changed the name.
                    form.RefreshItemSorting();
                }
                catch (Exception ex)
                {
                    form.LongTask.Finish(LongTaskType.SaveFloors);
                    HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                    return false;
                }
            }

            // The EndEdit/BeginEdit pair runs once the floor matches the server, as GetAsync also
            // does.
            floor.EndEdit();
            floor.BeginEdit();

            form.LongTask.Finish(LongTaskType.SaveFloors);

            return true;
        }
        /// <summary>
        /// The limit defaults to 3 unless the licence has a LicenseFeature.FireAlarmRelay entry,
        /// whose Quantity replaces it. Example: Quantity 5 with 5 cached floors gives LicenseOK
        /// true and CanAddNewItem false; with no floor cache both are true.
        /// </summary>
        private LicenseHelper IsFloorLicenseOK()
        {
            int Quantity = 3;
            HardwareLicense license = globalData.License.Hardware.FirstOrDefault(x => x.Hardware == LicenseFeature.FireAlarmRelay);
            ObservableCollection<DCDFloor> FloorsCache = globalData.Cache.Get<DCDFloor>();
            if (license != null)
            {
                Quantity = license.Quantity;
            }
            if (FloorsCache != null)
            {
                return new LicenseHelper { LicenseOK = FloorsCache.Count <= Quantity, CanAddNewItem = FloorsCache.Count < Quantity };
            }
            return new LicenseHelper { LicenseOK = true, CanAddNewItem = true };
        }

        /// <summary>
        /// Does nothing unless the holder's content is the Floors view. Five lookup lists load in
        /// parallel, and the view sources are bound only after all finish so the cache holds each
        /// collection.
        /// </summary>
        public async Task PreLoadCache(ITreeForm form)
        {
            if (((ContentControl)form.ContentHolder).Content is not Floors content)
                return;

            // Services are taken from the application's service provider here instead of the
            // constructor.
            ServiceProvider service = ((App)Application.Current).serviceProvider;
            Business.Interfaces.HardwareConfiguration.ITenants tenants = service.GetService<Business.Interfaces.HardwareConfiguration.ITenants>();
            Business.Interfaces.HardwareConfiguration.DCD.ISites sites = service.GetService<Business.Interfaces.HardwareConfiguration.DCD.ISites>();
            Business.Interfaces.HardwareConfiguration.DCD.IElevators elevators = service.GetService<Business.Interfaces.HardwareConfiguration.DCD.IElevators>();
            Business.Interfaces.SystemAdministration.ITimePeriods timePeriods = service.GetService<Business.Interfaces.SystemAdministration.ITimePeriods>();
            Business.Interfaces.HardwareConfiguration.DCD.IElevatorCars elevatorCars = service.GetService<Business.Interfaces.HardwareConfiguration.DCD.IElevatorCars> ();

            await Task.WhenAll(new List<Task>(5)
            {
                this.GetServerData(form, this.globalData, () => tenants.Get(form.ContentHolder, form)),

                this.GetServerData(form, this.globalData, () => sites.GetList(form.ContentHolder, form)),
                this.GetServerData(form, this.globalData, () => elevators.GetList(form.ContentHolder, form)),
                this.GetServerData(form, this.globalData, () => timePeriods.GetList(form.ContentHolder, form)),
                this.GetServerData(form, this.globalData, () => elevatorCars.GetList(form.ContentHolder, form))
            });

            content.ElevatorsListSource.Source = globalData.Cache.Get<DCDElevator>();
            ListCollectionView listView = (ListCollectionView)content.ElevatorsListSource.View;
            listView.CustomSort = new ByNameSorter();

            // The elevator collection is handed to the form as the source of its filter.
            await form.SetFilterBySource(globalData.Cache.Get<DCDElevator>());

            content.TimeZoneListSource.Source = globalData.Cache.Get<TimePeriod>();
            listView = (ListCollectionView)content.TimeZoneListSource.View;
            listView.CustomSort = new ByNameSorter();
            // Filters are methods of the Floors view, so they run against its current state.
            listView.Filter = content.FilterBySite;

            content.ElevatorCarsListSource.Source = globalData.Cache.Get<DCDElevatorCar>();
            listView = (ListCollectionView)content.ElevatorCarsListSource.View;
            listView.CustomSort = new ByNameSorter();
            listView.Filter = content.ElevatorCarFilter;

            content.TenantsListSource.Source = globalData.Cache.Get<Tenant>();
            listView = (ListCollectionView)content.TenantsListSource.View;
            listView.CustomSort = new ByNameSorter();
            listView.Filter = content.TenantFilter;

            // Keeps only the first entry of the composite collection and replaces the rest, so
            // repeated PreLoadCache calls do not stack tenant containers.
            while (content.TenantListCompositeCollection.Count > 1)
            {
                content.TenantListCompositeCollection.RemoveAt(content.TenantListCompositeCollection.Count - 1);
            }
            content.TenantListCompositeCollection.Add(new CollectionContainer { Collection = listView });
        }

        /// <summary>
        /// Loads the floor list into the cache, then binds the form's sorted source to the cached
        /// floor collection.
        /// </summary>
        public async Task GetItemsSource(ITreeForm form)
        {
            Business.Interfaces.HardwareConfiguration.DCD.IFloors floors = ((App)Application.Current).serviceProvider.GetService<Business.Interfaces.HardwareConfiguration.DCD.IFloors>();
            await this.GetServerData(form, this.globalData, () => floors.GetList(form.ContentHolder, form));

            // The flag is lowered while Source and CustomSort are replaced and raised again once
            // both are set.
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = globalData.Cache.Get<DCDFloor>();
            ((ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
            form.ItemsSortedSourceSorceCompletelySet = true;
        }

        /// <summary>
        /// Anything but a Yes answer returns false without calling the server.
        /// </summary>
        public async Task<bool> Delete(ITreeForm form, IBaseClass data)
        {
            if (ThemedMessageBox.Show("Floor deleting...", "Do you really want to delete current floor?", MessageBoxButton.YesNo, MessageBoxResult.Yes,
                    new ThemedMessageBoxParameters(MessageBoxImage.Question, false)
                    {
                        ShowActivated = true,
                        AllowTextSelection = true,
                        Owner = Window.GetWindow(form.ContentHolder),
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    }) != MessageBoxResult.Yes)
                return false;

            form.LongTask.Start(LongTaskType.DeleteFloors);

            try
            {
                // The server delete comes first; the cache and car lists change only after it
                // succeeds.
                await floors.Delete(data.ID);
                ObservableCollection<DCDFloor> FloorsCache = globalData.Cache.Get<DCDFloor>();
                var floor = FloorsCache.First(x => x.ID == data.ID);
                FloorsCache.Remove(floor);

                ObservableCollection<DCDElevatorCar> ElevatorCarsCache = globalData.Cache.Get<DCDElevatorCar>();
                if (ElevatorCarsCache != null)
                {
                    // The removed floor's ActiveReaders names the cars whose SelectedFloors must
                    // lose this floor's ID.
                    foreach (DCDElevatorCar eCar in ElevatorCarsCache.Join(floor.ActiveReaders.StringToArrayOfInt(),
                                                                           el => el.ID,
                                                                           id => id,
                                                                           (el, id) => el))
                    {
                        List<int> eCarList = new List<int>(eCar.SelectedFloors.StringToArrayOfInt());
                        eCarList.Remove(floor.ID);
                        eCar.SelectedFloors = string.Join(",", eCarList);
                        eCar.EndEdit();
                    }
                }
                form.LongTask.Finish(LongTaskType.DeleteFloors);
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.DeleteFloors);

                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Skips non-floors, floors already loaded in full, and new floors with the int.MaxValue
        /// placeholder ID. Errors are reported through the holder and not rethrown.
        /// </summary>
        public async Task GetAsync(ITreeForm form, IBaseClass data)
        {
            if (data is not DCDFloor floor || floor.IsFullObject || floor.ID == int.MaxValue)
                return;

            form.LongTask.Start(LongTaskType.LoadFloorInfo);
            try
            {
                DCDFloor r = await floors.Get(floor.ID);
                // A null reply leaves the floor's fields as they were, yet it is still marked full
                // below.
                if (r != null)
                    floor.Update(r);
                // HasChanges is read after merging the server copy; only when it is false does the
                // EndEdit/BeginEdit pair run, leaving pending user edits in their current edit
                // session.
                bool HasChanges = floor.HasChanges;
                floor.IsFullObject = true;
                if (!HasChanges)
                {
                    floor.EndEdit();
                    floor.BeginEdit();
                }
                form.LongTask.Finish(LongTaskType.LoadFloorInfo);
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.LoadFloorInfo);

                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
            }

            return;
        }

        /// <summary>
        /// Defaults a new floor to the first cached elevator when ControllerID is 0, then picks the
        /// lowest free address on that elevator.
        /// </summary>
        internal void InitNewObject(BaseClass baseClass)
        {
            if (baseClass is not DCDFloor floor)
                return;

            if (floor.ControllerID == 0)
            {
                DCDElevator server = globalData.Cache.Get<DCDElevator>()?.FirstOrDefault();
                floor.ElevatorID = server?.ID ?? 0;
                floor.ControllerID = server?.ControllerID ?? 0;
            }

            // Addresses of floors on the same elevator, sorted ascending so the last entry is the
            // highest.
            int[] allAddresses = globalData.Cache.Get<DCDFloor>()?.Where(x => x.ElevatorID == floor.ElevatorID).OrderBy(x => x.Address).Select(x => (int)x.Address).ToArray() ?? new int[0];
            if (allAddresses.Length == 0)
                floor.Address = 0;
            else
            {
                // Range(0, highest) covers 0 up to highest minus 1, and the first value not in use
                // is taken. Example: addresses 0,1,3 give 2; addresses 2,3 give 0; addresses 0,1,2
                // leave no gap, so the count 3 is used.
                var missAddress = Enumerable.Range(0, allAddresses[allAddresses.Length - 1]).Except(allAddresses).ToArray();
                if (missAddress.Length != 0)
                {
                    floor.Address = (byte)missAddress[0];
                }
                else
                {
                    floor.Address = (byte)allAddresses.Length;
                }
            }
            // Addresses are kept within 0 to 15; a sixteenth floor at 0..15 would get 16 and falls
            // back to 0.
            if (floor.Address > 15)
            {
                floor.Address = 0;
            }
        }

    }
}
