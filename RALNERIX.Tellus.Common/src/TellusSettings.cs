/*
 * Defines plain data holders: network settings with defaults, and a command pairing a type with a
 * parameter string; nothing here parses or validates them.
 */
using System;

namespace RALNERIX.Tellus.Common
{
    public class NetworkConfiguration
    {
        public bool IsDhcpEnabled { get; set; }
        public string IpAddress { get; set; }
        public string SubnetMask { get; set; }
        public string DefaultGateway { get; set; }
        public bool DnsObtainAutomatically { get; set; }
        public string PreferredDns { get; set; }
        public string AlternateDns { get; set; }
        public string MacAddress { get; set; }
        public string TimeZone { get; set; }
        /// <summary>
        /// Defaults to DHCP and automatic DNS, and sets every string to empty rather than null.
        /// </summary>
        public NetworkConfiguration()
        {
            this.IsDhcpEnabled = true;
            this.DnsObtainAutomatically = true;
            this.IpAddress = string.Empty;
            this.SubnetMask = string.Empty;
            this.DefaultGateway = string.Empty;
            this.PreferredDns = string.Empty;
            this.AlternateDns = string.Empty;
            this.MacAddress = string.Empty;
            this.TimeZone = string.Empty;
        }
    }

    public class TellusCommand
    {
        public CommandType Command { get; set; }
        /// <summary>
        /// Free text; nothing here ties its format to Command.
        /// </summary>
        public string Parameters { get; set; }
    }

    /// <summary>
    /// Members take the values 0 to 3 in declaration order, so reordering them changes their
    /// numbers.
    /// </summary>
    public enum CommandType
    {
        Discover,
        SetSetting,
        RebootServer,
        ShutdownServer
    }
}
