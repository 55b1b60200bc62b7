/*
 * Keeps the operator's favourite devices and turns the device map into one editable settings
 * object per hardware kind. Each per-kind preload method funnels into the private PreLoadCache,
 * which reloads the favourites, walks the device map tree depth-first and marks every device of
 * that kind that the favourites hold with the same ID and ObjectType. Favorites is the state
 * shared by loading and saving. Save merges the tab's marks into that list and replaces it only
 * after the server accepts the update. If Favorites was never loaded, only the tab's marked
 * devices are sent.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.Interfaces;
using GalleLin.ClientCommon.WebServiceModels.Maps;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.Interfaces.ServerClient.Maps;
using GalleLin.Ultra.Models;
using FavoriteDeviceSettingsModel = GalleLin.ClientCommon.WebServiceModels.SystemAdministration.FavoriteDeviceSettings;
using IFavoriteDevicesClient = GalleLin.Ultra.Interfaces.ServerClient.SystemAdministration.IFavoriteDevices;
using IFavoriteDevices = GalleLin.Ultra.Business.Interfaces.SystemAdministration.IFavoriteDevices;

namespace GalleLin.Ultra.UI.SystemAdministration
{
    /// <summary>
    /// The operator's favourite devices: the Favorite Devices screen shows Favorites; each tab of the
    /// Favorite Devices Settings screen edits the Settings of one kind of device (every device of
    /// that kind from the device map, marked when it is a favourite) and Save sends the whole
    /// favourites list back.
    /// </summary>
    public class FavoriteDevicesCache : CacheBase
    {
        private enum LongTaskType
        {
            LoadFavoriteDevices,
            SaveFavoriteDevices
        }

        private readonly IFavoriteDevices favoriteDevices;
        private readonly IFavoriteDevicesClient favoriteDevicesClient;
        private readonly IDeviceMaps deviceMaps;

        /// <summary>
        /// A dependency property, so bindings to Favorites are notified whenever the setter
        /// replaces the whole collection.
        /// </summary>
        public static readonly DependencyProperty FavoritesProperty =
            DependencyProperty.Register(nameof(Favorites), typeof(ObservableCollection<FavoriteDevice>), typeof(FavoriteDevicesCache));

        /// <summary>
        /// The favourites list as the server last returned it.
        /// </summary>
        public ObservableCollection<FavoriteDevice> Favorites
        {
            get => (ObservableCollection<FavoriteDevice>)GetValue(FavoritesProperty);
            private set => SetValue(FavoritesProperty, value);
        }

        /// <summary>
        /// The settings of the kind of device whose tab was opened last.
        /// </summary>
        public FavoriteDeviceSettingsModel Settings { get; private set; }

        public FavoriteDevicesCache(GlobalData globalData, IFavoriteDevices favoriteDevices, IFavoriteDevicesClient favoriteDevicesClient, IDeviceMaps deviceMaps) : base(globalData)
        {
            this.favoriteDevices = favoriteDevices;
            this.favoriteDevicesClient = favoriteDevicesClient;
            this.deviceMaps = deviceMaps;
        }

        public async Task FavoriteDevices_PreloadCache(ITreeForm form)
        {
            // Replaces the favourites with the server's list and orders that collection's default
            // view with CustomSorter.
            Favorites = await favoriteDevices.GetList(form.ContentHolder, form);
            ((ListCollectionView)CollectionViewSource.GetDefaultView(Favorites)).CustomSort = new CustomSorter();
        }

        /// <summary>
        /// Each tab binds one hardware kind; for example, Doors_PreLoadCache builds Settings for
        /// GlobalHardwareType.Door.
        /// </summary>
        public Task Controllers_PreLoadCache(ITreeForm form) => PreLoadCache(form, GlobalHardwareType.Controllers);
        public Task Doors_PreLoadCache(ITreeForm form) => PreLoadCache(form, GlobalHardwareType.Door);
        public Task Elevators_PreLoadCache(ITreeForm form) => PreLoadCache(form, GlobalHardwareType.Elevators);
        public Task Readers_PreLoadCache(ITreeForm form) => PreLoadCache(form, GlobalHardwareType.Reader);
        public Task Inputs_PreLoadCache(ITreeForm form) => PreLoadCache(form, GlobalHardwareType.Input);
        public Task Outputs_PreLoadCache(ITreeForm form) => PreLoadCache(form, GlobalHardwareType.Output);
        public Task Floors_PreLoadCache(ITreeForm form) => PreLoadCache(form, GlobalHardwareType.Floor);

        /// <summary>
        /// Builds the settings of one kind of device: the devices of that kind in the device map,
        /// each marked when the favourites list holds it (same ID and ObjectType).
        /// </summary>
        private async Task PreLoadCache(ITreeForm form, GlobalHardwareType hardwareType)
        {
            // Created before the try, so Settings is replaced even when loading fails and then
            // holds only the devices added before the error, possibly none.
            var settings = new FavoriteDeviceSettingsModel { GlobalHardwareType = hardwareType };
            form.LongTask.Start(LongTaskType.LoadFavoriteDevices);
            try
            {
                // Reloaded on every tab open, so the marks follow the server's current favourites
                // rather than an older copy.
                Favorites = await favoriteDevices.GetList(form.ContentHolder, form);
                var deviceMap = await deviceMaps.Get();
                // Items of the tab's kind are taken at any depth of the tree; items of other kinds
                // are skipped but their children are still visited.
                foreach (var item in Flatten(deviceMap).Where(x => x.HardwareType == hardwareType))
                {
                    // Name falls back to DeviceType when the item has no Device, so an entry
                    // always gets a name when either is set.
                    var device = new FavoriteDevice
                    {
                        ID = item.ID,
                        ObjectType = item.ObjectType,
                        Name = item.Device?.Name ?? item.DeviceType,
                        ObjectID = item.ID,
                        ObjectTypeID = item.ObjectType,
                        ObjectName = item.Device?.Name ?? item.DeviceType,
                        GroupType = (int)hardwareType,
                        IsSelected = Favorites.Any(x => x.ID == item.ID && x.ObjectType == item.ObjectType)
                    };
                    // Each device and, later, the settings are committed, so the loaded marks are
                    // the baseline that further edits start from.
                    device.EndEdit();
                    settings.Devices.Add(device);
                }
            }
            catch (Exception ex)
            {
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
            }
            // Reached after success and after the caught failure, so progress stops on both paths.
            form.LongTask.Finish(LongTaskType.LoadFavoriteDevices);
            settings.EndEdit();
            Settings = settings;
        }

        /// <summary>
        /// Depth-first with the parent before its children; a null item yields nothing and a null
        /// Child list counts as empty.
        /// </summary>
        private static IEnumerable<DeviceMapItem> Flatten(DeviceMapItem item)
        {
            if (item == null)
            {
                yield break;
            }

            yield return item;
            foreach (var child in item.Child ?? [])
            {
                foreach (var x in Flatten(child))
                {
                    yield return x;
                }
            }
        }

        /// <summary>
        /// The favourites of the other kinds stay as they are; those of the tab's kind become the
        /// devices marked there.
        /// </summary>
        public async Task<bool> Save(ITreeForm form, IBaseClass data)
        {
            // Any other data returns false without starting progress or calling the server.
            if (data is not FavoriteDeviceSettingsModel settings)
            {
                return false;
            }

            // Example: Favorites holds door 5 and reader 2, and the Door tab lists doors 5 and 7
            // with only 7 marked. Door 5 is dropped because the tab lists it, reader 2 stays, and
            // door 7 is appended, giving reader 2 and door 7. A door favourite missing from the
            // map is not listed, so it survives.
            var favorites = (Favorites ?? [])
                .Where(x => !settings.Devices.Any(d => d.ID == x.ID && d.ObjectType == x.ObjectType))
                .Concat(settings.Devices.Where(x => x.IsSelected))
                .ToList();

            form.LongTask.Start(LongTaskType.SaveFavoriteDevices);
            try
            {
                await favoriteDevicesClient.Update(favorites);
                // Replaced only after Update succeeds, so a failed save leaves the previous list
                // in place.
                Favorites = new ObservableCollection<FavoriteDevice>(favorites);
            }
            catch (Exception ex)
            {
                form.LongTask.Finish(LongTaskType.SaveFavoriteDevices);
                HttpExceptionParcer.RequestErrorParce(form.ContentHolder, ex);
                return false;
            }
            form.LongTask.Finish(LongTaskType.SaveFavoriteDevices);
            // On success the saved marks become the new baseline; the failure path returns before
            // this, so the edits stay uncommitted.
            settings.EndEdit();
            return true;
        }
    }
}
