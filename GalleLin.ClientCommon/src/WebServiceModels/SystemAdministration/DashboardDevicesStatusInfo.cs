using GalleLin.Common;
using System.Collections.Generic;

namespace GalleLin.ClientCommon.WebServiceModels.SystemAdministration;

/// <summary>
/// The devices' states and the operators signed in, for the dashboard.
/// </summary>
public class DashboardDevicesStatusInfo
{
    public IEnumerable<DashboardDeviceStatus> Statuses { get; set; }
    public int ActiveOperators { get; set; }
    public int TotalOperators { get; set; }
}
