using System.Windows;
using System.Windows.Controls;
using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.UI.SystemAdministration
{
    /// <summary>
    /// A tab of the Favorite Devices Settings screen: the devices of one kind, marked when they are
    /// favourites. Its data is the Settings the tab's FavoriteDevicesCache built; Save sends it.
    /// </summary>
    public partial class FavoriteDeviceSettings : UserControl, IUIType, IGetDataContext
    {
        public FavoriteDeviceSettings()
        {
            InitializeComponent();
        }

        public UIInterface UIType => UIInterface.FavoriteDevices;

        public BaseHardwareClass GetDataContext()
        {
            var form = this.FindParent<ITreeForm>();
            return (form?.RootTreeSelectedItem?.Cache as FavoriteDevicesCache)?.Settings;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var form = this.FindParent<ITreeForm>();
            if (form == null)
            {
                return;
            }

            // One settings object per tab: no list, no new and no delete.
            form.ChangeListControlVisibility(Visibility.Collapsed, Visibility.Collapsed);
            form.NewButtonControl.Visibility = Visibility.Collapsed;
            form.DeleteButtonControl.Visibility = Visibility.Collapsed;
        }
    }
}
