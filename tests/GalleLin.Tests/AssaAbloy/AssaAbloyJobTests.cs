using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using AssaAbloyDsr;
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
using GrpcEvent = GalleLin.Grpc.HardwareEventMessageService.HardwareEventMessage;
using Management = GalleLin.AssaAbloyWrapper.Management;
using AccessControl = GalleLin.AssaAbloyWrapper.AccessControl;
using DsrCallback = GalleLin.AssaAbloyWrapper.DsrCallback;

namespace GalleLin.Tests.AssaAbloy
{
    /// <summary>
    /// The controller manager host (022 BuildHost) on loopback against PostgreSQL (own databases,
    /// schema files of 015/Database/postgres, company 1 without a licence), the routing manager's
    /// end held here (RecordingRoutingManager of the Lanlato test), a stand-in DSR on loopback
    /// (stubs/AssaAbloyDsr) knowing one access point, and the AssaAbloy communicator (003) loaded
    /// behind the licence gate as the holder loads and starts one. The company database holds one
    /// controller at the stand-in's address, its reader on that access point with door 5, and door 6
    /// mapped to an access point the DSR does not know. The communicator's callback host listens on
    /// the address its settings file (beside the module) names.
    /// </summary>
    public sealed class AssaAbloyJobFixture : IAsyncLifetime
    {
        private const string Prefix = "assaabloytest ";
        public const int CompanyID = 1, ControllerID = 1, ReaderID = 7, DoorID = 5, UnknownDoorID = 6;
        public static readonly string AccessPointID = "5d0c9b3e-7a41-4c2e-9f6b-2b7d1e0a4c11";
        public static readonly string UnknownAccessPointID = "9e1f0a2b-3c4d-4e5f-8a9b-0c1d2e3f4a5b";
        public IControllerManagerServer Client;
        public Dsr Dsr { get; private set; }
        public RecordingRoutingManager RoutingManager { get; } = new RecordingRoutingManager();
        private static readonly string SettingsFile = Path.Combine(AppContext.BaseDirectory, "AssaAbloyCommunicatorSettings.json");
        private IHost host;
        private Server routingManager;
        private ServiceProvider clientProvider;

        public async Task InitializeAsync()
        {
            Dsr = await StartDsrOnShortPort(new Management.AccessPoint { id = AccessPointID, serialNumber = "SN-7", online = true, confirmed = true });

            var net = Prefix + "MillenniumNet";
            await CreateDatabase(Prefix + "MillenniumMaster", "master");
            await CreateDatabase(net, "net");
            await Execute(Prefix + "MillenniumMaster", "INSERT INTO companies (id, name, databasename, historicallog) VALUES (1, 'One', @p0, 'log') ON CONFLICT DO NOTHING", net);
            await Execute(net, $"INSERT INTO assaabloycontrollers (id, name, online, ipaddress, ipport, pollperiod) VALUES ({ControllerID}, 'DSR', true, '127.0.0.1', @p0, 30)", (short)Dsr.Port);
            await Execute(net, $"INSERT INTO assaabloyreaders (id, name, controllerid, address, serialnumber) VALUES ({ReaderID}, 'Reader', {ControllerID}, @p0, 'SN-7')", Guid.Parse(AccessPointID));
            await Execute(net, $"INSERT INTO assaabloydoors (id, name, controllerid, readerid) VALUES ({DoorID}, 'Door', {ControllerID}, {ReaderID}), ({UnknownDoorID}, 'Gone', {ControllerID}, 0)", null);
            await Execute(net, $"INSERT INTO assaabloydevicemap (controllerid, id, type, address) VALUES ({ControllerID}, {ReaderID}, {(int)ObjectType.AssaAbloyReader}, @p0), ({ControllerID}, {DoorID}, {(int)ObjectType.AssaAbloyDoor}, @p0)", Guid.Parse(AccessPointID));
            await Execute(net, $"INSERT INTO assaabloydevicemap (controllerid, id, type, address) VALUES ({ControllerID}, {UnknownDoorID}, {(int)ObjectType.AssaAbloyDoor}, @p0)", Guid.Parse(UnknownAccessPointID));

            // The communicator's settings (AssaAbloyCommunicatorSettings.json beside the module):
            // where its callback host listens and the URL it registers with the DSR.
            var callbackPort = FreePort();
            File.WriteAllText(SettingsFile, $"{{ \"CallbackBindingAddress\": \"http://127.0.0.1:{callbackPort}\", \"CallbackHostName\": \"http://127.0.0.1:{callbackPort}/DsrCallback\" }}");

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

            await LoadAssaAbloyBehindTheGate(net);

            // The controller is online once it has registered its callback with the DSR.
            Assert.NotNull(await WaitForEvent(e => e.ObjectTypeID == (int)ObjectType.AssaAbloyController && e.StateValueID?.StateID == (int)EventStateIDs.AssaAbloyControllerCommunicationStatus && e.StateValueID.Value.EndsWith(".Online")));
        }

