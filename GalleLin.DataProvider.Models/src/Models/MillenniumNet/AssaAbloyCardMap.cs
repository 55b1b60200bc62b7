namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Card of a controller and the address the controller gave it.
    /// </summary>
    public class AssaAbloyCardMap
    {
        public int ID { get; set; }
        public int ControllerID { get; set; }
        public Guid Address { get; set; }
    }
}
