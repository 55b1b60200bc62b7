/*
 * Manages elevator car records for a tree-style editing form and keeps them in step with the
 * shared client cache. Save, Delete and GetAsync call the server client first and then mirror the
 * result into globalData.Cache. Save and Delete also rewrite each affected floor's comma-separated
 * ActiveReaders list so it matches the car's SelectedFloors. Every server call is bracketed by
 * form.LongTask Start and Finish using a LongTaskType key, and on an exception the error goes to
 * HttpExceptionParcer. PreLoadCache binds the related site and floor lists for the editor,
 * GetItemsSource fills the form's sorted item list, and InitNewObject picks defaults for a new
 * car.
 */
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using System.Windows;
using System.Windows.Data;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Common;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.DCD;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;

namespace GalleLin.Ultra.UI.HardwareConfiguration.DCD;

public class ElevatorCarsCache(GlobalData globalData,
    GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD.IElevatorCars elevatorCars) : CacheBase(globalData)
{
    /// <summary>
    /// Keys passed to form.LongTask; each method finishes the same key it started, on both the
    /// success path and the exception path.
    /// </summary>
    private enum LongTaskType
    {
        SaveElevatorCars,
        DeleteElevatorCars,
        LoadElevatorInfo
    }

    /// <summary>
    /// Returns false without contacting the server when validation fails. Name checks ignore case,
    /// and address checks only count cars on the same ControllerID; in both cases the car being
    /// saved is excluded by ID. If both checks fail, the address message is shown, because it is
    /// assigned second.
    /// </summary>
    internal async Task<bool> Save(ITreeForm form, IBaseClass data)
    {
        var elevatorCar = (DCDElevatorCar)data;
        var message = string.Empty;

        var elevatorCarsCache = globalData.Cache.Get<DCDElevatorCar>();

        // When the cache holds no car list, the null-conditional Any yields null, the comparison
        // with true is false, and validation passes.
        if (elevatorCarsCache?.Any(x => x.Name.ToLower() == elevatorCar.Name.ToLower() && x.ID != elevatorCar.ID) == true)
            message = $"Elevator Car with name '{elevatorCar.Name}' already exists";

        if (elevatorCarsCache?.Any(x => x.Address == elevatorCar.Address && x.ID != elevatorCar.ID &&
                                        x.ControllerID == elevatorCar.ControllerID) == true)
            message = $"Elevator Car with address '{elevatorCar.Address}' already exists";

        if (!string.IsNullOrEmpty(message))
        {
            ThemedMessageBox.Show("Elevator Car validation", message, MessageBoxButton.OK,
                MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                {
                    Owner = Window.GetWindow(form.ContentHolder),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                });
            return false;
        }

        form.LongTask.Start(LongTaskType.SaveElevatorCars);
        // int.MaxValue marks an object not yet stored; the server's returned ID is written back
        // before the car is added to the cache, so floors receive the real ID.
        if (data.ID == int.MaxValue)
            try
            {
                elevatorCar.ID = await elevatorCars.Add(elevatorCar);
                elevatorCarsCache?.Add(elevatorCar);

                var floors = globalData.Cache.Get<DCDFloor>();
                // A new car's ID is appended to each selected floor's reader list; for example,
                // "3,7" with new ID 12 becomes "3,7,12", and an empty list becomes "12".
                if (floors != null)
                    foreach (var floor in floors.Join(Converter.StringToArrayOfInt(elevatorCar.SelectedFloors),
                                 el => el.ID, id => id, (el, id) => el))
                    {
                        floor.ActiveReaders = floor.ActiveReaders.Length == 0
                            ? elevatorCar.ID.ToString()
                            : $"{floor.ActiveReaders},{elevatorCar.ID}";
                        // EndEdit commits the floor's changed ActiveReaders, and BeginEdit reopens
                        // editing with that value as the new baseline.
                        floor.EndEdit();
                        floor.BeginEdit();
                    }

                elevatorCar.IsFullObject = true;
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.SaveElevatorCars);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex, null);
                return false;
            }
        else
            try
            {
                await elevatorCars.Update(elevatorCar);
                form.RefreshItemSorting();

                var floors = globalData.Cache.Get<DCDFloor>();
                if (floors != null)
                {
                    // Diffs the pre-edit snapshot against the current selection. With original
                    // floors 1,2,3 and new floors 2,4, the car's ID is removed from floors 1 and 3
                    // and added to floor 4, while floor 2 is left alone.
                    var originFloors = Converter.StringToArrayOfInt(((DCDElevatorCar)elevatorCar.Original)
                        .SelectedFloors);

                    var newFloors = Converter.StringToArrayOfInt(elevatorCar.SelectedFloors);

                    foreach (var removedFloor in
                             floors.Join(originFloors.Except(newFloors), eCar => eCar.ID, i => i, (eCar, i) => eCar))
                    {
                        var floorReaders = new List<int>(Converter.StringToArrayOfInt(removedFloor.ActiveReaders));
                        // List.Remove drops only the first matching entry and does nothing if the
                        // ID is absent.
                        floorReaders.Remove(elevatorCar.ID);

                        removedFloor.ActiveReaders = string.Join(",", floorReaders);
                        removedFloor.EndEdit();
                    }

                    foreach (var addedFloor in
                             floors.Join(newFloors.Except(originFloors), eCar => eCar.ID, i => i, (eCar, i) => eCar))
                    {
                        var floorReaders = new List<int>(Converter.StringToArrayOfInt(addedFloor.ActiveReaders));
                        floorReaders.Add(elevatorCar.ID);
                        addedFloor.ActiveReaders = string.Join(",", floorReaders);
                        addedFloor.EndEdit();
                    }
                }
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.SaveElevatorCars);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex, null);
                return false;
            }

        // Committing here makes Original match the saved state, so the next Update diffs
        // SelectedFloors against what the server now holds.
        elevatorCar.EndEdit();
        elevatorCar.BeginEdit();

        form.LongTask.Finish(LongTaskType.SaveElevatorCars);
        return true;
    }

    /// <summary>
    /// Does nothing unless the form currently shows an ElevatorCars control. Floors, sites and
    /// elevators are fetched concurrently, and binding happens only after all three finish, so the
    /// cache reads below see the loaded lists.
    /// </summary>
    public async Task PreLoadCache(ITreeForm form)
    {
        if (form.ContentHolder.Content is not ElevatorCars control)
            return;
        var serviceProvider = ((App)Application.Current).serviceProvider;
        var sites = serviceProvider.GetService<ISites>();
        var elevators = serviceProvider.GetService<IElevators>();
        var floors = serviceProvider.GetService<IFloors>();
        await Task.WhenAll([
            this.GetServerData(form, globalData, () => floors.GetList(form.ContentHolder, form)),
            this.GetServerData(form, globalData, () => sites.GetList(form.ContentHolder, form)),
            this.GetServerData(form, globalData, () => elevators.GetList(form.ContentHolder, form))
        ]);

        // Elevators are handed over as the raw cache list, while floors and sites go through
        // collection views sorted by ByNameSorter.
        control.ElevatorsCache = globalData.Cache.Get<DCDElevator>();

        control.FloorsListSource.Source = globalData.Cache.Get<DCDFloor>();
        ((ListCollectionView)control.FloorsListSource.View).CustomSort = new ByNameSorter();

        control.SitesListSource.Source = globalData.Cache.Get<DCDSite>();
        ((ListCollectionView)control.SitesListSource.View).CustomSort = new ByNameSorter();

        await form.SetFilterBySource(globalData.Cache.Get<DCDSite>());
    }
    

    /// <summary>
    /// The completely-set flag is false while the source and sorter are being replaced, and is
    /// raised only once both are in place.
    /// </summary>
    public async Task GetItemsSource(ITreeForm form)
    {
        var elevatorCarHelper = ((App)Application.Current).serviceProvider.GetService<IElevatorCars>();
        await this.GetServerData(form, globalData, () => elevatorCarHelper.GetList(form.ContentHolder, form));

        form.ItemsSortedSourceSorceCompletelySet = false;
        form.ItemsSortedSource.Source = globalData.Cache.Get<DCDElevatorCar>();
        ((ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
        form.ItemsSortedSourceSorceCompletelySet = true;
    }

    /// <summary>
    /// Nothing changes unless the user answers Yes. The server delete runs first; the cache entry
    /// and floor links are cleaned up only after it succeeds.
    /// </summary>
    public async Task<bool> Delete(ITreeForm form, IBaseClass data)
    {
        if (ThemedMessageBox.Show(
                "Elevator Car deleting...", "Do you really want to delete current elevator car?",
                MessageBoxButton.YesNo, MessageBoxResult.Yes,
                new ThemedMessageBoxParameters(MessageBoxImage.Question, false)
                {
                    Owner = Window.GetWindow(form.ContentHolder),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                }) != MessageBoxResult.Yes)
            return false;

        form.LongTask.Start(LongTaskType.DeleteElevatorCars);
        try
        {
            await elevatorCars.Delete(data.ID);
            var elevatorCarsCache = globalData.Cache.Get<DCDElevatorCar>();
            var baseClass = elevatorCarsCache?.FirstOrDefault(x => x.ID == data.ID);
            if (baseClass != null) elevatorCarsCache?.Remove(baseClass);

            var floors = globalData.Cache.Get<DCDFloor>();
            if (floors != null)
                foreach (var floor in floors.Join(Converter.StringToArrayOfInt(baseClass?.SelectedFloors ?? string.Empty),
                             el => el.ID, id => id, (el, id) => el))
                {
                    var newList = new List<int>(Converter.StringToArrayOfInt(floor.ActiveReaders));
                    newList.Remove(data.ID);
                    floor.ActiveReaders = string.Join(",", newList);
                    floor.EndEdit();
                }
            form.LongTask.Finish(LongTaskType.DeleteElevatorCars);
        }
        catch (Exception ex)
        {
            form.LongTask.Finish(LongTaskType.DeleteElevatorCars);
            HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex, null);
            return false;
        }

        return true;
    }

    /// <summary>
    /// Skips objects that are not elevator cars, cars already fully loaded, and unsaved new cars,
    /// which have no server record to fetch.
    /// </summary>
    public async Task GetAsync(ITreeForm form, IBaseClass data)
    {
        if (data is not DCDElevatorCar elevator || elevator.IsFullObject || data.ID == int.MaxValue)
            return;

        form.LongTask.Start(LongTaskType.LoadElevatorInfo);
        try
        {
            // Pending user edits are recorded before merging. Without them, the fetched data is
            // committed as the baseline; with them, the edit stays open so those edits still show
            // as changes.
            var isChanged = elevator.HasChanges;
            elevator.Update(await elevatorCars.Get(elevator.ID));
            elevator.IsFullObject = true;

            if (!isChanged)
            {
                elevator.EndEdit();
                elevator.BeginEdit();
            }

            form.LongTask.Finish(LongTaskType.LoadElevatorInfo);
        }
        catch (Exception ex)
        {
            form.LongTask.Finish(LongTaskType.LoadElevatorInfo);
            HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex, null);
        }
    }

    /// <summary>
    /// Defaults ControllerID to the first cached site's ID, or 0 when there is none, then picks an
    /// address for the car on that controller.
    /// </summary>
    internal void InitNewObject(BaseClass baseClass)
    {
        if (baseClass is not DCDElevatorCar elevatorCar)
            return;

        if (elevatorCar.ControllerID == 0)
            elevatorCar.ControllerID = globalData.Cache.Get<DCDSite>()?.FirstOrDefault()?.ID ?? 0;

        var addresses = globalData.Cache.Get<DCDElevatorCar>()?
            .Where(x => x.ControllerID == elevatorCar.ControllerID)
            .OrderBy(x => x.Address)
            .Select(x => (int)x.Address)
            .ToArray();
        if (addresses == null) addresses = [];

        if (addresses.Length == 0)
            elevatorCar.Address = 0;
        else
        {
            if (addresses.Length != 0)
            {
                // Enumerable.Range(0, max) yields 0 to max-1, so the lowest gap below the highest
                // used address is taken. Used 0,1,3 gives candidates 0,1,2 and the result 2; used
                // 0,1,2 has no gap, so Length 3 is used.
                var newAddress = Enumerable.Range(0, addresses[^1])
                    .Except(addresses)
                    .ToArray();
                if (newAddress.Length != 0)
                    elevatorCar.Address = (byte)newAddress[0];
                else
                    elevatorCar.Address = (byte)addresses.Length;
            }
        }

        // Addresses above 6 fall back to 0. For example, with 0 through 6 all taken, the computed
        // 7 becomes 0.
        if (elevatorCar.Address > 6)
            elevatorCar.Address = 0;
    }
}
