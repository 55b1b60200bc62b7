/*
 * A user control that hosts the video player for one CCTV camera. Each change to CameraID rebuilds
 * the view: it clears the current player, takes the camera selected in CameraList, and asks an
 * IGetCctvPlayer from the injected service provider for a player to add to CamerasView.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.UI.ExternalSystems.CCTV;
using GalleLin.Ultra.ViewModels.ExternalSystems;

namespace GalleLin.Ultra.UI.SystemAdministration.Dashboard
{
    /// <summary>
    /// Interaction logic for DashboardCamera.xaml
    /// </summary>
    public partial class DashboardCamera : UserControl
    {
        /// <summary>
        /// Kept so that the player factory can be resolved again each time the camera changes.
        /// </summary>
        private readonly IServiceProvider serviceProvider;

        /// <summary>
        /// Defaults to 0; setting a new value rebuilds the view through OnPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty CameraIDProperty =
               DependencyProperty.Register("CameraID", typeof(int), typeof(DashboardCamera), new PropertyMetadata(0));

        public static readonly DependencyProperty CameraSourceProperty =
                        DependencyProperty.Register("CameraSource", typeof(CollectionViewSource), typeof(DashboardCamera), new PropertyMetadata(null));



        public int CameraID
        {
            get { return (int)GetValue(CameraIDProperty); }  // Typed GetValue
            set { SetValue(CameraIDProperty, value); }  // Typed SetValue
        }

        public CollectionViewSource CameraSource
        {
            get { return (CollectionViewSource)GetValue(CameraSourceProperty); }  // Typed GetValue
            set { SetValue(CameraSourceProperty, value); }  // Typed SetValue
        }

        public DashboardCamera(IServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider;
            this.InitializeComponent();

        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Only CameraID causes a rebuild; every property change still reaches the base class.
            if (e.Property == DashboardCamera.CameraIDProperty)
            {
                this.CameraChanged();
            }
            base.OnPropertyChanged(e);
        }

        public void CameraChanged()
        {

            // Clearing first means a missing, Undefined or unplayable camera leaves an empty view
            // instead of the previous player.
            CamerasView.Children.Clear();

            // The camera is taken from the list's selection, not looked up by the CameraID value.
            CctvCamera camera = CameraList.SelectedItem as CctvCamera;

            if (camera == null || camera.CCTVType == GalleLin.Common.CCTVType.Undefined) return;

            var cctv = serviceProvider.GetService<IGetCctvPlayer>().GetCctvPlayer(camera, 0);

            if (cctv != null)
                CamerasView.Children.Add(cctv);
        }
    }
}
