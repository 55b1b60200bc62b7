/*
 * Carries one dashboard row that compares the card counts in the database and in hardware for a
 * named object at an event time.
 */
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.SystemAdministration;

public class DashboardCardStatistics
{
    public GalleLin.ClientCommon.WebServiceModels.BaseClass BaseClass { get; set; }
    /// <summary>
    /// The two counts are stored independently, and nothing here computes their difference.
    /// </summary>
    public int DatabaseCards { get; set; }
    public System.DateTime EventTime { get; set; }
    public int HardwareCards { get; set; }
    public GalleLin.Common.HardwareType HardwareType { get; set; }
    public bool IsChecked { get; set; }
    public bool IsLock { get; set; }
    public string ObjectName { get; set; }
    public GalleLin.Common.ObjectType ObjectType { get; set; }
    public int UOID { get; set; }
}
