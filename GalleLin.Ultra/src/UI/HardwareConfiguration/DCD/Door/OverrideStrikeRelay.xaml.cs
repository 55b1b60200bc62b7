/*
 * Dialog for choosing a relay action on a door, bound to an OverrideRelayCommand that starts as
 * doorAction. After it closes, the caller reads Command and Hours; Command maps the chosen type to
 * its secondary counterpart when the primary relay is not selected.
 */
using DevExpress.Xpf.Core;
using System.Windows;
using System.Windows.Controls;
using GalleLin.Common;
using GalleLin.Ultra.ViewModels.DCD;

namespace GalleLin.Ultra.UI.HardwareConfiguration.DCD.Door
{
    /// <summary>
    /// Interaction logic for OverrideStrikeRelay.xaml
    /// </summary>
    public partial class OverrideStrikeRelay : ThemedWindow
    {
        OverrideRelayCommand SelectedCommand;

        public OverrideStrikeRelay()
        {
            SelectedCommand = new OverrideRelayCommand();
            SelectedCommand.CommandType = HardwareCommands.doorAction;

            InitializeComponent();
            // DataContext is set after InitializeComponent, so the XAML bindings resolve against
            // this command object.
            DataContext = SelectedCommand;
        }

        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // Cancel leaves DialogResult unset, so ShowDialog reports false.
            Close();
        }

        public GalleLin.Common.HardwareCommands Command
        {
            get
            {
                if (SelectedCommand.IsPrimaryRelay)
                    return SelectedCommand.CommandType;
                else
                { 
                    // Non-primary mapping: doorAction becomes secondaryDoorAction, doorOverride
                    // becomes secondaryDoorOverride, and any other type becomes
                    // secondaryDoorRelease.
                    switch(SelectedCommand.CommandType)
                    {
                        case HardwareCommands.doorAction:
                            return HardwareCommands.secondaryDoorAction;

                        case HardwareCommands.doorOverride:
                            return HardwareCommands.secondaryDoorOverride;

                        default:
                            return HardwareCommands.secondaryDoorRelease;
                    }
                }
            }           
        }

        /// <summary>
        /// Hours passes straight through from the bound command.
        /// </summary>
        public byte Hours { get { return SelectedCommand.Hours; } }
    }
}
