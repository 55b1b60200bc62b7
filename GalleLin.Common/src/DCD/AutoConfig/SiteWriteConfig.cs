/*
 * Holds the configuration values to write to a site, including the current and new password; every
 * property is nullable or a string, so each value can be left unset on its own.
 */
namespace GalleLin.Common.DCD.AutoConfig
{
    public class SiteWriteConfig
    {
        /// <summary>
        /// Int and bool values use Nullable&lt;T&gt;, so null stays distinct from 0 or false.
        /// </summary>
        public int? Port { get; set; }
        public string RemoteHostAddress { get; set; }
        public int? Speed { get; set; }
        public int? Timeout { get; set; }
        public sbyte? DoorA_Address { get; set; }
        public sbyte? DoorB_Address { get; set; }
        public bool? DhcpEnabled { get; set; }
        public bool? EncryptionEnabled { get; set; }
        public string EncryptionKey { get; set; }
        public string Gateway { get; set; }
        public string IPAddress { get; set; }
        public bool? DnsDiscoveryEnabled { get; set; }
        public string PrimaryDns { get; set; }
        public string SecondatyDns { get; set; }
        public bool? PingEnabled { get; set; }
        public string SubnetMask { get; set; }

        public string Password { get; set; }
        public string NewPassword { get; set; }
    }
}
