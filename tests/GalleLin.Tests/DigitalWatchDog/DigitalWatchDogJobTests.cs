using System;
using System.Linq;
using System.Threading.Tasks;
using DigitalWatchDogServer;
using GalleLin.Common;
using GalleLin.Tests.Dahua;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalleLin.Tests.DigitalWatchDog
{
    /// <summary>
    /// The Digital Watchdog module (GalleLin.ExTasks.DigitalWatchDogCCTV) behind the gate in the external-task manager (ExTaskJobHost),
    /// its server the DW server stand-in on loopback, at the address and with the login of the
    /// company's CCTV settings; a camera sync asked through the manager's gRPC client.
    /// </summary>
    public sealed class DigitalWatchDogJobTests : IAsyncLifetime
    {
        private readonly ExTaskJobHost host = new ExTaskJobHost("dwtest ");
        private readonly DwServer server = new DwServer("admin", "secret", TimeZoneInfo.CreateCustomTimeZone("UTC+02", TimeSpan.FromHours(2), "UTC+02", "UTC+02"));

        public async Task InitializeAsync()
        {
            var net = host.Net;
            await host.CreateDatabasesAsync(new[] { "net*.sql" }, Array.Empty<string>());
            server.Cameras.Add(new DwServer.Camera("{0001}", "Lobby", "192.168.1.20"));
            server.Cameras.Add(new DwServer.Camera("{0002}", "Yard", "192.168.1.21"));
            await TestDatabase.ExecuteAsync(net, "INSERT INTO cctvsettings (name, value) VALUES ('DigitalWatchDog_Address', @p0), ('DigitalWatchDog_Login', 'admin'), ('DigitalWatchDog_Password', 'secret')", server.Url);
            await TestDatabase.ExecuteAsync(net, "INSERT INTO cctvcameras (id, name, cctvtype, extra) VALUES (101, 'Lobby', @p0, '{\"Id\":\"{0001}\",\"IPAddress\":\"10.0.0.1\"}'), (102, 'Old', @p0, '{\"Id\":\"{0009}\"}')", (int)CCTVType.DigitalWatchDog);
            await host.StartHostAsync();
        }

        public async Task DisposeAsync()
        {
            await host.DisposeAsync();
            server.Dispose();
        }

        [Fact]
        public async Task Camera_sync_stores_the_servers_cameras()
        {
            await host.StartBehindTheGateAsync(ExTaskType.DigitalWatchDogCCTV);

            await host.Client.ExecuteExTaskCommandAsync(new ExTaskCommand { CompanyID = 1, ExTaskType = ExTaskType.DigitalWatchDogCCTV, CommandID = ExTaskCommandType.CameraSynchronization });

            // A camera the server no longer has goes; one it has takes the server's data and time zone; a new one is added.
            await ExTaskJobHost.WaitUntil(() => host.Query("SELECT id FROM cctvcameras WHERE id = 102").Result.Count == 0);
            var extra = JObject.Parse((string)Assert.Single(await host.Query("SELECT extra FROM cctvcameras WHERE id = 101"))[0]);
            Assert.Equal(("{0001}", "Lobby", "192.168.1.20", 7200000L), ((string)extra["Id"], (string)extra["Name"], (string)extra["IPAddress"], (long)extra["TimeZoneOffset"]));
            Assert.Single(await host.Query("SELECT id FROM cctvcameras WHERE name = 'Yard'"));
        }
    }
}
