using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using DcdDevice;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.GrpcControllerManagerClient.Infrastructure;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.Services.ControllerManager;
using GalleLin.Tests.Lanlato;
using GalleLin.UltraControllerManager;
using Grpc.Core;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Npgsql;
using Xunit;

namespace GalleLin.Tests.DcdCommunicator
{
    /// <summary>
    /// The controller manager host (022 BuildHost) on loopback against PostgreSQL (own databases,
    /// schema files of 015/Database/postgres, company 1 without a licence), the routing manager's
    /// end held here (RecordingRoutingManager of the Lanlato test, on loopback TLS), a stand-in DCD
    /// site on loopback (stubs/DcdDevice), and the DCD communicator (017) loaded behind the licence
    /// gate as the holder loads and starts one. The company database holds one online site at the
    /// stand-in's port and one door mapped to it.
    /// </summary>
    public sealed class DcdJobFixture : IAsyncLifetime
    {
        private const string Prefix = "dcdtest ";
        public const int CompanyID = 1, SiteID = 1, DoorID = 5;
        public const ushort SiteAddress = 7;
        public const byte DoorAddress = 3;
        public const int SiteBoard = 127;
        public IControllerManagerServer Client;
        public DcdDeviceStub Device { get; } = DeviceOnShortPort();
        public RecordingRoutingManager RoutingManager { get; } = new RecordingRoutingManager();
        private IHost host;
        private Server routingManager;
        private ServiceProvider clientProvider;

        public async Task InitializeAsync()
        {
            var net = Prefix + "MillenniumNet";
            await CreateDatabase(Prefix + "MillenniumMaster", "master");
            await CreateDatabase(net, "net");
            await Execute(Prefix + "MillenniumMaster", "INSERT INTO companies (id, name, databasename, historicallog) VALUES (1, 'One', @p0, 'log') ON CONFLICT DO NOTHING", net);
            await Execute(net, $"INSERT INTO dcdsites (id, address, sortid, name, hwoptions, timeout, controllertohost, ipaddress, ipport, online, timezoneid, daylightsavingenabled, useencryption) VALUES ({SiteID}, {SiteAddress}, 1, 'Site', 0, 5000, false, '127.0.0.1', @p0, true, 'UTC', false, false)", (short)Device.Port);
            // The door (its own owner) and the site itself, which the site reports as board 127.
            await Execute(net, $"INSERT INTO dcddevicemap (objectid, deviceaddr, controllerid, controlleraddr, objecttypeid, stateid, name) VALUES ({DoorID}, {DoorAddress}, {SiteID}, {SiteAddress}, {(int)ObjectType.DCDDoor}, 0, @p0), ({SiteID}, {SiteBoard}, {SiteID}, {SiteAddress}, {(int)ObjectType.DCDSite}, 0, 'Site')", "Door");

            string Resource(string name)
            {
                using var reader = new StreamReader(typeof(UltraRoutingManager.GrpcServer).Assembly.GetManifestResourceStream("GalleLin.UltraRoutingManager." + name));
                return reader.ReadToEnd();
            }
            var routingManagerPort = FreePort();
            routingManager = new Server
            {
                Ports = { new ServerPort("localhost", routingManagerPort, new SslServerCredentials(new[] { new KeyCertificatePair(Resource("cert.server.crt"), Resource("cert.server.key")) })) },
                Services = { GalleLin.Grpc.HardwareEventMessageService.HardwareEventMessageService.BindService(RoutingManager) },
            };
            routingManager.Start();

            var port = FreePort();
            var settings = new Dictionary<string, string>
            {
                ["ConnectionStrings:PostgreConnection"] = "Host=127.0.0.1;Database=" + Prefix + "{0};Username=ultra;Password=ultra;Application Name={1}",
                ["Ultra:ServerType"] = "PostgreSql",
                ["Ultra:ServicesConfiguration:ServerPort"] = port.ToString(),
                ["Ultra:ServicesConfiguration:RoutingManager"] = "https://localhost:" + routingManagerPort,
                ["Ultra:ServicesConfiguration:ControllerManager"] = "https://localhost:" + port,
            };
            Program.BuildConfiguration = builder => builder.AddInMemoryCollection(settings);
            var configuration = new ConfigurationBuilder().AddInMemoryCollection(settings).Build();
            typeof(Program).GetField("configurationRoot", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, configuration);
            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, GalleLin.Common.PublicConst.Services[GalleLin.Common.Services.RALNERIXControllerManager].Name + ".*Queue.bin"))
                File.Delete(file);
            host = Program.BuildHost(Array.Empty<string>());
            await host.StartAsync();

