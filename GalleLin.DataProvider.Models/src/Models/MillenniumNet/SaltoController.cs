/*
 * Holds a Salto controller's identity, owning tenant ID, online flag, IP address, port and polling
 * time as plain settable properties.
 */
namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Salto controller and how to reach it.
    /// </summary>
    public class SaltoController
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int TenantID { get; set; }
        public bool OnLine { get; set; }
        public string IPAddress { get; set; }
        public short IPPort { get; set; }
        /// <summary>
        /// This is a byte, so the value is limited to 0 to 255.
        /// </summary>
        public byte PollingTime { get; set; }
    }
}
