using System;

namespace GalleLin.ClientCommon.WebServiceModels;

/// <summary>
/// Status of a door; status and statusTime carry the last status text and its time.
/// </summary>
public class DoorStatusSituation
{
    public int Status { get; set; }
    public int OnlineStatus { get; set; }
    public string DependentDevices { get; set; }
    public string DependentDeviceStatus { get; set; }
    public string status { get; set; }
    public DateTime? statusTime { get; set; }
}
