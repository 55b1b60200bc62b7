/*
 * Holds one AssaAbloy controller's identity, tenant and network settings as plain get/set
 * properties, with no logic of its own.
 */
namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// AssaAbloy DSR controller and how to reach it.
    /// </summary>
    public class AssaAbloyController
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int TenantID { get; set; }
        public bool OnLine { get; set; }
        public string IPAddress { get; set; }
        public short IPPort { get; set; }
        /// <summary>
        /// Nullable, so a controller may have no poll period stored.
        /// </summary>
        public short? PollPeriod { get; set; }
        public string TimeZoneID { get; set; }
        public bool UseEncryption { get; set; }
    }
}
