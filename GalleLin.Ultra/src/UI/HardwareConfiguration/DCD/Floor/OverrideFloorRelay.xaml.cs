/*
 * A modal dialog that creates an OverrideRelayCommand preset to the override-floor-relay type and
 * binds the window to it, so the XAML fields edit that object, which the caller then reads from
 * SelectedCommand.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using GalleLin.Ultra.ViewModels.DCD;

namespace GalleLin.Ultra.UI.HardwareConfiguration.DCD.Floor
{
    /// <summary>
    /// Interaction logic for OverrideFloorRelay.xaml
    /// </summary>
    public partial class OverrideFloorRelay : ThemedWindow
    {
        public OverrideRelayCommand SelectedCommand { get; private set; } 
        public OverrideFloorRelay()
        {
            SelectedCommand = new OverrideRelayCommand();
            SelectedCommand.CommandType = Common.HardwareCommands.OverrideFloorRelayCommand;
            InitializeComponent();
            DataContext = SelectedCommand;
        }

        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult true makes ShowDialog return true; Cancel leaves it unset, so
            // the caller sees false.
            DialogResult = true;
            Close();
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
