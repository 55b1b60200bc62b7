namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// MobileLockOne cloud settings: API credentials and how doors and cards are created.
    /// </summary>
    public class MobileLockOneConfiguration
    {
        public string ClientID { get; set; }
        public string ClientSecret { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public int TenantID { get; set; }
        public bool TenantForEachDoor { get; set; }
        public int CardFormatID { get; set; }
    }
}
