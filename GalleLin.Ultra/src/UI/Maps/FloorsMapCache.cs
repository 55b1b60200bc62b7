/*
 * Loads floor maps and tenants from the server into the shared collections in globalData.Cache for
 * a tree form, and saves or deletes floor maps. PreLoadCache fills the tenant list and the
 * operator commands of a FloorsMap view, and GetItemsSource binds the cached FloorMap collection
 * to the form's sorted tree source. Save checks the name, adds or updates the map on the server,
 * copies the server IDs back, then uploads the floor image and the changed item images, in that
 * order. Delete asks for confirmation, deletes on the server, then removes the map from the cache.
 */
using System.IO;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces.ServerClient.Maps;
using GalleLin.Ultra.Models;
using GalleLin.Ultra.Interfaces.ServerClient.Common;
using GalleLin.Common;
using GalleLin.ClientCommon;
using GalleLin.ClientCommon.WebServiceModels.Maps;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.Ultra.Business.Interfaces.HardwareConfiguration;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Ultra.Interfaces;
using ITreeForm = GalleLin.Ultra.Interfaces.ITreeForm;

namespace GalleLin.Ultra.UI.Maps
{
    public class FloorsMapCache : CacheBase
    {
        /// <summary>
        /// Server-client interface used by Save and Delete; GetItemsSource resolves a different
        /// IFloorMaps type from the service provider.
        /// </summary>
        readonly IFloorMaps floorMaps;
        readonly IServiceProvider serviceProvider;

        public FloorsMapCache(GlobalData globalData, IFloorMaps floorMaps, IServiceProvider serviceProvider)
            : base(globalData)
        {
            this.floorMaps = floorMaps;
            this.serviceProvider = serviceProvider;
        }

        public async Task PreLoadCache(ITreeForm form)
        {
            // Nothing is loaded unless the form currently shows a FloorsMap.
            if (form.ContentHolder.Content is FloorsMap contentHolder)
            {
                ITenants tenants = serviceProvider.GetService<ITenants>();
                await this.GetServerData<Tenant>(form, globalData, () => tenants.Get(form.ContentHolder, form));

                // Reads tenants from the shared cache after the fetch, and the same collection
                // feeds the form filter below.
                contentHolder.TenantListSource.Source = globalData.Cache.Get<Tenant>();
                ((ListCollectionView)contentHolder.TenantListSource.View).CustomSort = new ByNameSorter();

                // Without a GeoMap Update right, or with no rights loaded, the list is empty. With
                // GeoMap Update and no ConfigInterface Update right, every operator command is
                // offered. With both rights, advanced commands on cameras and projectors are left
                // out. Example: an operator holding both Update rights sees a camera's advanced
                // command dropped, but a plain camera command kept.
                contentHolder.CommandSource = globalData.OperatorRights?.OperatorRights.Any(x => x.Page == UIInterface.GeoMap && x.Right == Rights.Update) == true
                    ? globalData.OperatorRights?.OperatorRights.Any(x => x.Page == UIInterface.ConfigInterface && x.Right == Rights.Update) == false
                        ? new ObservableCollection<OperatorCommand>(globalData.OperatorCommands ?? new List<OperatorCommand>())
                        : new ObservableCollection<OperatorCommand>(globalData.OperatorCommands?.Where(x => !IsCameraOrProjector(x.ObjectType) || !AttributeHelper.IsAdvancedCommand(x.Command)) ?? new List<OperatorCommand>())
                    : new ObservableCollection<OperatorCommand>();

                await form.SetFilterBySource(globalData.Cache.Get<Tenant>());
            }
        }

        public async Task GetItemsSource(ITreeForm form)
        {
            GalleLin.Ultra.Business.Interfaces.Maps.IFloorMaps floorMaps = serviceProvider.GetService<GalleLin.Ultra.Business.Interfaces.Maps.IFloorMaps>();
            await this.GetServerData<FloorMap>(form, globalData, () => floorMaps.GetList(form.ContentHolder, form));
            // The flag is lowered while the source and the custom sort are replaced, and raised
            // only once both are in place.
            form.ItemsSortedSourceSorceCompletelySet = false;
            form.ItemsSortedSource.Source = globalData.Cache.Get<FloorMap>();
            ((ListCollectionView)form.ItemsSortedSource.View).CustomSort = new ByNameSorter();
            form.ItemsSortedSourceSorceCompletelySet = true;
        }

        public async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            var treeItem = (FloorMap)data;
            var map = ((FloorsMap)form.ContentHolder.Content).DetailedValue;

            ObservableCollection<FloorMap> cache = globalData.Cache.Get<FloorMap>();

            string error = string.Empty;
            // Names are compared case-insensitively, only within the same tenant, and the map
            // itself is skipped by ID. Example: "Lobby" clashes with an existing "lobby" of the
            // same tenant, but not with one of another tenant.
            if (cache.Any(x => x.Name.ToLower() == map.Name.ToLower() && x.ID != map.ID && x.TenantID == map.TenantID))
            {
                error = $"Floor map with name '{map.Name}' already exists";
            }

            if (!string.IsNullOrEmpty(error))
            {
                ThemedMessageBox.Show("Floor map validation", error, MessageBoxButton.OK, MessageBoxResult.OK,
                    new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                    {
                        Owner = Window.GetWindow(form.ContentHolder),
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner
                    });
                return false;
            }

            ((FloorsMap)form.ContentHolder.Content).SelectedFloorItem = null;

            // From here on, every return path calls Finish for this task.
            form.LongTask.Start(LongTaskType.SaveFloorMap);

