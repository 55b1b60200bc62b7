/*
 * Plain settings of one Mercury controller: its address, time zone, direction flag and IP
 * endpoint, carried as auto-properties with no checks.
 */
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.Mercury
{
    /// <summary>
    /// Mercury controller
    /// </summary>
    public class MercuryController : BaseHardwareClass
    {
        public byte Address { get; set; }
        public string TimeZoneID { get; set; }
        public bool ControllerToHost { get; set; }
        public string IPAddress { get; set; }
        public short IPPort { get; set; }
    }
}
