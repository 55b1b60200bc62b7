/*
 * Shows the favourite devices with their connection states and the selected device's statuses, all
 * read-only. The constructor binds the statuses grid to the shared MapsCache. When the control
 * loads, it finds the hosting tree form, hides the list and the editing buttons, and binds the
 * favourites grid to the FavoriteDevicesCache of the selected tree node. Changing the selection or
 * pressing Refresh calls RefreshStatus. RefreshStatus uses the form kept at load time and passes
 * the favourites and the selected device to MapsCache.RefreshStatus, which fills the statuses
 * grid.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.ClientCommon.WebServiceModels.SystemAdministration;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.UI.Maps;

namespace GalleLin.Ultra.UI.SystemAdministration
{
    /// <summary>
    /// The Favorite Devices screen: the favourites FavoriteDevicesCache loaded, sorted by kind and
    /// name (CustomSorter), with their connection state; selecting one (or Refresh) asks the states
    /// and the selected device's statuses (MapsCache.RefreshStatus).
    /// </summary>
    public partial class FavoriteDevices : UserControl, IUIType
    {
        /// <summary>
        /// Shared status source: the statuses grid is bound to its DeviceStatuses, and
        /// RefreshStatus asks it to reload them.
        /// </summary>
        private readonly MapsCache mapsCache;
        /// <summary>
        /// Set in Window_Loaded and read by RefreshStatus, so a refresh before loading does
        /// nothing.
        /// </summary>
        private ITreeForm form;

        public FavoriteDevices(MapsCache mapsCache)
        {
            this.mapsCache = mapsCache;
            InitializeComponent();
            // Source is the cache object itself, so the grid follows DeviceStatuses whenever
            // MapsCache replaces or fills it.
            StatusesGrid.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(MapsCache.DeviceStatuses)) { Source = mapsCache });
        }

        public UIInterface UIType => UIInterface.FavoriteDevices;

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            form = this.FindParent<ITreeForm>();
            // Without a favourites cache on the selected node, the buttons stay as they are and
            // the favourites grid is left unbound.
            if (form?.RootTreeSelectedItem?.Cache is not FavoriteDevicesCache cache)
            {
                return;
            }

            // Favourites are only viewed here: no list, new, save, cancel or delete.
            form.ChangeListControlVisibility(Visibility.Collapsed, Visibility.Collapsed);
            form.DeleteButtonControl.Visibility = Visibility.Collapsed;
            form.NewButtonControl.Visibility = Visibility.Collapsed;
            form.SaveButtonControl.Visibility = Visibility.Collapsed;
            form.CancelButtonControl.Visibility = Visibility.Collapsed;

            FavoritesGrid.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(FavoriteDevicesCache.Favorites)) { Source = cache });
        }

        private async void FavoritesGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            await RefreshStatus();
        }

        private async void RefreshButton_Click(object sender, RoutedEventArgs e)
        {
            await RefreshStatus();
        }

        private async Task RefreshStatus()
        {
            // The cache is looked up again on each refresh, so the favourites of the node selected
            // now are used.
            if (form?.RootTreeSelectedItem?.Cache is not FavoriteDevicesCache cache || cache.Favorites == null)
            {
                return;
            }

            // With no row selected, or a row that is not a FavoriteDevice, null is passed as the
            // selected device.
            await mapsCache.RefreshStatus(form, cache.Favorites, FavoritesGrid.SelectedItem as FavoriteDevice);
        }
    }
}
