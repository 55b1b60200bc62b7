/*
 * Keeps a client-side copy of the device map tree and polls the server to update the online state
 * of devices and the status list of the selected one. PreLoadCache fetches the tree and flattens
 * it into deviceMapItems. The tree overload of RefreshStatus needs that list and answers
 * RestartRefresh until it exists. Both RefreshStatus overloads rebuild DeviceStatuses and
 * ComplexStatus on the form's dispatcher and share one failure counter, guarded by lockObject
 * together with the list.
 */
using GalleLin.ClientCommon.WebServiceModels.Maps;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces.ServerClient.Maps;
using GalleLin.Ultra.Interfaces.ServerClient;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Common.Interfaces;
using static GalleLin.Ultra.UI.Maps.MapsCache;
using static GalleLin.ClientCommon.WebServiceModels.Maps.DeviceMapItem;
using GalleLin.Common;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;
using System.Windows;
using DeviceStatusModel = GalleLin.ClientCommon.WebServiceModels.Maps.DeviceStatus;

namespace GalleLin.Ultra.UI.Maps;

public class MapsCache:CacheBase
{
    /// <summary>
    /// Key passed to form.LongTask so that Start and Finish refer to the same hardware-loading
    /// task.
    /// </summary>
    private enum LongTaskType
    {
        LoadHardware
    }
    public enum ResfreshStatusComplete
    {
        RestartRefresh,
        NormalExit,
        SessionExpired

    }
    /// <summary>
    /// Holds every tree node whose Device is non-null, in depth-first order. It stays null until
    /// PreLoadCache succeeds.
    /// </summary>
    List<DeviceMapItem> deviceMapItems;
    private readonly IDeviceMaps deviceMaps;
    private readonly ILoggerAdapter<MapsCache> logger;
    /// <summary>
    /// Counts consecutive failed refreshes across both overloads. A success resets it to 0, and the
    /// 11th failure in a row is reported and resets it.
    /// </summary>
    private int errorCount;

    public DeviceMapItem DeviceMapCache {get;private set;}
    public ObservableCollection<DeviceStatusModel> DeviceStatuses { get; private set; }
    /// <summary>
    /// ComplexStatus is registered as a dependency property so that WPF bindings are notified when
    /// the refresh replaces it.
    /// </summary>
    public static readonly DependencyProperty ComplexStatusProperty =
                      DependencyProperty.Register(nameof(ComplexStatus), typeof(DeviceStatusModel), typeof(MapsCache));

    public DeviceStatusModel ComplexStatus { get => (DeviceStatusModel)GetValue(ComplexStatusProperty); set => SetValue(ComplexStatusProperty, value); }