            var services = new ServiceCollection();
            services.AddSingleton(typeof(ILoggerAdapter<>), typeof(LoggerAdapter<>));
            services.AddLogging();
            services.AddUltraControllerManagerClient(configuration);
            clientProvider = services.BuildServiceProvider();
            Client = clientProvider.GetRequiredService<IControllerManagerServer>();
            await Client.GetVersion();
            for (var i = 0; i < 300 && !(CommunicatorsHolder.Instance?.Initialized ?? false); i++)
                await Task.Delay(100);

            await LoadDcdBehindTheGate(net);
            // Commands go only to an online site: wait for the driver to report the stand-in online.
            var online = typeof(EventStateValue.DCDSite.CommunicationStatus.ValueIDs).FullName + "." + EventStateValue.DCDSite.CommunicationStatus.ValueIDs.Online;
            for (var i = 0; i < 200 && !RoutingManager.Events.Any(e => e.StateValueID?.Value == online); i++)
                await Task.Delay(100);
        }

        /// <summary>
        /// As CommunicatorsHolder loads a licensed communicator (module file through
        /// AssemblyLoader, added to the holder) and starts it (its own copy of the holder's service
        /// collection, the holder as IModulesHolder).
        /// </summary>
        private static async Task LoadDcdBehindTheGate(string databaseName)
        {
            var loader = AssemblyLoader.GetWeakContext(Path.Combine(AppContext.BaseDirectory, "GalleLin.Communicators.DcdCommunicator.dll"));
            var communicator = (ICommunicator)((AssemblyLoader)loader.Target).Load("GalleLin.Communicators.DcdCommunicator.DcdCommunicator");
            CommunicatorsHolder.Instance.Communicators.Add(new CompanyCommunicatorInfo
            {
                CompanyID = CompanyID,
                HardwareType = HardwareType.DCD,
                LoadContext = loader,
                DataBaseName = databaseName,
                Interface = communicator
            });
            var serviceCollection = (IServiceCollection)typeof(CommunicatorsHolder).GetField("serviceCollection", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var sc = new ServiceCollection();
            foreach (var desc in serviceCollection)
                ((ICollection<ServiceDescriptor>)sc).Add(desc);
            await communicator.StartAsync(CompanyID, databaseName, sc, CommunicatorsHolder.Instance);
        }

        public async Task DisposeAsync()
        {
            foreach (var item in CommunicatorsHolder.Instance.Communicators.Where(c => c.HardwareType == HardwareType.DCD).ToList())
            {
                await item.Interface.StopAsync();
                CommunicatorsHolder.Instance.Communicators.Remove(item);
            }
            await clientProvider.DisposeAsync();
            await host.StopAsync();
            host.Dispose();
            await routingManager.ShutdownAsync();
            Device.Dispose();
        }

        private static string Connection(string database) => $"Host=127.0.0.1;Database={database};Username=ultra;Password=ultra";

        private static async Task Execute(string database, string sql, object p0)
        {
            using var db = new NpgsqlConnection(Connection(database));
            await db.OpenAsync();
            using var cmd = new NpgsqlCommand(sql, db);
            cmd.Parameters.AddWithValue("p0", p0);
            await cmd.ExecuteNonQueryAsync();
        }

        private static async Task CreateDatabase(string name, string filePrefix)
        {
            using (var db = new NpgsqlConnection(Connection("postgres")))
            {
                await db.OpenAsync();
                using var drop = new NpgsqlCommand($"DROP DATABASE IF EXISTS \"{name}\" WITH (FORCE)", db);
                await drop.ExecuteNonQueryAsync();
                using var create = new NpgsqlCommand($"CREATE DATABASE \"{name}\"", db);
                await create.ExecuteNonQueryAsync();
            }
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "015_GalleLinDataProvider")))
                dir = dir.Parent;
            using var conn = new NpgsqlConnection(Connection(name));
            await conn.OpenAsync();
            foreach (var file in Directory.GetFiles(Path.Combine(dir.FullName, "015_GalleLinDataProvider", "Database", "postgres"), filePrefix + "*.sql").OrderBy(x => x, StringComparer.Ordinal))
            {
                using var cmd = new NpgsqlCommand(File.ReadAllText(file), conn);
                await cmd.ExecuteNonQueryAsync();
            }
        }

        /// <summary>The stand-in on a free port that fits the site's smallint ipport column.</summary>
        private static DcdDeviceStub DeviceOnShortPort()
        {
            for (var port = 20000 + Random.Shared.Next(10000); ; port++)
            {
                try { return new DcdDeviceStub(port); }
                catch (SocketException) { }
            }
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    public class DcdJobTests : IClassFixture<DcdJobFixture>
    {
        private static readonly Assembly Driver = typeof(GalleLin.Communicators.DcdCommunicator.DcdCommunicator).Assembly;
        private readonly DcdJobFixture fixture;

        public DcdJobTests(DcdJobFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>The frame 017's driver builds for a primary-relay unlock of the door (OVERRIDE, 24 hours).</summary>
        private static byte[] UnlockFrame()
        {
            var type = Driver.GetType("GalleLin.Communicators.DcdCommunicator.Driver.OVERRIDE");
            var cmd = Activator.CreateInstance(type, true);
            type.GetField("wSiteNumber").SetValue(cmd, DcdJobFixture.SiteAddress);
            type.GetField("bDeviceNumber").SetValue(cmd, DcdJobFixture.DoorAddress);
            type.GetField("bMode").SetValue(cmd, Enum.Parse(type.GetNestedType("OverrideMode"), "Unlocked"));
            type.GetField("bHours").SetValue(cmd, (byte)24);
            var packet = type.GetMethod("GetRequestPacket").Invoke(cmd, null);
            return (byte[])packet.GetType().GetProperty("Buffer").GetValue(packet);
        }

        [Fact]
        public async Task Door_unlock_over_grpc_reaches_the_site_as_the_drivers_override_frame_and_a_site_event_comes_back()
        {
            await fixture.Client.SendCommandMessage(new[]
            {
                new GalleLin.Common.CommandMessage { CompanyID = DcdJobFixture.CompanyID, CommandID = HardwareCommands.Door_Unlock, ObjectType = ObjectType.DCDDoor, ObjectID = DcdJobFixture.DoorID, HardwareType = HardwareType.DCD },
            });

            // The driver polls the site all the time: look for the frame among the others, up to a deadline.
            var expected = UnlockFrame();
            byte[] unlock = null;
            for (var until = DateTime.UtcNow.AddSeconds(20); unlock == null && DateTime.UtcNow < until;)
                if (fixture.Device.Requests.TryTake(out var frame, 500) && frame.SequenceEqual(expected))
                    unlock = frame;
            Assert.NotNull(unlock);

            // The site's tamper goes into its history; the driver's next history poll reads it.
            fixture.Device.QueueHistory(DcdJobFixture.SiteAddress, 0 /* H_TAMPER */, DateTime.UtcNow, DcdJobFixture.SiteBoard);
            var tamper = typeof(EventStateValue.DCDSite.TamperStatus.ValueIDs).FullName + "." + EventStateValue.DCDSite.TamperStatus.ValueIDs.Alarm;
            GalleLin.Grpc.HardwareEventMessageService.HardwareEventMessage received = null;
            for (var i = 0; i < 200 && received == null; i++)
            {
                received = fixture.RoutingManager.Events.FirstOrDefault(e => e.StateValueID?.Value == tamper);
                if (received == null)
                    await Task.Delay(100);
            }
            Assert.NotNull(received);
            Assert.Equal((int)ObjectType.DCDSite, received.ObjectTypeID);
            Assert.Equal(DcdJobFixture.SiteID, received.ObjectID);
            Assert.Equal(DcdJobFixture.CompanyID, received.CompanyID);
        }
    }
}
