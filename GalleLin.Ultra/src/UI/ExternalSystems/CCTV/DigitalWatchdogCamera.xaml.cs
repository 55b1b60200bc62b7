/*
 * Places the injected DigitalWatchdogPlayer in row 1 of MainGrid, named CameraPlayer, with an
 * empty-path binding so that its DataContext follows this control's DataContext.
 */
using System.Windows.Controls;
using System.Windows.Data;

namespace GalleLin.Ultra.UI.ExternalSystems.CCTV
{
    /// <summary>
    /// Interaction logic for DigitalWatchdogCamera.xaml
    /// </summary>
    public partial class DigitalWatchdogCamera : UserControl
    {
        public DigitalWatchdogCamera(DigitalWatchdogPlayer player)
        {
            InitializeComponent();
            Grid.SetRow(player, 1);
            player.Name = "CameraPlayer";
            player.SetBinding(DataContextProperty, new Binding());
            MainGrid.Children.Add(player);
        }
    }
}
