using Newtonsoft.Json;
using GalleLin.Common;
using GalleLin.Common.HistoricalLog;

namespace GalleLin.ReportCommon.Models
{
    /// <summary>
    /// Log row extended with tenant and site names for both the object and the origin.
    /// </summary>
    public class HistoricalLogRowReport : HistoricalLogRow
    {
        public string ObjectTenantName { get; set; }
        public string ObjectSiteName { get; set; }
        public string OriginTenantName { get; set; }
        public string OriginSiteName { get; set; }
        /// <summary>
        /// DateAdd shifted by LocalTimeOffset (minutes), or by the event's own offset when none is set.
        /// </summary>
        public System.DateTime LocalTime => DateAdd.AddMinutes(LocalTimeOffset ?? EventTimeOffset);
    }
}
