namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Object of a controller (by type and ID) and the address the controller gave it.
    /// </summary>
    public class AssaAbloyDeviceMap
    {
        public int ControllerID { get; set; }
        public int? ID { get; set; }
        public int? Type { get; set; }
        public Guid? Address { get; set; }
        public DateTime Download { get; set; }
    }
}
