/*
 * Carries the same four values that IReportData.UserbyAccessPoint takes: hardware type, device ID,
 * optional active state and global hardware type.
 */
using GalleLin.Common;

namespace GalleLin.ReportCommon.Models
{
    public class UserByAccessPointFilter
    {
        public HardwareType hardwareTypeId { get; set; }
        public int deviceId { get; set; }
        public bool? IsActive { get; set; }
        public GlobalHardwareType globalHardwareType { get; set; }
    }
}