        /// <summary>
        /// As CommunicatorsHolder loads a licensed communicator (module file through
        /// AssemblyLoader, added to the holder) and starts it (its own copy of the holder's service
        /// collection, the holder as IModulesHolder).
        /// </summary>
        private static async Task LoadAssaAbloyBehindTheGate(string databaseName)
        {
            var loader = AssemblyLoader.GetWeakContext(Path.Combine(AppContext.BaseDirectory, "GalleLin.Communicators.AssaAbloyCommunicator.dll"));
            var communicator = (ICommunicator)((AssemblyLoader)loader.Target).Load("GalleLin.Communicators.AssaAbloyCommunicator.AssaAbloyCommunicator");
            CommunicatorsHolder.Instance.Communicators.Add(new CompanyCommunicatorInfo
            {
                CompanyID = CompanyID,
                HardwareType = HardwareType.AssaAbloy,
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

        /// <summary>The first event the routing manager's end has received that matches, within 20 s.</summary>
        public async Task<GrpcEvent> WaitForEvent(Func<GrpcEvent, bool> match)
        {
            for (var i = 0; i < 200; i++)
            {
                var found = RoutingManager.Events.FirstOrDefault(match);
                if (found != null)
                    return found;
                await Task.Delay(100);
            }
            return null;
        }

        public Task SendDoorCommand(HardwareCommands command, int doorID) => Client.SendCommandMessage(new[]
        {
            new GalleLin.Common.CommandMessage { CompanyID = CompanyID, CommandID = command, ObjectType = ObjectType.AssaAbloyDoor, ObjectID = doorID, HardwareType = HardwareType.AssaAbloy },
        });

        public async Task DisposeAsync()
        {
            foreach (var item in CommunicatorsHolder.Instance.Communicators.Where(c => c.HardwareType == HardwareType.AssaAbloy).ToList())
            {
                await item.Interface.StopAsync();
                CommunicatorsHolder.Instance.Communicators.Remove(item);
            }
            await clientProvider.DisposeAsync();
            await host.StopAsync();
            host.Dispose();
            await routingManager.ShutdownAsync();
            await Dsr.DisposeAsync();
            File.Delete(SettingsFile);
        }

        private static string Connection(string database) => $"Host=127.0.0.1;Database={database};Username=ultra;Password=ultra";

        private static async Task Execute(string database, string sql, object p0)
        {
            using var db = new NpgsqlConnection(Connection(database));
            await db.OpenAsync();
            using var cmd = new NpgsqlCommand(sql, db);
            cmd.Parameters.AddWithValue("p0", p0 ?? DBNull.Value);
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

        /// <summary>The stand-in on a free port that fits the controller's smallint ipport column.</summary>
        private static async Task<Dsr> StartDsrOnShortPort(params Management.AccessPoint[] accessPoints)
        {
            for (var port = 20000 + Random.Shared.Next(10000); ; port++)
            {
                var dsr = new Dsr(port, accessPoints);
                try
                {
                    await dsr.StartAsync();
                    return dsr;
                }
                catch (IOException)
                {
                    await dsr.DisposeAsync();
                }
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

    public class AssaAbloyJobTests : IClassFixture<AssaAbloyJobFixture>
    {
        private readonly AssaAbloyJobFixture fixture;

        public AssaAbloyJobTests(AssaAbloyJobFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public async Task Unlock_over_grpc_becomes_the_dsr_unlock_call_and_a_dsr_access_event_becomes_a_door_event()
        {
            await fixture.SendDoorCommand(HardwareCommands.Door_Unlock, AssaAbloyJobFixture.DoorID);

            var completed = await fixture.WaitForEvent(e => e.ObjectID == AssaAbloyJobFixture.DoorID && e.StateValueID?.StateID == (int)EventStateIDs.AssaAbloyDoorControlStatus && e.StateValueID.Value.EndsWith(".UnlockCompleted"));
            Assert.NotNull(completed);
            Assert.Contains("unlock " + AssaAbloyJobFixture.AccessPointID, fixture.Dsr.Calls);

            // The DSR reports a card granted at the access point (credential padded with 'f').
            await fixture.Dsr.NewEventAsync(new DsrCallback.LogEntry
            {
                origin = new DsrCallback.LogOrigin { originId = AssaAbloyJobFixture.AccessPointID, logOriginType = AccessControl.LogOriginType.LOGORIGINTYPE_ALARM },
                family = AccessControl.LogFamily.ACCESS,
                code = AccessControl.LogCode.LogCodeAccessGranted,
                timeStamp = DateTime.Now,
                logData = new[]
                {
                    new DsrCallback.LogData { name = "primaryCredential", value = new DsrCallback.LogDataType { stringValue = "4711ffff" } },
                    new DsrCallback.LogData { name = "primaryCredentialType", value = new DsrCallback.LogDataType { stringValue = "FIELDTYPE_CARD" } },
                },
            });

            var granted = await fixture.WaitForEvent(e => e.StateValueID?.StateID == (int)EventStateIDs.AssaAbloyDoorAccessStatus && e.StateValueID.Value.EndsWith(".AccessGranted"));
            Assert.NotNull(granted);
            Assert.Equal(AssaAbloyJobFixture.DoorID, granted.ObjectID);
            Assert.Equal((int)ObjectType.AssaAbloyDoor, granted.ObjectTypeID);
            Assert.Equal(4711, granted.CardNumber);
            Assert.Equal((int)HardwareType.AssaAbloy, granted.HardwareTypeID);
        }

        [Fact]
        public async Task A_dsr_fault_on_a_door_command_is_reported_as_the_commands_error_state()
        {
            await fixture.SendDoorCommand(HardwareCommands.Door_Lock, AssaAbloyJobFixture.UnknownDoorID);

            var error = await fixture.WaitForEvent(e => e.ObjectID == AssaAbloyJobFixture.UnknownDoorID && e.StateValueID?.StateID == (int)EventStateIDs.AssaAbloyDoorControlStatus && e.StateValueID.Value.EndsWith(".LockError"));
            Assert.NotNull(error);
            Assert.Contains("lock " + AssaAbloyJobFixture.UnknownAccessPointID, fixture.Dsr.Calls);
            Assert.Contains("Unknown access point", error.AdditionalInfo);
            Assert.DoesNotContain(fixture.RoutingManager.Events, e => e.ObjectID == AssaAbloyJobFixture.UnknownDoorID && e.StateValueID?.Value?.EndsWith(".LockCompleted") == true);
        }

        [Fact]
        public async Task Access_point_modes_the_dsr_notifies_become_door_lock_states()
        {
            // DSR lock modes PASSAGE, LOCKDOWN and NORMAL, notified in turn for the door's reader.
            foreach (var mode in new[] { "PASSAGE", "LOCKDOWN", "NORMAL" })
                await fixture.Dsr.NotifyUpdatedAsync(new DsrCallback.AccessPoint
                {
                    id = AssaAbloyJobFixture.AccessPointID,
                    online = true,
                    accessPointAttributes = new[] { new DsrCallback.AccessPointAttributeValue { name = DsrCallback.AccessPointAttribute.LOCK_STATUS, Value = mode } },
                });

            bool IsLockState(GrpcEvent e) => e.ObjectID == AssaAbloyJobFixture.DoorID && e.StateValueID?.StateID == (int)EventStateIDs.AssaAbloyDoorLockStatus;
            Assert.NotNull(await fixture.WaitForEvent(e => IsLockState(e) && e.StateValueID.Value.EndsWith(".Locked")));
            var states = fixture.RoutingManager.Events.Where(IsLockState).Select(e => e.StateValueID.Value.Substring(e.StateValueID.Value.LastIndexOf('.') + 1));
            Assert.Equal(new[] { "Unlocked", "Lockdown", "Locked" }, states);
        }
    }
}
