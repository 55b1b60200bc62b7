/*
 * Holds a site's configuration as read back, in public fields with no initializers: strings start
 * null, numbers 0 and bools false.
 */
namespace GalleLin.Common.DCD.AutoConfig
{
    public class SiteReadConfig
    {
        public string Release;
        public int Build;
        
        public bool Connected;
        public string ConnectedHostAddress;
        public int Port;
        public string RemoteHostAddress;
        public int Speed;
        public int Timeout;
        /// <summary>
        /// DoorA_Address, DoorB_Address and DnsDiscoveryEnabled are nullable, so unlike the other
        /// value fields they can hold no value at all; the door addresses fit -128 to 127.
        /// </summary>
        public sbyte? DoorA_Address;
        public sbyte? DoorB_Address;
        public int BoardAddress;
        public bool DhcpEnabled;
        public string Gateway;
        public string IPAddress;
        public string MacAddress;
        public bool PingEnabled;
        public string SubnetMask;
        public bool? DnsDiscoveryEnabled;
        public string PrimaryDns;
        public string SecondaryDns;
        public bool EncryptionEnabled;
        public string EncryptionKey;

        public bool NeedPassword;
        public string Adapter;
        

        public BoardModeEnum BoardMode;

    }
}
