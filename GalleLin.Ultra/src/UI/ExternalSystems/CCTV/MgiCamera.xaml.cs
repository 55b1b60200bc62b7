/*
 * Wraps an injected MgiPlayer with a button that asks the MGI service to record a manual clip for
 * the current camera. The player is placed in row 1 of MainGrid and its DataContext is bound so it
 * follows this control's camera. A click builds a 30-second clip request starting now and sends it
 * through IMgiHelper with the camera's token. Success, an error status and any thrown exception
 * are each reported in a themed message box owned by the containing window.
 */
using GalleLin.ExTasks.SoltaVo;
using GalleLin.ExTasks.SoltaVo.Interfaces;
using GalleLin.ExTasks.SoltaVo.Models;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;
using GalleLin.Ultra.Models;
using GalleLin.Common;
using DevExpress.Xpf.Core;
using System.Web;
using System.Net.Http;
using Camera = GalleLin.ExTasks.SoltaVo.Models.Camera;

namespace GalleLin.Ultra.UI.ExternalSystems.CCTV
{
    /// <summary>
    /// Interaction logic for MgiCamera.xaml
    /// </summary>
    public partial class MgiCamera : UserControl
    {

        private readonly IMgiHelper mgiHelper;
        private readonly IServiceProvider serviceProvider;

        public MgiCamera(MgiPlayer player, IMgiHelper mgiHelper, IServiceProvider serviceProvider)
        {
            InitializeComponent();

            // The player goes in the grid's second row.
            Grid.SetRow(player, 1);
            player.Name = "CameraPlayer";
            // A Binding with no path or source binds the player's DataContext to the DataContext
            // it inherits from this control, so the player shows whichever camera this control is
            // given.
            player.SetBinding(DataContextProperty, new System.Windows.Data.Binding());
            MainGrid.Children.Add(player);

            this.mgiHelper = mgiHelper;
            this.serviceProvider = serviceProvider;
        }

        private async void CreateClip_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing unless the DataContext is a SoltaVo camera.
            if (DataContext is not Camera camera) return;
            try
            {
                // A new MgiServerAddress is assigned to the helper on every click before the
                // request is sent.
                mgiHelper.ServerAddress = new MgiServerAddress();
                // All times are UTC: the clip runs from now to 30 seconds later and is set to be
                // deleted 7 days later. Each DateTime.UtcNow is read separately, so the three
                // values can differ slightly.
                var clipInfo = new CreateClip
                {
                    start = DateTime.UtcNow,
                    end = DateTime.UtcNow.AddSeconds(30),
                    delete_at = DateTime.UtcNow.AddDays(7),
                    group = "Manual",
                    title = "Manual"
                };
                // A camera with no AllToken sends an empty string instead of null.
                var clipResult = await mgiHelper.CreateClip(camera.AllToken ?? string.Empty, clipInfo);
                // Only the error status counts as failure, and its error_code is shown through its
                // description attribute. Any other status is reported as scheduled.
                if (clipResult.status == ClipStatus.error)
                {
                    ThemedMessageBox.Show("Create Clip", $"Start write clip failed{Environment.NewLine}Error: {clipResult.error_code.GetDescriptionAttribute()}",
                        MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                        {
                            Owner = Window.GetWindow(this),
                            ShowActivated = true,
                            AllowTextSelection = true,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        });
                }
                else
                {
                    ThemedMessageBox.Show("Create Clip", "Clip recording scheduled.", MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Information, false)
                    {
                        Owner = Window.GetWindow(this),
                        ShowActivated = true,
                        AllowTextSelection = true,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    });
                }
            }
            catch (Exception ex)
            {
                // Any exception from building or sending the request is shown with its Message
                // instead of reaching the async void handler.
                ThemedMessageBox.Show("Create Clip", $"Start write clip failed{Environment.NewLine}{ex.Message}",
                        MessageBoxButton.OK, MessageBoxResult.OK, new ThemedMessageBoxParameters(MessageBoxImage.Error, false)
                        {
                            Owner = Window.GetWindow(this),
                            ShowActivated = true,
                            AllowTextSelection = true,
                            WindowStartupLocation = WindowStartupLocation.CenterOwner,
                        });
            }
        }
    }


}
