using GalleLin.Common;
namespace GalleLin.Ultra.ViewModels.DCD;

/// <summary>
/// A relay override: the command, the relay and for how long.
/// </summary>
public class OverrideRelayCommand
{
    public HardwareCommands CommandType { get; set; }
    public bool IsPrimaryRelay { get; set; }
    public byte Hours { get; set; }
}
