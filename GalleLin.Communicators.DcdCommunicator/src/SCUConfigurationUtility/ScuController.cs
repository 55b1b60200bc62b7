using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using GalleLin.Common.DCD.AutoConfig;

namespace SCUConfigurationUtility
{
    /// <summary>
    /// An SCU board found on the LAN, with its network settings, as the auto-configuration
    /// commands and the door firmware check use it. Found controllers are remembered by MAC
    /// address for the later read, save and board-search commands.
    /// The SCU's LAN configuration protocol (discovery, reading and writing the settings, the
    /// board list) is not part of this repository: until it is, a search finds no SCU, and the
    /// calls that talk to a board throw NotSupportedException.
    /// </summary>
    internal class ScuController
    {
        private static readonly ConcurrentDictionary<string, ScuController> found = new ConcurrentDictionary<string, ScuController>();

        public PhysicalAddress MacAddress { get; set; } = PhysicalAddress.None;
        public string Release { get; set; }
        public int Build { get; set; }
        public int BoardAddress { get; set; }
        public bool Connected { get; set; }
        public IPAddress ConnectedHost { get; set; } = IPAddress.None;
        public int Port { get; set; }
        public IPAddress IPAddress { get; set; } = IPAddress.None;
        public string RemoteHostAddress { get; set; }
        public IPAddress SubnetMask { get; set; } = IPAddress.None;
        public IPAddress Gateway { get; set; } = IPAddress.None;
        public int Speed { get; set; }
        public int Timeout { get; set; }
        public bool PingEnabled { get; set; }
        public bool DhcpEnabled { get; set; }
        public bool EncryptEnabled { get; set; }
        public string EncryptionKey { get; set; }
        public bool NeedPassword { get; set; }
        public string Password { get; set; }
        public IPAddress Adapter { get; set; } = IPAddress.None;
        public sbyte? DoorA_Address { get; set; }
        public sbyte? DoorB_Address { get; set; }
        public BoardModeEnum BoardMode { get; set; }
        public bool? DnsDiscoveryEnabled { get; set; }
        public IPAddress PrimaryDns { get; set; } = IPAddress.None;
        public IPAddress SecondaryDns { get; set; } = IPAddress.None;

        /// <summary>
        /// The SCU answering at this address, or null.
        /// </summary>
        public static async Task<ScuController> Search(IPAddress address)
        {
            return (await Search()).FirstOrDefault(c => c.IPAddress.Equals(address));
        }

        /// <summary>
        /// Every SCU found on the LAN; each is remembered for GetControllerByMacAddress.
        /// </summary>
        public static Task<IEnumerable<ScuController>> Search()
        {
            IEnumerable<ScuController> controllers = found.Values.ToList();
            return Task.FromResult(controllers);
        }

        /// <summary>
        /// A controller found by an earlier search, or null.
        /// </summary>
        public static ScuController GetControllerByMacAddress(string macAddress)
        {
            found.TryGetValue(macAddress, out var controller);
            return controller;
        }

        public Task ReadConfig()
        {
            throw new System.NotSupportedException("The SCU configuration protocol is not available");
        }

        public Task Save()
        {
            throw new System.NotSupportedException("The SCU configuration protocol is not available");
        }

        /// <summary>
        /// Fills boards with the boards behind the SCU; returns the error text, or null.
        /// </summary>
        public Task<string> GetDeviceMap(List<Device> boards)
        {
            throw new System.NotSupportedException("The SCU configuration protocol is not available");
        }

        public override string ToString()
        {
            return MacAddress.ToString();
        }
    }

    /// <summary>
    /// A board behind an SCU.
    /// </summary>
    internal class Device
    {
        public int Address { get; set; }
        public DeviceTypeEnum DeviceType { get; set; }
        public string Firmware { get; set; }
    }
}
