namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Salto door as the controller reports it; the optional members are stored as NULL when unset.
    /// </summary>
    public class SaltoDoor
    {
        public int ID { get; set; }
        public int TenantID { get; set; }
        public int? AltTenantID { get; set; }
        public int ControllerID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string HardwareID { get; set; }
        public string HardwareDoorID { get; set; }
        public string DataHash { get; set; }
        public string LocationCode { get; set; }
        public string RoomID { get; set; }
        public int? CylinderType { get; set; }
    }
}
