namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Lanlato hub (gateway) and the number of locks on it.
    /// </summary>
    public class LanlatoHub
    {
        public int ID { get; set; }
        public int TenantID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public bool? OnLine { get; set; }
        public string DeviceID { get; set; }
        public string MacAddress { get; set; }
        public int Locks { get; set; }
    }
}
