/*
 * Plain data model of a DCD site on the shared hardware base: address, anti-passback mode, network
 * endpoint, time zone, host direction and key, with no logic.
 */
using GalleLin.Common;

namespace GalleLin.ClientCommon.WebServiceModels.DCD
{
    /// <summary>
    /// DCD site (controller)
    /// </summary>
    public class DCDSite : BaseHardwareClass
    {
        public short Address { get; set; }
        public GalleLin.Common.DCD.SiteAntiPassbackMode AntiPassbackMode { get; set; }
        public string IPAddress { get; set; }
        public short IPPort { get; set; }
        public string TimeZoneID { get; set; }
        public bool ControllerToHost { get; set; }
        public string EncryptionKey { get; set; }
    }
}
