/*
 * Holds controller settings as plain auto-properties, so none of them raises change notices.
 */
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.AssaAbloy
{
    /// <summary>
    /// Assa Abloy controller
    /// </summary>
    public class AssaAbloyController : BaseHardwareClass
    {
        public bool ComIsFree { get; set; }
        public bool IsOnline { get; set; }
        public string IPAddress { get; set; }
        /// <summary>
        /// IPPort is a short, holding -32768 to 32767.
        /// </summary>
        public short IPPort { get; set; }
        public string TimeZoneID { get; set; }
        public short? PollPeriod { get; set; }
        public string ObjectName { get; set; }
        public int ReadersCount { get; set; }
    }
}
