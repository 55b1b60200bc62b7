/*
 * Copies a controller's firmware, network, encryption, door and DNS settings into the inherited
 * config fields, turning address-like values into strings with ToString. The source controller is
 * kept in Controller but left out of JSON output. Equality and hash codes both use the
 * controller's ToString text, so two wrappers count as the same entry when their controllers print
 * the same.
 */
using SCUConfigurationUtility;
using GalleLin.Common.DCD.AutoConfig;
using Newtonsoft.Json;

namespace GalleLin.Communicators.DcdCommunicator.AutoConfig
{
    internal class SiteReadConfigEx : SiteReadConfig
    {
        [JsonIgnore]
        public ScuController Controller { get; private set; }

        public SiteReadConfigEx(ScuController scuController)
        {
            MacAddress = scuController.MacAddress.ToString();
            Release = scuController.Release;
            Build = scuController.Build;
            BoardAddress = scuController.BoardAddress;
            Connected = scuController.Connected;
            ConnectedHostAddress = scuController.ConnectedHost.ToString();
            Port = scuController.Port;
            IPAddress = scuController.IPAddress.ToString();
            RemoteHostAddress = scuController.RemoteHostAddress;
            SubnetMask = scuController.SubnetMask.ToString();
            Gateway = scuController.Gateway.ToString();
            Speed = scuController.Speed;
            Timeout = scuController.Timeout;
            PingEnabled = scuController.PingEnabled;
            DhcpEnabled = scuController.DhcpEnabled;
            EncryptionEnabled = scuController.EncryptEnabled;
            EncryptionKey = scuController.EncryptionKey;
            NeedPassword = scuController.NeedPassword;
            Adapter = scuController.Adapter.ToString();
            DoorA_Address = scuController.DoorA_Address;
            DoorB_Address = scuController.DoorB_Address;
            BoardMode = scuController.BoardMode;
            DnsDiscoveryEnabled = scuController.DnsDiscoveryEnabled;
            PrimaryDns = scuController.PrimaryDns.ToString();
            SecondaryDns = scuController.SecondaryDns.ToString();

            Controller = scuController;
        }

        public override bool Equals(object obj)
        {
            // Equality depends only on the controller's text form, which matches GetHashCode
            // below, so hashed collections treat the two consistently.
            return (Controller.ToString() == ((SiteReadConfigEx)obj).Controller.ToString());
        }

        public override int GetHashCode()
        {
            return Controller.ToString().GetHashCode();
        }
    }
}
