/*
 * Holds the three choices of the operator command being prepared. Each setter stores its value and
 * raises PropertyChanged with that property's name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using GalleLin.Common;

namespace GalleLin.Ultra.ViewModels.Common;

/// <summary>
/// The operator command being prepared: the device type, the device and the command.
/// </summary>
public class CommandInfo
{
    private GlobalHardwareType deviceType;
    private BaseHardwareClassOperatorCommand selectedObject;
    private HardwareCommands operatorCommand;
    
    /// <summary>
    /// Raised after every set, even when the new value equals the old one.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;
    
    public GlobalHardwareType DeviceType
    {
        get { return deviceType; }
        set { deviceType = value; RaisePropertyChanged(); }
    }
    
    public BaseHardwareClassOperatorCommand SelectedObject
    {
        get { return selectedObject; }
        set { selectedObject = value; RaisePropertyChanged(); }
    }
    
    public HardwareCommands OperatorCommand
    {
        get { return operatorCommand; }
        set { operatorCommand = value; RaisePropertyChanged(); }
    }
    
    /// <summary>
    /// CallerMemberName fills in the calling property, so each setter reports its own name, for
    /// example "SelectedObject".
    /// </summary>
    private void RaisePropertyChanged([CallerMemberName] string propertyName = null)
    {
        // Without subscribers, nothing is raised.
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
