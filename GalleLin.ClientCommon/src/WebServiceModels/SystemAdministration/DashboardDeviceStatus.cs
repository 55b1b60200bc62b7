using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.SystemAdministration;

/// <summary>
/// A dashboard row: how many devices of a type are online, offline and in an unknown state.
/// The counts are updated in place, hence the change notifications.
/// </summary>
public class DashboardDeviceStatus : BaseClass
{
    public int OrderID { get; set; }
    public GlobalHardwareType DeviceType { get; set; }

    private int online;
    public int Online
    {
        get { return online; }
        set { Set(ref online, value); }
    }

    private int offline;
    public int Offline
    {
        get { return offline; }
        set { Set(ref offline, value); }
    }

    private int unknown;
    public int Unknown
    {
        get { return unknown; }
        set { Set(ref unknown, value); }
    }
}
