/*
 * Describes one Lanlato lock as plain properties: its tenant, an optional second tenant, the
 * controller it sits on, and its device identity.
 */
namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Lanlato lock on a hub.
    /// </summary>
    public class LanlatoLock
    {
        public int ID { get; set; }
        public int TenantID { get; set; }
        public int? AltTenantID { get; set; }
        public int ControllerID { get; set; }
        public string Name { get; set; }
        public bool? OnLine { get; set; }
        public string DeviceID { get; set; }
        public string MacAddress { get; set; }
    }
}
