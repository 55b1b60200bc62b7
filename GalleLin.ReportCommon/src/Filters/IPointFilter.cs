/*
 * Identifies one hardware point by two hardware types, with its site and device each given by ID
 * and name.
 */
using GalleLin.Common;

namespace GalleLin.ReportCommon.Filters
{
    public interface IPointFilter
    {
        HardwareType HardwareType { get; }
        GlobalHardwareType GlobalHardwareType { get; }
        int SiteId { get; }
        string SiteName { get; }
        int DeviceId { get; }
        string DeviceName { get; }
    }
}
