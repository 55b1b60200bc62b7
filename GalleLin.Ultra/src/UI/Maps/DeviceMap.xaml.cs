using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using GalleLin.ClientCommon.WebServiceModels.Maps;
using GalleLin.Common;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.UI.Maps;

/// <summary>
/// The device map: the device tree its MapsCache loads (PreLoadCache), with the online state of
/// every device and the statuses of the selected one, polled through MapsCache.RefreshStatus
/// until the control is unloaded or the session expires.
/// </summary>
public partial class DeviceMap : UserControl, IUIType
{
    private ITreeForm? treeForm;
    private MapsCache? cache;
    private DispatcherTimer? stateTimer;

    public UIInterface UIType => UIInterface.DeviceMap;

    public DeviceMap()
    {
        InitializeComponent();
    }

    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
        treeForm = this.FindParent<ITreeForm>();
        cache = treeForm?.RootTreeSelectedItem?.Cache as MapsCache;
        if (cache is null)
        {
            return;
        }

        StatusPanel.DataContext = cache;
        stateTimer ??= new DispatcherTimer(TimeSpan.FromSeconds(5), DispatcherPriority.Background, StateTimer_Tick, Dispatcher);
        stateTimer.Start();
    }

    private void UserControl_Unloaded(object sender, RoutedEventArgs e)
    {
        stateTimer?.Stop();
    }

    private async void StateTimer_Tick(object? sender, EventArgs e)
    {
        // Stopped for the whole request so a slow reply never overlaps the next tick.
        stateTimer!.Stop();

        // The tree is loaded by PreLoadCache, which may end after the control is shown.
        if (DeviceTree.ItemsSource is null && cache!.DeviceMapCache is not null)
        {
            DeviceTree.ItemsSource = cache.DeviceMapCache.Child;
        }

        var result = await cache!.RefreshStatus(treeForm!, DeviceTree.SelectedItem as DeviceMapItem);
        if (result != MapsCache.ResfreshStatusComplete.SessionExpired && IsLoaded)
        {
            stateTimer.Start();
        }
    }
}
