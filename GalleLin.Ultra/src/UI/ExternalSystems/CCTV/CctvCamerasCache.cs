/*
 * Keeps the client's cached list of CCTV cameras in step with the server and supports a camera
 * tree form's load, save, delete and preload actions. Cameras_ReRead and GetItems fill one
 * ObservableCollection held in globalData.Cache, and form.ItemsSortedSource is bound to it. Save
 * and Delete later change that same collection in place, after their server call succeeds. Both
 * wrap the server work in form.LongTask Start/Finish and send failures to HttpExceptionParcer.
 * PreLoadCache loads tenants and hardware devices in parallel and connects them to the camera
 * control's sorted list sources.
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
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.Ultra.Business.Interfaces.ExternalSystems;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.ViewModels.Common;
using GalleLin.Ultra.ViewModels.ExternalSystems;

namespace GalleLin.Ultra.UI.ExternalSystems.CCTV;

public class CctvCamerasCache : CacheBase
{
    /// <summary>
    /// These values are passed to LongTask.Start and Finish to name the operation that is running.
    /// </summary>
    private enum LongTaskType : int
    {
        DeleteCamera,
        SaveCamera
    }

    private readonly ILoggerAdapter<CctvCamerasCache> logger;
    private readonly ICctvCameras cameras;
    private readonly ITenants tenants;
    private readonly IOperatorCommandHelper commandHelper;
    private readonly GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems.ICctvCameras cctvCameras;

    public CctvCamerasCache(
        GlobalData globalData,
        ILoggerAdapter<CctvCamerasCache> logger,
        ICctvCameras cameras,
        ITenants tenants,
        IOperatorCommandHelper commandHelper,
        GalleLin.Ultra.Interfaces.ServerClient.ExternalSystems.ICctvCameras cctvCameras): base(globalData)
    {
        this.logger = logger;
        this.cameras = cameras;
        this.tenants = tenants;
        this.commandHelper = commandHelper; 
        this.cctvCameras = cctvCameras;
    }

    internal async Task Cameras_ReRead(ITreeForm owner, ILongTask LongTask = null)
    {
        // The fetched list is merged in three passes below: update matches, drop missing, add new.
        var camsRead = await ((App)Application.Current).serviceProvider.GetService<ICctvCameras>().GetList(owner.ContentHolder, LongTask);

        ObservableCollection<CctvCamera> oldCamsCollection = globalData.Cache.Get<CctvCamera>();

        if (oldCamsCollection == null)
        {
            oldCamsCollection = new ObservableCollection<CctvCamera>();

            // The empty collection is registered first, so the merge below fills the instance that
            // the cache keeps.
            globalData.Cache.AddToCache<CctvCamera>(owner, oldCamsCollection);
        }

        // The inner join on ID pairs each cached camera with its received copy. Existing objects
        // are updated in place, so views already bound to them keep the same references.
        foreach (var exAndNew in oldCamsCollection
            .Join(camsRead, e => e.ID, n => n.ID, (e, n) => new { Exist = e, Received = n}))
        {
            exAndNew.Exist.Update(exAndNew.Received);

            // Ends and restarts the edit session on the updated item, the same pair Save calls
            // after a successful write.
            exAndNew.Exist.EndEdit();
            exAndNew.Exist.BeginEdit();
        }

        // Except compares by CctvCamera equality, not by the ID key used above. If that equality
        // is by ID, a cache of {1,2} and a server list of {2,3} ends with 2 updated, 1 removed and
        // 3 added. ToArray takes a snapshot so that items can be removed from the collection
        // safely.
        foreach (var item in oldCamsCollection.Except(camsRead).ToArray())
        {
            oldCamsCollection.Remove(item);
        }

        // This loop enumerates only camsRead, so adding to the cache inside it is allowed.
        foreach (var item in camsRead.Except(oldCamsCollection))
        {
            oldCamsCollection.Add(item);
        }
    }

    #region ICacheConsumer
    public async Task GetItems(ITreeForm form)
    {
        logger.LogInformation(this.GetFullName(nameof(GetItems)));

        // The server fetch goes through DataReceiverHelper, with the cameras service call as the
        // loader. The cached collection read right after is what the form binds to.
        await DataReceiverHelper.GetServerData<CctvCamera>(this, form, globalData, () =>
        {
            return cameras.GetList(form.ContentHolder, form);
        });

        // The flag is cleared before the source and sorter are swapped and set again once both are
        // in place.
        form.ItemsSortedSourceSorceCompletelySet = false;
        form.ItemsSortedSource.Source = globalData.Cache.Get<CctvCamera>();
        ((ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
        form.ItemsSortedSourceSorceCompletelySet = true;
    }

    public async Task<bool> Save(ITreeForm form, IBaseClass data)
    {
        CctvCamera camera = (CctvCamera)data;

        // An ID of int.MaxValue marks a camera that is not yet stored on the server. Only
        // CEIPLAYER cameras can be created here; other types must come from synchronization.
        if (camera.ID == int.MaxValue && camera.CCTVType!= CCTVType.CEIPLAYER)
        {
            ThemedMessageBox.Show("CCTV Camera", 
                "To add new camera press Camera Synchronize button in CCTV Settings",
                MessageBoxButton.OK, MessageBoxResult.OK,
                    new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                        {
                            Owner = Window.GetWindow(form.ContentHolder),
                            ShowActivated = true, AllowTextSelection = true,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner
                        });

            return false;
        }

        string validationResult = string.Empty;

        ObservableCollection<CctvCamera> CameraCache = globalData.Cache.Get<CctvCamera>();

        // Checks that names are unique, ignoring case, while skipping the camera itself by ID. An
        // existing "Gate" with ID 5 blocks "gate" with ID 7, but saving camera 5 again passes.
        if (CameraCache.Any(x => x.Name.ToLower() == camera.Name.ToLower() && !(x.ID == camera.ID)))
        {
            validationResult = $"Camera with name '{camera.Name}' already exists";
        }

        if (!string.IsNullOrEmpty(validationResult))
        {
            ThemedMessageBox.Show("Camera validation", validationResult,
            MessageBoxButton.OK, MessageBoxResult.OK,
                new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                {
                    Owner = Window.GetWindow(form.ContentHolder),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                });
            return false;
        }

        form.LongTask.Start(LongTaskType.SaveCamera);
        try
        {
            // For a new CEIPLAYER camera, the ID returned by the server replaces int.MaxValue
            // before the camera enters the cache. All other cameras are updated.
            if (camera.CCTVType == CCTVType.CEIPLAYER && camera.ID == int.MaxValue)
            {
                camera.ID = await cctvCameras.Add(camera);
                CameraCache.Add(camera);
            }
            else
            {
                await cctvCameras.Update(camera);
            }
        }
        catch (Exception err)
        {
            // Finish is also called on the failure path, so the long task does not stay started.
            form.LongTask.Finish(LongTaskType.SaveCamera);
            
            HttpExceptionParcer.RequestErrorParce(form.ContentHolder, err, null);
            return false;
        }

        // The sort is refreshed because a saved name can change the camera's place in the list.
        form.RefreshItemSorting();

        camera.EndEdit();
        camera.BeginEdit();

        form.LongTask.Finish(LongTaskType.SaveCamera);

        return true;
    }

    internal async Task PreLoadCache(ITreeForm form)
    {
        // Does nothing unless the form hosts a CctvCameras control.
        if (form.ContentHolder.Content is not CctvCameras control)
        {
            return;
        }

        ObservableCollection<BaseHardwareClass> doors = null; 

        try
        {
            // Tenants and devices are fetched at the same time. Any failure goes to the catch and
            // returns before the control's sources are changed.
            await Task.WhenAll(
                DataReceiverHelper.GetServerData<GalleLin.ClientCommon.WebServiceModels.Tenant>(this, form, globalData,
                () => tenants.Get(form.ContentHolder, form)),

                commandHelper.GetDevices(GlobalHardwareType.CctvCamera, form, form).ContinueWith(t => {
                    if (t.Exception != null)
                    {
                        // The predicate throws, so the inner exception leaves the continuation and
                        // faults the task that WhenAll awaits.
                        t.Exception.Handle(x =>
                        {
                            throw x;
                        });
                    }

                    if (t.IsCompleted && !t.IsFaulted && !t.IsCanceled && t.Result is not null)
                    {
                        // WhenAll awaits this continuation, so doors is set before it is read
                        // below. Each device is reduced to its BaseHardwareClass.
                        doors = new ObservableCollection<BaseHardwareClass>(t.Result.Select(x => x.BaseHardwareClass));
                    }
                })
            );
        }
        catch (Exception err)
        {
            HttpExceptionParcer.RequestErrorParce(form.ContentHolder, err, null);

            return;
        }

        control.TenantListSource.Source = globalData.Cache.Get<GalleLin.ClientCommon.WebServiceModels.Tenant>();
        var TenantListView = (ListCollectionView)control.TenantListSource.View;
        TenantListView.CustomSort = new ByNameSorter();

        // Falls back to an empty collection when the device call gave no result.
        control.DoorsListSource.Source = doors ?? new ObservableCollection<BaseHardwareClass>(); ;
        var DoorsListView = (ListCollectionView)control.DoorsListSource.View;
        DoorsListView.CustomSort = new ByNameSorter();

        DoorsListView.Filter = control.DoorsFilter;

        // Keeps only the first entry and removes containers added by earlier calls, so each
        // preload leaves exactly one doors container.
        while (control.DoorsListCompositeCollection.Count > 1)
        {
            control.DoorsListCompositeCollection.RemoveAt(control.DoorsListCompositeCollection.Count - 1);
        }

        control.DoorsListCompositeCollection.Add(new CollectionContainer() { Collection = DoorsListView });
    }

    public async Task<bool> Delete(ITreeForm form, IBaseClass data)
    {
        // Anything that is not a camera is refused without a prompt.
        if (data is not CctvCamera camera) 
        {
            return false;
        }

        ObservableCollection<CctvCamera> CameraCache = globalData.Cache.Get<CctvCamera>();

        if (ThemedMessageBox.Show("Camera deleting...",
                "Do you really want to delete current camera?",
                MessageBoxButton.YesNo, MessageBoxResult.Yes,
                new ThemedMessageBoxParameters(MessageBoxImage.Warning, false)
                {
                    Owner = Window.GetWindow(form.ContentHolder),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                }) != MessageBoxResult.Yes)
        {
            return false;
        }

        form.LongTask.Start(LongTaskType.DeleteCamera);

        try
        {
            await cctvCameras.Delete(data.ID);

            // The cache entry is removed only after the server delete succeeds. The
            // null-conditional covers a cache that was never created.
            CameraCache?.Remove(camera);

            form.LongTask.Finish(LongTaskType.DeleteCamera);
        }
        catch (Exception err)
        {
            form.LongTask.Finish(LongTaskType.DeleteCamera);
            HttpExceptionParcer.RequestErrorParce(form.ContentHolder, err, null);
            return false;
        }
        return true;
    }
    #endregion
}
