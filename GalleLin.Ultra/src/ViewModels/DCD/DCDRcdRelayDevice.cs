using GalleLin.ClientCommon.WebServiceModels;
using GalleLin.ClientCommon.WebServiceModels.DCD;
using GalleLin.Common.DCD;
namespace GalleLin.Ultra.ViewModels.DCD;

/// <summary>
/// A device an RCD relay can follow: a door (D + ID), an elevator (E + ID) or an RCD, the relay's
/// controller module (C + ID).
/// </summary>
public class DCDRcdRelayDevice : BaseClass
{
    public DCDRcdRelayDevice()
    {
    }

    public DCDRcdRelayDevice(BaseHardwareOnControllerClass source)
    {
        Source = source;
        ControllerID = source.ControllerID;
        Name = source.Name;
        DeviceType = source switch
        {
            DCDDoor => RcdRelayDeviceType.Door,
            DCDElevator => RcdRelayDeviceType.Elevator,
            _ => RcdRelayDeviceType.Controller,
        };
        DeviceID = DeviceType switch
        {
            RcdRelayDeviceType.Door => "D",
            RcdRelayDeviceType.Elevator => "E",
            _ => "C",
        } + source.ID;
    }

    /// <summary>
    /// The door, elevator or RCD.
    /// </summary>
    public BaseHardwareOnControllerClass Source { get; set; }
    public int ControllerID { get; set; }
    public string DeviceID { get; set; }
    public RcdRelayDeviceType DeviceType { get; set; }

    private bool isEnabled;
    public bool IsEnabled
    {
        get { return isEnabled; }
        set { Set(ref isEnabled, value); }
    }
}
