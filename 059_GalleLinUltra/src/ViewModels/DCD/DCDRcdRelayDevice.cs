using GalleLin.Common.DCD;
namespace GalleLin.Ultra.ViewModels.DCD;

/// <summary>
/// A device an RCD relay can follow.
/// </summary>
public class DCDRcdRelayDevice
{
    public int ControllerID { get; set; }
    public int DeviceID { get; set; }
    public RcdRelayDeviceType DeviceType { get; set; }
    public string Name { get; set; }
    public bool IsEnabled { get; set; }
}