    private object lockObject=new object();
    public MapsCache(GlobalData globalData, IDeviceMaps deviceMaps,ILoggerAdapter<MapsCache> logger) : base(globalData)
    {
        this.deviceMaps = deviceMaps;
        this.logger = logger;
        DeviceStatuses = new ObservableCollection<DeviceStatusModel>();
    }
    /// <summary>
    /// Favorites variant: it writes DisplayState on the passed objects, loads statuses for the
    /// selected favorite, and returns true on every path, including failures.
    /// </summary>
    public async Task<bool> RefreshStatus(ITreeForm form, IEnumerable<FavoriteDevice> objects,FavoriteDevice? selected)
    {
        // With no favorites it skips the server call entirely and only empties the status list.
        if (objects.Count() == 0)
        {
            if(DeviceStatuses.Count() > 0)
            {
                    DeviceStatuses.Clear();
            }
            return true;
        }
        try
        { 
            // Sends one request for all favorites and matches each answer by both ID and
            // ObjectType. Answers with no matching favorite are ignored. A null IsOnline maps to
            // Unknown.
            foreach (var item in await deviceMaps.OnLineStatusSelectedDevices_Get(objects.Select(x => new BaseClass
            { ID = x.ID, ObjectType = x.ObjectType })))
            {
                var f = objects.FirstOrDefault(x => x.ID == item.ObjectID && x.ObjectType == item.ObjectType);
                if (f != null)
                {
                    f.DisplayState = item.IsOnline.HasValue ? (item.IsOnline.Value ? ConnectionState.Online : ConnectionState.Offline) :
                            ConnectionState.Unknown;
                }
            }
            if (selected != null)
            {
                var deviceStatuses = await deviceMaps.Status_Get(selected);
                // The bound collection is changed on the UI dispatcher. BeginInvoke is not
                // awaited, so the method can return before the list is rebuilt.
                form.ContentHolder.Dispatcher.BeginInvoke(() =>
                {
                    DeviceStatuses.Clear();
                    ComplexStatus = null;
                    foreach (var item in deviceStatuses)
                    {
                        // The complex-state entry goes to ComplexStatus instead of the list. If
                        // several match, the last one wins.
                        if (!IsComplexStatus(item))
                        {
                            DeviceStatuses.Add(item);
                        }
                        else
                        {
                            ComplexStatus = item;
                        }
                    }
                });
            }
            errorCount = 0;
        }
        catch (Exception ex)
        {
                lock (lockObject)
                {
                    errorCount++;

                    // The test is "> 10", so with ten earlier failures, the 11th makes errorCount
                    // 11 and triggers the report.
                    if (errorCount > 10)
                    {
                        errorCount = 0;
                        form.ContentHolder.RequestErrorParce(ex);
                    }
                }
            }
        return true;
    }
    /// <summary>
    /// Applies the same category and event-type test as MapsHelpers.IsComplexStatus.
    /// </summary>
    public bool IsComplexStatus(DeviceStatusModel status)
    {
        if (status.CategoryID == EventStateIDs.Devices && status.EventTypeID == (int)DeviceEventTypeIDs.ComplexDeviceStateChanged)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// Finds the flat-list node whose Child contains current. It returns null before PreLoadCache
    /// runs and when the parent has no Device, since such nodes are never added to the list.
    /// </summary>
    public DeviceMapItem GetParentItem(DeviceMapItem current)
    {
        return deviceMapItems?.FirstOrDefault(x => x.Child.Contains(current));
    }
    /// <summary>
    /// Returns SessionExpired when refresh should stop because the session has expired
    /// </summary>
    public async Task<ResfreshStatusComplete> RefreshStatus(ITreeForm form,DeviceMapItem? selected)
    {
        // The lock covers only the check that the cache has been loaded.
        lock (lockObject)
        {
            if (deviceMapItems == null)
            {
                return ResfreshStatusComplete.RestartRefresh;
            }
        }

        try
        {
            // Fetches online states for all devices and matches them against the flat list by
            // device ID and ObjectType.
            foreach (var item in await deviceMaps.OnLineStatuses_Get())
            {
                var f = deviceMapItems.FirstOrDefault(x => x.Device.ID == item.ObjectID && x.Device.ObjectType == item.ObjectType);
                if (f != null)
                {
                    f.CurrentState = item.IsOnline.HasValue ? (item.IsOnline.Value ? ConnectionState.Online : ConnectionState.Offline) :
                            ConnectionState.Unknown;
                }
            }
            // Statuses are requested only when the node reports StatusAvailable.
            if (selected != null && selected.StatusAvailable)
            {
                var deviceStatuses = await deviceMaps.Status_Get(new GalleLin.ClientCommon.WebServiceModels.BaseClass { ID=selected.Device.ID,ObjectType=selected.Device.ObjectType});
                form.ContentHolder.Dispatcher.BeginInvoke(() =>
                {
                    DeviceStatuses.Clear();
                    ComplexStatus = null;
                    foreach (var item in deviceStatuses)
                    {
                        if (!IsComplexStatus(item))
                        {
                            DeviceStatuses.Add(item);
                        }
                        else
                        {
                            ComplexStatus = item;
                        }
                    }
                });
            }
            errorCount = 0;
        }
        catch (Exception ex)
        {
            // Session expiry is recognised by the exact message of an ExecutionException. It
            // returns before the failure counter is touched.
            if(((ex as ExecutionException)?.Message??"") == "Your session has expired.")
            {
                return ResfreshStatusComplete.SessionExpired;
            }

            lock (lockObject)
            {
                errorCount++;

                if (errorCount > 10)
                {
                    errorCount = 0;
                    form.ContentHolder.RequestErrorParce(ex);
                }
            }
        }
        return ResfreshStatusComplete.NormalExit;
    }
    public async Task PreLoadCache(ITreeForm form)
    {
        // Does nothing unless the form currently shows a DeviceMap, leaving any earlier cache in
        // place.
        if (!(form.ContentHolder.Content is DeviceMap))
        {
            return;
        }
        form.LongTask.Start(LongTaskType.LoadHardware);
        try
        {
            DeviceMapCache = await deviceMaps.Get();
            // Replaces the flat list with a freshly built one under the same lock the tree refresh
            // uses for its null check.
            lock (lockObject)
            {
                deviceMapItems = new List<DeviceMapItem>();
                FillChildItems(DeviceMapCache);
            }
            form.LongTask.Finish(LongTaskType.LoadHardware);
        }
        catch (Exception ex)
        {
            // If Get throws, DeviceMapCache and the list keep their previous values. The long task
            // is still finished before the error is reported.
            logger.LogError(ex, this.GetFullName());
            form.LongTask.Finish(LongTaskType.LoadHardware);
            form.ContentHolder.RequestErrorParce(ex);
        }
    }

    /// <summary>
    /// Walks the tree depth-first in pre-order. Nodes without a Device are left out, but their
    /// children are still visited.
    /// </summary>
    private void FillChildItems(DeviceMapItem item)
    {
        if(item.Device!=null)
        {
            deviceMapItems.Add(item);
        }
        foreach (var subitem in item.Child)
        {
            FillChildItems(subitem);
        }
    }
}
/// <summary>
/// Extension form of the complex-status test, usable without a MapsCache instance.
/// </summary>
public static class MapsHelpers
{
    public static bool IsComplexStatus(this DeviceStatusModel status)
    {
        if (status.CategoryID == EventStateIDs.Devices && status.EventTypeID == (int)DeviceEventTypeIDs.ComplexDeviceStateChanged)
        {
            return true;
        }
        return false;
    }
}
