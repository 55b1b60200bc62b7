/*
 * Window that hosts a CCTV player for either live video or playback around an alarm time,
 * depending on which constructor is used. Each constructor resolves a player through
 * IGetCctvPlayer from the application's service provider. The player is added to the root grid
 * only when one exists for the camera's type.
 */
using DevExpress.Xpf.Core;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Windows;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.UI.ExternalSystems.CCTV;
using GalleLin.Ultra.ViewModels.ExternalSystems;

namespace GalleLin.Ultra.UI.ExternalSystems.CCTV
{
    public partial class HistoricalVideoView : ThemedWindow
    {
        public bool IsLiveVideo { get; set; }
        public CctvCamera Camera { get; private set; }

        public HistoricalVideoView(CctvCamera camera)
        {
            IsLiveVideo = true;
            Camera = camera;
           
            InitializeComponent();

            // Set after InitializeComponent so it replaces any title given in the markup.
            Title = "Live Video";

            // Live view passes a clip ID of 0, which only an MGI player stores.
            var player = ((App)Application.Current).serviceProvider.GetService<IGetCctvPlayer>()
                .GetCctvPlayer(camera, 0);

            if (player is not null)
                RootGrid.Children.Add(player);
        }

        public HistoricalVideoView(CctvCamera camera, DateTime alarmTime, int MgiClipID)
        {
            IsLiveVideo = false;
            Camera = camera;

            InitializeComponent();

            var player = ((App)Application.Current).serviceProvider.GetService<IGetCctvPlayer>()
                .GetCctvPlayer(camera, MgiClipID);

            if (player is not null)
            {
                // The alarm time is set before the player is added to the visual tree.
                player.AlarmTime = alarmTime;
                RootGrid.Children.Add(player);
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
