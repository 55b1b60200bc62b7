namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// VingCard controller and how to reach and log in to it.
    /// </summary>
    public class VingCardController
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int TenantID { get; set; }
        public bool OnLine { get; set; }
        public string IPAddress { get; set; }
        public short IPPort { get; set; }
        public byte PollingTime { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
    }
}
