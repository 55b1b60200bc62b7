using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.SystemAdministration;

/// <summary>
/// The number of events in one minute of the dashboard chart.
/// </summary>
public class DashboardEventsStat
{
    public int Minute { get; set; }
    public int Load { get; set; }
    public bool Today { get; set; }
}
