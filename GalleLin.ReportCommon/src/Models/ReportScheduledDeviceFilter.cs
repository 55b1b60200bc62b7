using GalleLin.Common;

namespace GalleLin.ReportCommon.Models
{
    /// <summary>
    /// Filter of the scheduled devices report
    /// </summary>
    public class ReportScheduledDeviceFilter
    {
        /// <summary>
        /// Only enabled or disabled commands when set
        /// </summary>
        public bool? Enabled { get; set; }
        /// <summary>
        /// Only this kind of hardware; NotSet lists all
        /// </summary>
        public GlobalHardwareType GlobalHardwareType { get; set; }
    }
}
