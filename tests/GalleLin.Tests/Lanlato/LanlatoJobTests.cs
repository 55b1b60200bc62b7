using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.GrpcControllerManagerClient.Infrastructure;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.Services.ControllerManager;
using GalleLin.UltraControllerManager;
using Grpc.Core;
using LanlatoHub;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Npgsql;
using PelvoMex;
using PelvoMex.PDUs;
using Xunit;

// The controller manager host keeps its holder, settings and queue files in statics and files
// beside the tests: two host fixtures (ControllerManager, Lanlato) must not run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GalleLin.Tests.Lanlato
{
    /// <summary>
    /// The controller manager host (022 BuildHost) on loopback against PostgreSQL (own databases,
    /// schema files of 015/Database/postgres, company 1 without a licence), the routing manager's
    /// end held here (a gRPC HardwareEventMessageService on loopback TLS recording what it gets),
    /// and the Lanlato communicator (002) loaded behind the licence gate as the holder loads and
    /// starts one. Its TLS server listens on the port of the company's Lanlato configuration with
    /// the embedded ACU.p12 (no certificate configured).
    /// </summary>
    public sealed class LanlatoJobFixture : IAsyncLifetime
    {
        private const string Prefix = "lanlatotest ";
        public const int CompanyID = 1, LockID = 0x2A;
        public IControllerManagerServer Client;
        public int LanlatoPort { get; } = FreePort();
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
            await Execute(net, "INSERT INTO lanlatoconfiguration (name, value) VALUES ('ServerIP', '127.0.0.1'), ('ServerPort', @p0), ('ServerEncryption', 'True')", LanlatoPort.ToString());
            await Execute(net, "INSERT INTO lanlatolocks (id, name, deviceid) VALUES (@p0, 'Front door', '000000000000000000002A00')", LockID);

            // The routing manager's end, with the TLS pair the services embed (060's).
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
            // The holder starts once the server is first resolved (the gRPC service asks for it).
            await Client.GetVersion();
            for (var i = 0; i < 300 && !(CommunicatorsHolder.Instance?.Initialized ?? false); i++)
                await Task.Delay(100);

            await LoadLanlatoBehindTheGate(net);
        }

        /// <summary>
        /// As CommunicatorsHolder loads a licensed communicator (LoadCommunicatorsByCompany: module
        /// file through AssemblyLoader, added to the holder) and starts it (its own copy of the
        /// holder's service collection, the holder as IModulesHolder).
        /// </summary>
        private static async Task LoadLanlatoBehindTheGate(string databaseName)
        {
            var loader = AssemblyLoader.GetWeakContext(Path.Combine(AppContext.BaseDirectory, "GalleLin.Communicators.LanlatoCommunicator.dll"));
            var communicator = (ICommunicator)((AssemblyLoader)loader.Target).Load("GalleLin.Communicators.LanlatoCommunicator.LanlatoCommunicator");
            CommunicatorsHolder.Instance.Communicators.Add(new CompanyCommunicatorInfo
            {
                CompanyID = CompanyID,
                HardwareType = HardwareType.CommunicatorLanlato,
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
            foreach (var item in CommunicatorsHolder.Instance.Communicators.Where(c => c.HardwareType == HardwareType.CommunicatorLanlato).ToList())
                await item.Interface.StopAsync();
            await clientProvider.DisposeAsync();
            await host.StopAsync();
            host.Dispose();
            await routingManager.ShutdownAsync();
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

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    /// <summary>The routing manager's HardwareEventMessageService end: records every event sent to it.</summary>
    public sealed class RecordingRoutingManager : GalleLin.Grpc.HardwareEventMessageService.HardwareEventMessageService.HardwareEventMessageServiceBase
    {
        public readonly ConcurrentQueue<GalleLin.Grpc.HardwareEventMessageService.HardwareEventMessage> Events = new();

        public override Task<Google.Protobuf.WellKnownTypes.Empty> Send(GalleLin.Grpc.HardwareEventMessageService.HardwareEventMessage request, ServerCallContext context)
        {
            Events.Enqueue(request);
            return Task.FromResult(new Google.Protobuf.WellKnownTypes.Empty());
        }
    }

    public class LanlatoJobTests : IClassFixture<LanlatoJobFixture>
    {
        private readonly LanlatoJobFixture fixture;

        public LanlatoJobTests(LanlatoJobFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public async Task Unlock_over_grpc_reaches_the_hub_as_a_door_opening_command_and_its_door_state_comes_back_as_an_event()
        {
            await using var hub = new Hub(LanlatoJobFixture.LockID);
            await hub.ConnectAsync(fixture.LanlatoPort);
            await hub.Announced.WaitAsync(TimeSpan.FromSeconds(10));

            await fixture.Client.SendCommandMessage(new[]
            {
                new GalleLin.Common.CommandMessage { CompanyID = LanlatoJobFixture.CompanyID, CommandID = HardwareCommands.ClearLock, ObjectType = ObjectType.HardwareLock, ObjectID = LanlatoJobFixture.LockID, HardwareType = HardwareType.CommunicatorLanlato },
            });

            PDU command = null;
            while (command == null && hub.Received.TryTake(out var pdu, TimeSpan.FromSeconds(15)))
                if (pdu.PDUID == PDUID.DoorOpeningCommand)
                    command = pdu;
            Assert.NotNull(command);
            var expected = PDUFactory.Instance.CreateDoorOpeningCommand("00002A");
            expected.Build();
            Assert.Equal(expected.Data, command.Data);

            GalleLin.Grpc.HardwareEventMessageService.HardwareEventMessage doorState = null;
            for (var i = 0; i < 150 && doorState == null; i++)
            {
                doorState = fixture.RoutingManager.Events.FirstOrDefault(e => e.StateValueID?.StateID == (int)EventStateIDs.LanlatoDoorStateNotification);
                if (doorState == null)
                    await Task.Delay(100);
            }
            Assert.NotNull(doorState);
            Assert.Equal(LanlatoJobFixture.LockID, doorState.ObjectID);
            Assert.Equal("Front door", doorState.ObjectName);
            Assert.EndsWith(".DOORSTATE_OPEN", doorState.StateValueID.Value);
            Assert.Equal((int)HardwareType.CommunicatorLanlato, doorState.HardwareTypeID);
        }
    }
}
