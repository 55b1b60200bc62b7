/*
 * Dialog for a door's emergency mode. OK closes it with DialogResult true only when DoorControl
 * validates. Close always returns false, so callers can read ShowDialog's result.
 */
using System.Windows;
using DevExpress.Xpf.Core;

namespace GalleLin.Ultra.UI.HardwareConfiguration.DCD.Door;

public partial class DCDDoorEmergencyMode : ThemedWindow
{
    public DCDDoorEmergencyMode()
    {
        InitializeComponent();
    }

    private void OKButton_Clicked(object sender, RoutedEventArgs e)
    {
        // When validation fails, the dialog stays open.
        if (DoorControl.Validate())
        {
            DialogResult = true;
            Close();
        }
    }

    private void CloseButton_Clicked(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
        Close();
    }
}