            FloorMapDetailed savedMap;
            // An ID of int.MaxValue marks a map not yet on the server. Add gives the server ID to
            // both the tree item and the detailed map and appends the item to the cache. An update
            // only re-sorts the tree.
            if (map.ID == int.MaxValue)
            {
                try
                {
                    savedMap = await floorMaps.Add(map, CancellationToken.None);
                }
                catch (Exception ex)
                {
                    form.LongTask.Finish(LongTaskType.SaveFloorMap);
                    form.ContentHolder.RequestErrorParce(ex);
                    return false;
                }

                treeItem.ID = map.ID = savedMap.ID;

                cache.Add(treeItem);
            }
            else
            {
                try
                {
                    savedMap = await floorMaps.Update(map, CancellationToken.None);
                }
                catch (Exception ex)
                {
                    form.LongTask.Finish(LongTaskType.SaveFloorMap);
                    form.ContentHolder.RequestErrorParce(ex);
                    return false;
                }

                form.RefreshItemSorting();
            }

            // Server IDs are matched to local items and images by position, so index i of the
            // saved map must be the same item as index i of the local map.
            for (int i = 0; i < savedMap.Items.Count; i++)
            {
                map.Items[i].ID = savedMap.Items[i].ID;
                for (int j = 0; j < map.Items[i].Images.Count; j++)
                {
                    map.Items[i].Images[j].ID = savedMap.Items[i].Images[j].ID;
                }
            }
            // Ends and at once reopens the edit on both objects, so the new IDs become their
            // committed state while editing continues.
            map.EndEdit();
            map.BeginEdit();
            treeItem.EndEdit();
            treeItem.BeginEdit();

            IFileUploader uploader = serviceProvider.GetService<IFileUploader>();

            // The floor image is uploaded only when a local path is set and the file exists. The
            // map ID travels as the "ID" entry. On success the path is cleared so a later save
            // does not upload it again.
            if (!string.IsNullOrEmpty(map.FloorImageFile) && File.Exists(map.FloorImageFile))
            {
                try
                {
                    await uploader.UploadFile(map.FloorImageFile, DownloadFileType.FloorMap, new Dictionary<string, string>
                {
                    { "ID", map.ID.ToString() }
                }, CancellationToken.None);
                    map.FloorImageFile = string.Empty;
                    map.EndEdit();
                    map.BeginEdit();
                }
                catch (Exception ex)
                {
                    form.LongTask.Finish(LongTaskType.SaveFloorMap);
                    form.ContentHolder.RequestErrorParce(ex);
                    // The server record is already saved here, but the map is marked changed so it
                    // still shows as unsaved after the failed upload.
                    map.HasChanges = true;
                    return false;
                }
            }

            try
            {
                foreach (FloorMapItem item in map.Items)
                {
                    foreach (FloorMapItemImage mapImage in item.Images)
                    {
                        // Only changed images are uploaded, and the ID returned by the server
                        // replaces the local one. If one upload fails, the images already sent
                        // keep their cleared flags.
                        if (mapImage.HasChanges)
                        {
                            int imageID = await uploader.UploadFloorMapItemImage(item.ID, mapImage, CancellationToken.None);
                            if (mapImage.ID != imageID)
                            {
                                mapImage.ID = imageID;
                            }
                            mapImage.HasChanges = false;
                        }
                    }
                }
                map.EndEdit();
                map.BeginEdit();
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.SaveFloorMap);
                form.ContentHolder.RequestErrorParce(ex);
                map.HasChanges = true;
                return false;
            }

            form.LongTask.Finish(LongTaskType.SaveFloorMap);
            return true;
        }

        internal async Task<bool> Delete(ITreeForm form, IBaseClass data)
        {
            // Any answer but Yes returns false before the server is called.
            if (ThemedMessageBox.Show("Floor Map deleting...", "Do you really want to delete current floor map?", MessageBoxButton.YesNo,
                MessageBoxResult.Yes, new ThemedMessageBoxParameters(MessageBoxImage.Question, false)
                {
                    Owner = Window.GetWindow(form.ContentHolder),
                    ShowActivated = true,
                    AllowTextSelection = true,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                }) != MessageBoxResult.Yes)
            {
                return false;
            }

            form.LongTask.Start(LongTaskType.DeleteFloorMap);

            try
            {
                await floorMaps.Delete(data.ID, CancellationToken.None);

                ObservableCollection<FloorMap> maps = globalData.Cache.Get<FloorMap>();

                // If the cache has no map with this ID, First throws. The catch then reports the
                // error and returns false, after the server delete has already run.
                FloorMap map = maps.First(x => x.ID == data.ID);

                maps.Remove(map);

                form.LongTask.Finish(LongTaskType.DeleteFloorMap);
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.DeleteFloorMap);
                form.ContentHolder.RequestErrorParce(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Maps the object type to a hardware type and matches only Camera or Pojector. The save
        /// path uses it to keep advanced commands on such devices out of the command list.
        /// </summary>
        internal static bool IsCameraOrProjector(ObjectType tp)
        {
            GlobalHardwareType thp = Converter.ObjectType2GlobalHardwareType(tp);

            return thp == GlobalHardwareType.Camera || thp == GlobalHardwareType.Pojector;
        }

        /// <summary>
        /// Keys passed to LongTask Start and Finish, so each operation's progress is opened and
        /// closed under the same value.
        /// </summary>
        enum LongTaskType
        {
            SaveFloorMap = 0,
            DeleteFloorMap = 1,
        }
    }
}
