/*
 * Request parameters for device status history: target IDs, object type, From/To strings and a UTC
 * offset in minutes.
 */
using GalleLin.Common;

namespace GalleLin.ReportCommon.Models
{
    public class DCDDeviceStatusesRequest
    {
        public int[] IDs { get; set; }
        public string From { get; set; }
        public string To { get; set; }
        public ObjectType ObjectType { get; set; }
        public int UTCTimeOffsetMinutes { get; set; }
    }
}
