/*
 * Runs a UDP command service. StartAsync binds a UdpClient to PublicConst.UdpPort and starts
 * Listen on a pool thread. Listen blocks in Receive, turns each datagram into a TellusResponse
 * through Execute and sends it back to the sender. Execute can list this machine's adapters, apply
 * IP settings to one of them, or start a restart or power-off. StopAsync wakes the blocked Receive
 * by sending the close text over loopback, waits for Listen to return and only then disposes the
 * shared client.
 */
using System.Diagnostics;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.Json;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using GalleLin.Services.TellusConfig.Messages;
using RALNERIX.Tellus.Common;

namespace GalleLin.Services.TellusConfig
{
    /// <summary>
    /// Listens on UDP PublicConst.UdpPort (all addresses, so broadcasts reach it) for a TellusCommand
    /// as JSON text and answers the sender with a TellusResponse. The text
    /// PublicConst.CloseServerCommand ends the listening loop; StopAsync sends it to itself.
    /// </summary>
    public class TellusConfigServer : IHostedService
    {
        private readonly ILogger<TellusConfigServer> logger;
        private UdpClient? udpClient;
        private Task? listenTask;

        public TellusConfigServer(ILogger<TellusConfigServer> logger)
        {
            this.logger = logger;
        }

        public Task StartAsync(CancellationToken cancellationToken)
        {
            // Binding to the port alone takes all local addresses, so datagrams broadcast to that
            // port arrive here too.
            udpClient = new UdpClient(PublicConst.UdpPort);
            listenTask = Task.Run(Listen);
            return Task.CompletedTask;
        }

        public async Task StopAsync(CancellationToken cancellationToken)
        {
            using (var client = new UdpClient())
            {
                var quit = Helper.GetBytes(PublicConst.CloseServerCommand);
                // A separate client sends the close text because Receive on udpClient blocks and
                // takes no token to cancel it.
                client.Send(quit, quit.Length, new IPEndPoint(IPAddress.Loopback, PublicConst.UdpPort));
            }
            // Disposing only after Listen has returned keeps the client alive while the loop may
            // still be inside Receive or Send.
            await listenTask!.WaitAsync(cancellationToken);
            udpClient!.Dispose();
        }

        private void Listen()
        {
            while (true)
            {
                var remote = new IPEndPoint(IPAddress.Any, 0);
                // Receive fills remote with the sender's address and port, and the answer is sent
                // there.
                string message = Helper.GetString(udpClient!.Receive(ref remote));
                if (message == PublicConst.CloseServerCommand)
                    return;
                var answer = Helper.GetBytes(JsonSerializer.Serialize(Execute(message)));
                udpClient.Send(answer, answer.Length, remote);
            }
        }

        private TellusResponse Execute(string message)
        {
            var response = new TellusResponse();
            // Any failure is logged and returned with Success false and the exception message.
            // This covers text that is not a TellusCommand, no adapter with the given MAC (First
            // throws) and a process that cannot start.
            try
            {
                var command = JsonSerializer.Deserialize<TellusCommand>(message)!;
                response.Command = command.Command;
                switch (command.Command)
                {
                    case CommandType.Discover:
                        response.Configurations = NetworkInterface.GetAllNetworkInterfaces().Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback).Select(GetConfiguration).ToArray();
                        break;
                    case CommandType.SetSetting:
                        // The adapter is the one whose MAC address (as Discover reports it) the settings name.
                        var config = JsonSerializer.Deserialize<NetworkConfiguration>(command.Parameters)!;
                        var nic = NetworkInterface.GetAllNetworkInterfaces().First(n => n.GetPhysicalAddress().ToString() == config.MacAddress);
                        NetworkManagement.SetIP(nic.Description, config);
                        break;
                    case CommandType.RebootServer:
                        Process.Start("shutdown", "/r /t 0");
                        break;
                    case CommandType.ShutdownServer:
                        Process.Start("shutdown", "/s /t 0");
                        break;
                }
                // This line is reached only when the chosen case has finished. A command type that
                // no case matches also ends here with Success true.
                response.Success = true;
            }
            catch (Exception e)
            {
                logger.LogError(e, "TellusConfigServer.Execute({Message})", message);
                response.Message = e.Message;
            }
            return response;
        }

        /// <summary>
        /// Reports IPv4 data only: the first IPv4 unicast address and its mask, the first IPv4
        /// gateway and the first two IPv4 DNS servers. Each is an empty string when absent, so one
        /// DNS server gives PreferredDns set and AlternateDns empty. MacAddress is the same
        /// PhysicalAddress text that SetSetting matches against.
        /// </summary>
        private static NetworkConfiguration GetConfiguration(NetworkInterface nic)
        {
            var properties = nic.GetIPProperties();
            var address = properties.UnicastAddresses.FirstOrDefault(a => a.Address.AddressFamily == AddressFamily.InterNetwork);
            var dns = properties.DnsAddresses.Where(a => a.AddressFamily == AddressFamily.InterNetwork).Select(a => a.ToString()).ToArray();
            return new NetworkConfiguration
            {
                // IsDhcpEnabled can only be read on Windows.
                IsDhcpEnabled = OperatingSystem.IsWindows() && properties.GetIPv4Properties().IsDhcpEnabled,
                IpAddress = address?.Address.ToString() ?? string.Empty,
                SubnetMask = address?.IPv4Mask.ToString() ?? string.Empty,
                DefaultGateway = properties.GatewayAddresses.FirstOrDefault(g => g.Address.AddressFamily == AddressFamily.InterNetwork)?.Address.ToString() ?? string.Empty,
                PreferredDns = dns.ElementAtOrDefault(0) ?? string.Empty,
                AlternateDns = dns.ElementAtOrDefault(1) ?? string.Empty,
                MacAddress = nic.GetPhysicalAddress().ToString(),
                TimeZone = TimeZoneInfo.Local.Id,
            };
        }
    }
}
