/*
 * Shows video from one CCTV camera inside a dockable panel. The constructor gets a player for the
 * camera, and an optional clip ID, from the app's service provider. It can also pass in an alarm
 * time. Closing finds the DevExpress layout panel that holds this control and closes it. On first
 * load, the minimum size is cleared after a short delay.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DevExpress.Xpf.Docking;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Helpers;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.ViewModels.ExternalSystems;

namespace GalleLin.Ultra.UI.ExternalSystems.CCTV;

public partial class VideoViewer : UserControl, ILongTask
{
    public bool IsLiveVideo { get; set; }
    public CctvCamera Camera { get; private set; }
    public LongTaskHelper LongTask { get; private set; }
    private bool MinValueRemoved;

    public VideoViewer(CctvCamera camera, DateTime? alarmTime = null, int MgiClipID = 0)
    {
        IsLiveVideo = false;
        Camera = camera;
        LongTask = new LongTaskHelper();
        InitializeComponent();

        var app = System.Windows.Application.Current as App;
        // GetRequiredService throws if no IGetCctvPlayer is registered, and a null player leaves
        // the viewer without video.
        var cctvPlayer = app!.serviceProvider.GetRequiredService<IGetCctvPlayer>().GetCctvPlayer(camera, MgiClipID);

        if (cctvPlayer is not null)
        {
            if (alarmTime is not null)
                cctvPlayer.AlarmTime = alarmTime;
            
            // Index 0 puts the player first, so the grid's other children render above it.
            RootGrid.Children.Insert(0, cctvPlayer);
        }
    }


    private void CloseButton_Click(object sender, RoutedEventArgs e)
    {
        var mw = this.GetMainWindow();
        if (mw is null) return;

        var ctrl = mw.DockManager
            .GetItems().OfType<DevExpress.Xpf.Docking.LayoutPanel>()
            .FirstOrDefault(x => x.Content == this);

        // If the control is not docked in any layout panel, the click does nothing.
        if (ctrl is null) return;

        mw.DockManager.DockController.Close(ctrl);
    }

    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
        if (!MinValueRemoved)
        {
            MinValueRemoved = true;
            // The flag makes this run only once even if Loaded fires again. The idle-priority
            // delay lets the first layout use the minimum size before it is reset to 0.
            Dispatcher.BeginInvoke(async () =>
            {
                await Task.Delay(100);
                this.MinHeight = 0;
                this.MinWidth = 0;
            }, DispatcherPriority.SystemIdle);
        }

    }
}
