using System.Windows;
using System.Windows.Controls;
using GalleLin.Ultra.Extentions;
using GalleLin.Ultra.Interfaces;

namespace GalleLin.Ultra.UI.ExternalSystems.CCTV
{
    /// <summary>
    /// The clips of the selected MGI camera (read only; its DataContext is the CctvCamera view model
    /// whose Clips MgiClipsCache.GetClips loads).
    /// </summary>
    public partial class MGIClips : UserControl, IUIType
    {
        public MGIClips()
        {
            InitializeComponent();
        }

        public GalleLin.Common.UIInterface UIType => GalleLin.Common.UIInterface.CCTV_Picture;

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            var tree = this.FindParent<ITreeForm>();
            if (tree == null)
                return;

            // Clips are only viewed here: no new, save, cancel or delete.
            tree.DeleteButtonControl.Visibility = Visibility.Collapsed;
            tree.NewButtonControl.Visibility = Visibility.Collapsed;
            tree.SaveButtonControl.Visibility = Visibility.Collapsed;
            tree.CancelButtonControl.Visibility = Visibility.Collapsed;
        }
    }
}
