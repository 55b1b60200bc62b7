namespace GalleLin.DataProvider.Models.MillenniumNet
{
    /// <summary>
    /// Lanlato hub server settings of a tenant: where it listens and its TLS certificate.
    /// </summary>
    public class LanlatoConfiguration
    {
        public int TenantID { get; set; }
        public string IP { get; set; }
        public int Port { get; set; }
        public bool Encryption { get; set; }
        public byte[] Certificate { get; set; }
        public string Password { get; set; }
    }
}
