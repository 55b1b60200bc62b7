/*
 * Backs the RCD relay editing screen. It validates relays, saves and deletes them on the server,
 * loads a relay's full details on demand, fills door and elevator event and alarm data for a site,
 * and prepares the lookup lists and device list shown on the relay view. Every member reads or
 * writes the shared cache in globalData, and successful server adds and deletes are applied to the
 * cached ObservableCollection that the form binds to. Each server call runs between LongTask.Start
 * and LongTask.Finish with a matching LongTaskType. Failures are shown through HttpExceptionParcer
 * and are not rethrown.
 */
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.DCD;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.HardwareConfiguration.DCD;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels.DCD;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Ultra.Business.Interfaces.SystemAdministration;
using GalleLin.ClientCommon;
using ISites = GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.DCD.ISites;
using IDoors = GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.DCD.IDoors;
using IElevators = GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.DCD.IElevators;
using IRCDs = GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.DCD.IRCDs;

namespace GalleLin.Ultra.UI.HardwareConfiguration.DCD;

/// <summary>
/// Gets the shared data holder and the relay service client through its primary constructor, and
/// passes the data holder on to CacheBase.
/// </summary>
public class RcdRelaysCache(GlobalData globalData, IRcdRelays rcdRelays) : CacheBase(globalData)
{
    [SuppressMessage("Minor Code Smell", "S1066:Collapsible \"if\" statements should be merged", Justification = "<Pending>")]
    internal async Task<bool> Save(ITreeForm form, IBaseClass data)
    {
        // The cast throws if the form passes anything other than a DCDRcdRelay.
        DCDRcdRelay rcdRelay = (DCDRcdRelay)data;
        string ValidationResult = string.Empty;
        ObservableCollection<DCDRcdRelay> RcdRelayCache = globalData.Cache.Get<DCDRcdRelay>();
        // Names must be unique across all cached relays, compared case-insensitively. The relay's
        // own ID is excluded, so saving it unchanged does not clash with itself.
        if (RcdRelayCache.Any(x => x.Name.ToLower() == rcdRelay.Name.ToLower() && x.ID != rcdRelay.ID)) ValidationResult = $"RCD Relay with name '{rcdRelay.Name}' already exists";
        // Addresses only need to be unique among relays of the same RCD. When both checks fail,
        // this message replaces the name message because it is assigned second.
        if (RcdRelayCache.Any(x => x.Address == rcdRelay.Address && x.ID != rcdRelay.ID && x.RCDID == rcdRelay.RCDID)) ValidationResult = $"RCD Relay with address '{rcdRelay.Address}' already exists";
        if (!string.IsNullOrEmpty(ValidationResult))
        {
            // A validation failure shows a modal box owned by the form's window and returns false
            // before any server call is made.
            ThemedMessageBox.Show("RCD Relay validation", ValidationResult, MessageBoxButton.OK, MessageBoxResult.OK, new(MessageBoxImage.Hand, false) { Owner = Window.GetWindow(form.ContentHolder), ShowActivated = true, AllowTextSelection = true, WindowStartupLocation = WindowStartupLocation.CenterOwner });
            return false;
        }

        form.LongTask.Start(LongTaskType.SaveRcdRelays);
        // An ID of int.MaxValue marks a relay that has not yet been stored on the server, and Add
        // returns the ID the server assigned.
        if (rcdRelay.ID == int.MaxValue)
        {
            try
            {
                rcdRelay.ID = await rcdRelays.Add(rcdRelay);
                rcdRelay.IsFullObject = true;
            }
            catch (Exception ex)
            {
                // The busy indicator is cleared before returning. The cache is left unchanged when
                // the request fails.
                form.LongTask.Finish(LongTaskType.SaveRcdRelays);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }
            // The relay goes into the cached collection only after it has a real ID, so the bound
            // list never shows the placeholder ID.
            RcdRelayCache.Add(rcdRelay);
        }
        else
        {
            try
            {
                await rcdRelays.Update(rcdRelay);
                // The name may have changed, so the form re-sorts its items after the update.
                form.RefreshItemSorting();
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.SaveRcdRelays);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }
        }
        // EndEdit followed by BeginEdit accepts the saved values and opens a new edit session, so
        // later changes are tracked against what was saved.
        rcdRelay.EndEdit();
        rcdRelay.BeginEdit();
        form.LongTask.Finish(LongTaskType.SaveRcdRelays);
        return true;
    }

    /// <summary>
    /// Both device lists are filtered by ControllerID equal to SiteID. One server request then
    /// fills every door and elevator on that site that lacks event and alarm data.
    /// </summary>
    public async Task GetEventsBySite(ITreeForm form, int SiteID)
    {
        IEnumerable<DCDDoor> doors = globalData.Cache.Get<DCDDoor>()?.Where(x => x.ControllerID == SiteID);
        IEnumerable<DCDElevator> elevators = globalData.Cache.Get<DCDElevator>()?.Where(x => x.ControllerID == SiteID);
        // A null sequence here means that device type is not in the cache at all, so nothing can
        // be filled.
        if (doors is null || elevators is null) return;
        // No request is made when every matching device is a full object or already has
        // AlarmsSimple. Empty sequences satisfy All, so a site with no devices also returns here.
        if (doors.All(x => x.IsFullObject || x.AlarmsSimple is not null) && elevators.All(x => x.IsFullObject || x.AlarmsSimple is not null)) return;

        form.LongTask.Start(LongTaskType.LoadDeviceEvents);
        try
        {
            SiteEventAlarms events = await rcdRelays.GetDeviceEventsAlarms(SiteID);

            foreach (DCDDoor item in doors)
            {
                if (!item.IsFullObject && item.AlarmsSimple is null)
                {
                    // IsDoor keeps door and elevator records apart even when their IDs coincide.
                    // For example, door events with EventID 3 and 7 for this door give
                    // SelectedEvents "3,7".
                    item.SelectedEvents = string.Join(",", events.Events.Where(d => d.IsDoor && d.DeviceID == item.ID).Select(d => d.EventID));
                    // Committing right after setting SelectedEvents makes the loaded selection the
                    // baseline, so it is not treated as a user edit.
                    item.EndEdit();
                    // The alarms carry only ID and Number. A non-null AlarmsSimple is also what
                    // the checks above use to skip this device next time.
                    item.AlarmsSimple = [.. events.Alarms.Where(d => d.IsDoor && d.DeviceID == item.ID).Select(d => new DCDDoorAlarm()
                    {
                        ID = d.ID,
                        Number = d.Number
                    })];
                }
            }

            foreach (DCDElevator item in elevators)
            {
                if (!item.IsFullObject && item.AlarmsSimple is null)
                {
                    // Elevators are handled exactly like doors, selecting only the records with
                    // IsDoor false.
                    item.SelectedEvents = string.Join(",", events.Events.Where(d => !d.IsDoor && d.DeviceID == item.ID).Select(d => d.EventID));
                    item.EndEdit();
                    item.AlarmsSimple = [.. events.Alarms.Where(d => !d.IsDoor && d.DeviceID == item.ID).Select(d => new DCDElevatorAlarm()
                    {
                        ID = d.ID,
                        Number = d.Number
                    })];
                }
            }
            form.LongTask.Finish(LongTaskType.LoadDeviceEvents);
        }
        catch (Exception ex)
        {
            form.LongTask.Finish(LongTaskType.LoadDeviceEvents);
            HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
        }
    }

    [SuppressMessage("Blocker Code Smell", "S3457:Composite format strings should always be used", Justification = "<Ожидание>")]
    public async Task PreLoadCache(ITreeForm form)
    {
        // Nothing is loaded unless the form is currently showing the RcdRelays control.
        if (form.ContentHolder.Content is not RcdRelays control) return;

        // The services are resolved from the application's service provider when the method runs,
        // not injected through the constructor.
        var serviceProvider = ((App)Application.Current).serviceProvider;
        ISites sites = serviceProvider.GetService<ISites>()!;
        IDoors doors = serviceProvider.GetService<IDoors>()!;
        ITimePeriods timePeriods = serviceProvider.GetService<ITimePeriods>()!;
        IElevators elevators = serviceProvider.GetService<IElevators>()!;
        IRCDs rcds = serviceProvider.GetService<IRCDs>()!;

        // The five lists load concurrently. The bindings below read the cache, so they are set
        // only after all five tasks complete.
        await Task.WhenAll(new List<Task>()
        {
            this.GetServerData(form, globalData, async () => await sites.GetList(form.ContentHolder, form)),
            this.GetServerData(form, globalData, async () => await doors.GetList(form.ContentHolder, form)),
            this.GetServerData(form, globalData, async () => await timePeriods.GetList(form.ContentHolder, form)),
            this.GetServerData(form, globalData, async () => await elevators.GetList(form.ContentHolder, form)),
            this.GetServerData(form, globalData, async () => await rcds.GetList(form.ContentHolder, form)),
        });

        // Time periods are sorted by name and narrowed by the control's site filter.
        control.TimePeriodListSource.Source = globalData.Cache.Get<TimePeriod>();
        ((ListCollectionView)control.TimePeriodListSource.View).CustomSort = new ByNameSorter();
        ((ListCollectionView)control.TimePeriodListSource.View).Filter = control.FilterBySite;

        control.RcdListSource.Source = globalData.Cache.Get<DCDRcd>();
        ((ListCollectionView)control.RcdListSource.View).CustomSort = new ByNameSorter();
        // The form's filter choices are built from the same cached RCD list that the combo source
        // uses.
        await form.SetFilterBySource(globalData.Cache.Get<DCDRcd>());
        // The device list is built last because it needs the door, elevator and RCD caches filled
        // above.
        RcdRelays_AddDevices(control);
    }

    /// <summary>
    /// Orders devices by the numeric value of DeviceType, then by Name using culture-sensitive
    /// comparison. For example, types 1 and 2 give -1, so type 1 sorts first. Any object that is
    /// not a DCDRcdRelayDevice compares as equal.
    /// </summary>
    class RcdDeviceSorter : System.Collections.IComparer
    {
        public int Compare(object? x, object? y)
        {
            if (x is not DCDRcdRelayDevice Left) return 0;
            if (y is not DCDRcdRelayDevice Right) return 0;
            int Result = (int)Left.DeviceType - (int)Right.DeviceType;
            if (Result != 0) return Result;
            return string.Compare(Left.Name, Right.Name);
        }
    }

    /// <summary>
    /// Wraps every cached door, elevator and RCD as a DCDRcdRelayDevice and appends it to the
    /// control's device collection, then sets the view's sort and filter.
    /// </summary>
    private void RcdRelays_AddDevices(RcdRelays control)
    {
        ObservableCollection<DCDRcdRelayDevice> devices = control.DeviceListSource;
        // If any of the three caches is missing, no devices are added and the sort and filter are
        // left unset. Because of this check, the ?? fallbacks below never take effect.
        if (globalData.Cache.Get<DCDDoor>() is not null && globalData.Cache.Get<DCDElevator>() is not null && globalData.Cache.Get<DCDRcd>() is not null)
        {
            foreach (DCDDoor device in globalData.Cache.Get<DCDDoor>() ?? new ObservableCollection<DCDDoor>()) devices.Add(new DCDRcdRelayDevice(device));
            foreach (DCDElevator device in globalData.Cache.Get<DCDElevator>() ?? new ObservableCollection<DCDElevator>()) devices.Add(new DCDRcdRelayDevice(device));
            foreach (DCDRcd device in globalData.Cache.Get<DCDRcd>() ?? new ObservableCollection<DCDRcd>()) devices.Add(new DCDRcdRelayDevice(device));
            ((ListCollectionView)(control.DeviceListSourceView.View)).CustomSort = new RcdDeviceSorter();
            ((ListCollectionView)(control.DeviceListSourceView.View)).Filter = control.FilterDevices;
        }
    }

    /// <summary>
    /// Loads the relay list through the IRcdRealays service and binds the cached relays to the
    /// form's sorted items source.
    /// </summary>
    public async Task GetItemsSource(ITreeForm form)
    {
        if (form.ContentHolder.Content is not RcdRelays) return;
        var serviceProvider = ((App)Application.Current).serviceProvider;
        GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.DCD.IRcdRealays relays = serviceProvider.GetService<GalleLin.Ultra.Business.Interfaces.HardwareConfiguration.DCD.IRcdRealays>()!;
        await this.GetServerData(form, globalData, async () => await relays.GetList(form.ContentHolder, form));
        // The flag stays false while Source and CustomSort are being replaced, and is set to true
        // only once both are in place.
        form.ItemsSortedSourceSorceCompletelySet = false;
        form.ItemsSortedSource.Source = globalData.Cache.Get<DCDRcdRelay>();
        ((ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
        form.ItemsSortedSourceSorceCompletelySet = true;
    }

    [SuppressMessage("Blocker Code Smell", "S3457:Composite format strings should always be used", Justification = "<Ожидание>")]
    public async Task<bool> Delete(ITreeForm form, IBaseClass data)
    {
        DCDRcdRelay rcdRelay = (DCDRcdRelay)data;
        // Deletion needs an explicit Yes in the confirmation box; any other answer returns false
        // without contacting the server.
        if (ThemedMessageBox.Show("RCD Relay deleting...", "Do you really want to delete current RCD Relay?", MessageBoxButton.YesNo, MessageBoxResult.Yes,
            new(MessageBoxImage.Question, false)
            {
                Owner = Window.GetWindow(form.ContentHolder),
                ShowActivated = true,
                AllowTextSelection = true,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            }) != MessageBoxResult.Yes) return false;

        form.LongTask.Start(LongTaskType.DeleteRcdRelays);
        try
        {
            // The relay is removed from the server first; the cache is changed only after that
            // call succeeds.
            await rcdRelays.Delete(data.ID);
            ObservableCollection<DCDRcdRelay> RcdRelayCache = globalData.Cache.Get<DCDRcdRelay>();
            // First throws when no cached relay has this ID. The catch below then reports the
            // error and returns false.
            DCDRcdRelay toRemove = RcdRelayCache.First(x => x.ID == data.ID);
            RcdRelayCache.Remove(toRemove);
        }
        catch (Exception ex)
        {
            form.LongTask.Finish(LongTaskType.DeleteRcdRelays);
            HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
            return false;
        }

        form.LongTask.Finish(LongTaskType.DeleteRcdRelays);
        return true;
    }

    /// <summary>
    /// Fetches a relay's full details on first use. Relays that are already full objects, or new
    /// ones with ID int.MaxValue, are skipped.
    /// </summary>
    public async Task GetAsync(ITreeForm form, IBaseClass data)
    {
        if (data is not DCDRcdRelay rcdRelay) return;
        if (rcdRelay.IsFullObject || rcdRelay.ID == int.MaxValue) return;

        form.LongTask.Start(LongTaskType.LoadRcdRelayInfo);
        try
        {
            bool isChanged = rcdRelay.HasChanges; // проверка был ли объект в состоянии редактирования до обновления
            rcdRelay.Update(await rcdRelays.Get(rcdRelay.ID));
            rcdRelay.IsFullObject = true;
            // When the user had pending edits, the edit baseline is kept so those edits stay
            // pending. Otherwise the server values become the new baseline.
            if (!isChanged)
            {
                rcdRelay.EndEdit();
                rcdRelay.BeginEdit();
            }
            form.LongTask.Finish(LongTaskType.LoadRcdRelayInfo);
        }
        catch (Exception ex)
        {
            form.LongTask.Finish(LongTaskType.LoadRcdRelayInfo);
            HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
        }
    }

    /// <summary>
    /// Each value identifies one kind of server operation for LongTask, so Start and Finish calls
    /// are paired by kind.
    /// </summary>
    private enum LongTaskType
    {
        SaveRcdRelays,
        LoadDeviceEvents,
        DeleteRcdRelays,
        LoadRcdRelayInfo
    }

    /// <summary>
    /// A new relay with ControllerID 0 is assigned to the first cached RCD, or to 0 if there is
    /// none. It then gets the lowest free address in the range 1 to 7 on that RCD.
    /// </summary>
    internal void InitNewObject(BaseClass baseClass)
    {
        if (baseClass is not DCDRcdRelay rcd) return;
        if (rcd.ControllerID == 0)
        {
            var rcdItem = globalData.Cache.Get<DCDRcd>()?.FirstOrDefault();
            rcd.RCDID = rcdItem?.ID ?? 0;
            rcd.ControllerID = rcdItem?.ControllerID ?? 0;
        }
        //Получаем список реле на RCD
        var relaysList = globalData.Cache.Get<DCDRcdRelay>()?.Where(x => x.RCDID == rcd.RCDID).OrderBy(x => x.Address).Select(x => (int)x.Address).ToArray() ?? [];
        if (relaysList.Length == 0) 
            rcd.Address = 0;
        else 
        { 
            //Ищем первое свободное
            var freeAddress = Enumerable.Range(1, relaysList[^1]).Except(relaysList).ToArray();
            if (freeAddress.Length != 0)
                rcd.Address = (byte)freeAddress[0];
            else
                rcd.Address = (byte)(relaysList[^1] + 1);
        }
        //Сделал Address байтом, поэтому ставим проверку 
        if (rcd.Address > 7)
            rcd.Address = 0;
        // Addresses above 7 were reset to 0 above, and 0 becomes 1 here. With all of 1 to 7 taken,
        // the result is 8, then 0, then 1, so the address always ends in 1 to 7.
        if (rcd.Address == 0)
            rcd.Address = 1;
    }

    /// <summary>
    /// Items that are not relays, or a filter value that is not a hardware object, always pass. An
    /// RCD whose ID is int.MinValue lets every relay through.
    /// </summary>
    public bool FilterRelayByRcd(object Item, object Rcd)
    {
        if (Item is not DCDRcdRelay Relay) return true;
        if (Rcd is not BaseHardwareClass Rcd1) return true;
        return Relay.RCDID == Rcd1.ID || Rcd1.ID == int.MinValue;
    }
}
