using System;
using System.Windows;
using System.Windows.Controls;
using GalleLin.Ultra.Interfaces;
using GalleLin.Ultra.ViewModels.ExternalSystems;

namespace GalleLin.Ultra.UI.ExternalSystems
{
    /// <summary>
    /// One tile of the CCTV live view: shows the player of the camera set on it (by the saved layout
    /// or by dropping a camera from the list). Rows and Columns follow the live view's grid size.
    /// </summary>
    public partial class LiveViewCamera : UserControl
    {
        public static readonly DependencyProperty RowsProperty =
            DependencyProperty.Register(nameof(Rows), typeof(int), typeof(LiveViewCamera), new PropertyMetadata(1));

        public static readonly DependencyProperty ColumnsProperty =
            DependencyProperty.Register(nameof(Columns), typeof(int), typeof(LiveViewCamera), new PropertyMetadata(1));

        public static readonly DependencyProperty CameraNameProperty =
            DependencyProperty.Register(nameof(CameraName), typeof(string), typeof(LiveViewCamera), new PropertyMetadata(string.Empty));

        private readonly IGetCctvPlayer getCctvPlayer;

        public LiveViewCamera(IGetCctvPlayer getCctvPlayer)
        {
            this.getCctvPlayer = getCctvPlayer;
            InitializeComponent();
        }

        public int Rows
        {
            get { return (int)GetValue(RowsProperty); }
            set { SetValue(RowsProperty, value); }
        }

        public int Columns
        {
            get { return (int)GetValue(ColumnsProperty); }
            set { SetValue(ColumnsProperty, value); }
        }

        public string CameraName
        {
            get { return (string)GetValue(CameraNameProperty); }
            set { SetValue(CameraNameProperty, value); }
        }

        /// <summary>
        /// The shown camera's ID; 0 while the tile has no camera (the saved layout keeps it).
        /// </summary>
        public int ID { get; private set; }

        public bool IsMaximized { get; set; }

        /// <summary>
        /// Called when the operator puts another camera on the tile, so the layout can be saved.
        /// </summary>
        public Action ChangesMade { get; set; }

        public void SetCamera(CctvCamera camera)
        {
            ID = camera.ID;
            CameraName = camera.Name;
            PlayerHolder.Content = getCctvPlayer.GetCctvPlayer(camera, 0);
        }

        private void WindowControl_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetData(typeof(CctvCamera)) is CctvCamera camera)
            {
                SetCamera(camera);
                ChangesMade?.Invoke();
            }
        }
    }
}
