/*
 * Carries one controller row of the configuration report as plain settable properties with no
 * logic: the controller's network endpoint, time and card-expiry settings, status fields and
 * dependent devices, with the tenant given by name rather than by ID.
 */
using GalleLin.Common.DCD;

namespace GalleLin.DataProvider.Models.MillenniumNet.Reports
{
    /// <summary>
    /// Row of the controllers configuration report; Tenant is the tenant's name.
    /// </summary>
    public class ControllerConfig
    {
        public string Name { get; set; }
        public bool OnLine { get; set; }
        public string Tenant { get; set; }
        public int Address { get; set; }
        public SiteAntiPassbackMode AntiPassbackMode { get; set; }
        public string IPAddress { get; set; }
        public short Port { get; set; }
        public bool DayLightSavingEnabled { get; set; }
        public string TimeZoneID { get; set; }
        public bool EnableCardTimeExpiration { get; set; }
        public int Status { get; set; }
        public int OnlineStatus { get; set; }
        public string DependentDevices { get; set; }
        public string DependentDeviceStatus { get; set; }
        /// <summary>
        /// This is a separate property from Status above. The two names differ only in letter case,
        /// and this one holds text while Status holds an int.
        /// </summary>
        public string status { get; set; }
        public System.DateTime? statusTime { get; set; }
        public GalleLin.Common.HardwareType HardwareTypeID { get; set; }
    }
}
