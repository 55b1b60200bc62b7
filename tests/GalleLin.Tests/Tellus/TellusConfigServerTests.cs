/*
 * Runs the Tellus configuration host, built by Program.BuildHost with no arguments, for each test
 * and stops it afterwards. Ask sends a request string to the service's fixed UDP port on loopback
 * and waits for one reply datagram, which it parses as a TellusResponse.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading.Tasks;
using GalleLin.Services.TellusConfig;
using GalleLin.Services.TellusConfig.Messages;
using Microsoft.Extensions.Hosting;
using RALNERIX.Tellus.Common;
using Xunit;

namespace GalleLin.Tests.Tellus
{
    /// <summary>
    /// The Tellus configuration service started as its Program starts it (BuildHost), asked over UDP
    /// on loopback at its fixed port.
    /// </summary>
    public class TellusConfigServerTests : IAsyncLifetime
    {
        /// <summary>
        /// Each test instance builds its own host.
        /// </summary>
        private readonly IHost host = Program.BuildHost(Array.Empty<string>());

        public Task InitializeAsync() => host.StartAsync();

        public async Task DisposeAsync()
        {
            // StopAsync ends only when the listening loop got the close command.
            await host.StopAsync().WaitAsync(TimeSpan.FromSeconds(10));
            // Disposing comes after the bounded stop, so the host is released even once the stop
            // has finished.
            host.Dispose();
        }

        private static async Task<TellusResponse> Ask(string request)
        {
            // Port 0 lets the system pick a free local port, and the service replies to that port.
            using var client = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
            var bytes = Helper.GetBytes(request);
            await client.SendAsync(bytes, bytes.Length, new IPEndPoint(IPAddress.Loopback, PublicConst.UdpPort));
            // WaitAsync throws a TimeoutException after ten seconds, so a missing reply fails the
            // test instead of hanging it.
            var answer = await client.ReceiveAsync().WaitAsync(TimeSpan.FromSeconds(10));
            return JsonSerializer.Deserialize<TellusResponse>(Helper.GetString(answer.Buffer));
        }

        [Fact]
        public async Task Discover_answers_with_the_adapters_but_not_loopback()
        {
            var response = await Ask(JsonSerializer.Serialize(new TellusCommand { Command = CommandType.Discover }));

            Assert.True(response.Success, response.Message);
            Assert.Equal(CommandType.Discover, response.Command);
            Assert.NotNull(response.Configurations);
            Assert.DoesNotContain(response.Configurations, c => c.IpAddress == "127.0.0.1");
        }

        [Fact]
        public async Task A_request_that_is_no_command_gets_a_failed_answer()
        {
            // "hello" is not a serialized TellusCommand, so the service must still answer, with
            // Success false and a message.
            var response = await Ask("hello");

            Assert.False(response.Success);
            Assert.NotEmpty(response.Message);
        }
    }
}
