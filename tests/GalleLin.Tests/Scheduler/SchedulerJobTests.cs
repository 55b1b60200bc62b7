using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces;
using GalleLin.GrpcSchedulerClient.Infrastructure;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.ServerCommon.Models;
using Grpc.Core;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Npgsql;
using Xunit;
using static GalleLin.Tests.TestDatabase;

namespace GalleLin.Tests.Scheduler
{
    /// <summary>
    /// The scheduler host (GalleLin.UltraScheduler BuildHost) on loopback against PostgreSQL: its own databases
    /// (t14_MillenniumMaster, t14_net, t14_log) loaded with the schema files as create-databases.sh
    /// loads them, and company 1. Called through the scheduler's client (GalleLin.GrpcSchedulerClient); the routing manager,
    /// to which the scheduler hands operator commands and events, is a recording gRPC service.
    /// </summary>
    public sealed class SchedulerHostFixture : IDisposable
    {
        private const string Prefix = "t14_";
        public const string Net = Prefix + "net", Log = Prefix + "log";
        public IHost Host { get; }
        public IServiceProvider Client { get; }
        public RecordingControllerManager RoutingManager { get; } = new RecordingControllerManager();
        public GalleLin.Tests.Lanlato.RecordingRoutingManager Events { get; } = new GalleLin.Tests.Lanlato.RecordingRoutingManager();
        private readonly Server routingManagerServer;

        public SchedulerHostFixture()
        {
            CreateDatabases(Prefix);
            (Host, routingManagerServer, Client) = Start(Prefix, new[] { GalleLin.Grpc.ControllerManager.ControllerManager.BindService(RoutingManager),
                GalleLin.Grpc.HardwareEventMessageService.HardwareEventMessageService.BindService(Events) });
        }

        /// <summary>The prefix's master (with company 1), company and log databases, loaded with all the schema files.</summary>
        public static void CreateDatabases(string prefix)
        {
            string master = prefix + "MillenniumMaster", net = prefix + "net", log = prefix + "log";
            Create(master, "master*.sql");
            Create(net, "net*.sql");
            Create(log, "log*.sql");
            Execute(master, "INSERT INTO companies(id, name, databasename, historicallog) VALUES (1, 'Company 1', @net, @log)", ("net", net), ("log", log));
        }

        /// <summary>
        /// The scheduler host on a free port with the prefix's databases, its routing manager's end (the
        /// services given, on loopback TLS with the pair the scheduler embeds) and its client (GalleLin.GrpcSchedulerClient);
        /// settings are added to the host's command line.
        /// </summary>
        public static (IHost Host, Server RoutingManager, IServiceProvider Client) Start(string prefix, ServerServiceDefinition[] routingManager, params string[] settings)
        {
            string Resource(string name)
            {
                using var reader = new StreamReader(typeof(GalleLin.UltraScheduler.GrpcServer).Assembly.GetManifestResourceStream("GalleLin.UltraScheduler." + name));
                return reader.ReadToEnd();
            }
            int routingManagerPort = FreePort();
            var server = new Server
            {
                Ports = { new ServerPort("localhost", routingManagerPort, new SslServerCredentials(new[] { new KeyCertificatePair(Resource("cert.server.crt"), Resource("cert.server.key")) })) },
            };
            foreach (var service in routingManager)
                server.Services.Add(service);
            server.Start();

            int port = FreePort();
            var host = GalleLin.UltraScheduler.Program.BuildHost(new[]
            {
                "--ConnectionStrings:PostgreConnection=Host=127.0.0.1;Database=" + prefix + "{0};Username=ultra;Password=ultra;Application Name={1}",
                "--Ultra:ServerType=PostgreSql",
                "--Ultra:ServicesConfiguration:ServerPort=" + port,
                "--Ultra:ServicesConfiguration:RoutingManager=https://localhost:" + routingManagerPort,
                "--Ultra:Scheduler:WebMonitorPort=0",
            }.Concat(settings).ToArray());
            host.Start();

            var config = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
            {
                ["Ultra:ServicesConfiguration:Scheduler"] = $"https://localhost:{port}",
            }).Build();
            var services = new ServiceCollection().AddLogging();
            services.AddSingleton(typeof(ILoggerAdapter<>), typeof(LoggerAdapter<>));
            services.AddUltraSchedulerClient(config);
            return (host, server, services.BuildServiceProvider());
        }

        /// <summary>
        /// Waits (at most 30 s) until condition holds.
        /// </summary>
        public static async Task<bool> WaitFor(Func<Task<bool>> condition)
        {
            for (var end = DateTime.Now.AddSeconds(30); DateTime.Now < end; await Task.Delay(200))
                if (await condition())
                    return true;
            return false;
        }

        public void Dispose()
        {
            Host.StopAsync().Wait(TimeSpan.FromSeconds(10));
            Host.Dispose();
            routingManagerServer.ShutdownAsync().Wait(TimeSpan.FromSeconds(10));
        }
    }

    /// <summary>
    /// Records the commands the scheduler or the routing manager hands on (the routing manager or the controller manager).
    /// </summary>
    public sealed class RecordingControllerManager : GalleLin.Grpc.ControllerManager.ControllerManager.ControllerManagerBase
    {
        public readonly List<GalleLin.Grpc.ControllerManager.CommandMessage> Commands = new List<GalleLin.Grpc.ControllerManager.CommandMessage>();

        public override Task<Google.Protobuf.WellKnownTypes.Empty> SendCommandMessage(GalleLin.Grpc.ControllerManager.SendCommandMessageRequest request, ServerCallContext context)
        {
            lock (Commands)
                Commands.AddRange(request.Commands);
            return Task.FromResult(new Google.Protobuf.WellKnownTypes.Empty());
        }
    }

    /// <summary>
    /// Records the service actions the scheduler's client asks for, as "action services".
    /// </summary>
    public sealed class RecordingServiceRestart : GalleLin.Grpc.ServiceRestart.ServiceRestart.ServiceRestartBase
    {
        public readonly List<string> Calls = new List<string>();

        private Task<Google.Protobuf.WellKnownTypes.Empty> Record(string action, GalleLin.Grpc.ServiceRestart.ServicesRequest request)
        {
            lock (Calls)
                Calls.Add(action + " " + string.Join(",", request.Services));
            return Task.FromResult(new Google.Protobuf.WellKnownTypes.Empty());
        }

        public override Task<Google.Protobuf.WellKnownTypes.Empty> StartServices(GalleLin.Grpc.ServiceRestart.ServicesRequest request, ServerCallContext context) => Record("start", request);
        public override Task<Google.Protobuf.WellKnownTypes.Empty> StopServices(GalleLin.Grpc.ServiceRestart.ServicesRequest request, ServerCallContext context) => Record("stop", request);
        public override Task<Google.Protobuf.WellKnownTypes.Empty> RestartServices(GalleLin.Grpc.ServiceRestart.ServicesRequest request, ServerCallContext context) => Record("restart", request);
    }

    public class SchedulerJobTests : IClassFixture<SchedulerHostFixture>
    {
        private readonly SchedulerHostFixture fixture;

        public SchedulerJobTests(SchedulerHostFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// A once-at operator command saved as the web server saves it (GalleLin.ServerCommon SaveSchedule: stored for
        /// tomorrow, then moved to its time) is announced over gRPC (ScheduleChanged); at its time the
        /// scheduler sends the command to the routing manager and, as the schedule asks, removes it.
        /// </summary>
        [Fact]
        public async Task ScheduleChanged_RunsItsTaskAtItsTime()
        {
            var at = DateTime.Now.AddSeconds(3);
            var task = await Save(new ScheduledTask { ID = int.MaxValue, TaskType = ScheduleTaskType.OperatorCommand, ScheduleType = ScheduleType.OnceAt });
            task.OnceAtSchedule = new ScheduledTask.OnceAtthis { StartAt = at, DeleteOnSuccess = true };
            task.Parameters["CommandID"] = ((int)HardwareCommands.Door_Unlock).ToString();
            task.Parameters["ObjectID"] = "7";
            var id = (await Save(task)).ID;

            await fixture.Client.GetRequiredService<ISchedule>().ScheduleChanged(1, id);

            Assert.True(await SchedulerHostFixture.WaitFor(() => Task.FromResult(fixture.RoutingManager.Commands.ToArray().Any(x => x.ObjectID == 7))));
            Assert.True(DateTime.Now >= at);
            var command = fixture.RoutingManager.Commands.ToArray().First(x => x.ObjectID == 7);
            Assert.Equal((int)HardwareCommands.Door_Unlock, (int)command.CommandID);
            Assert.True(await SchedulerHostFixture.WaitFor(() => Task.FromResult(
                Convert.ToInt64(Scalar(SchedulerHostFixture.Net, "SELECT count(*) FROM schedules WHERE id = @id", ("id", id))) == 0)));
        }

        /// <summary>
        /// With its gRPC port already taken the scheduler host does not start, rather than running
        /// with no endpoint.
        /// </summary>
        [Fact]
        public void Start_FailsWhenItsPortIsTaken()
        {
            var taken = new System.Net.Sockets.TcpListener(System.Net.IPAddress.IPv6Any, 0);
            taken.Server.DualMode = true;
            taken.Start();
            try
            {
                using var host = GalleLin.UltraScheduler.Program.BuildHost(new[]
                {
                    "--ConnectionStrings:PostgreConnection=Host=127.0.0.1;Database=t14_{0};Username=ultra;Password=ultra;Application Name={1}",
                    "--Ultra:ServerType=PostgreSql",
                    "--Ultra:ServicesConfiguration:ServerPort=" + ((System.Net.IPEndPoint)taken.LocalEndpoint).Port,
                    "--Ultra:Scheduler:WebMonitorPort=0",
                });
                Assert.ThrowsAny<Exception>(() => host.Start());
            }
            finally
            {
                taken.Stop();
            }
        }

        /// <summary>
        /// A company whose database cannot be opened makes the scheduler's Start fail, so its host
        /// logs a failed start rather than a scheduler started without that company's jobs.
        /// </summary>
        [Fact]
        public async Task Start_FailsWhenACompanyCannotBeLoaded()
        {
            Create("t14f_MillenniumMaster", "master*.sql");
            Execute("t14f_MillenniumMaster", "INSERT INTO companies(id, name, databasename, historicallog) VALUES (1, 'Company 1', 't14f_missing', 't14f_missing')");
            using var host = GalleLin.UltraScheduler.Program.BuildHost(new[]
            {
                "--ConnectionStrings:PostgreConnection=Host=127.0.0.1;Database=t14f_{0};Username=ultra;Password=ultra;Application Name={1}",
                "--Ultra:ServerType=PostgreSql",
                "--Ultra:Scheduler:WebMonitorPort=0",
            });

            await Assert.ThrowsAnyAsync<Exception>(() => host.Services.GetRequiredService<ISchedule>().Start());
        }

        /// <summary>
        /// A weekly schedule that occurs once a day (OnceAt), saved through SaveSchedule with the
        /// defaults (the 1st of the month) and then with every day and its time, runs at the time of
        /// day it stores. Report schedules (GalleLin.Services.Scheduler's Report, the client's Reports) are saved and updated
        /// the same way.
        /// </summary>
        [Fact]
        public async Task PeriodicSchedule_RunsAtItsTimeOfDay()
        {
            var at = DateTime.Now.AddSeconds(4);
            var task = await Save(new ScheduledTask { ID = int.MaxValue, TaskType = ScheduleTaskType.OperatorCommand, ScheduleType = ScheduleType.Periodic });
            task.PeriodicSchedule = new ScheduledTask.Periodic { StartDate = DateTime.Today.AddDays(-1), Occur = OccurType.OnceAt, AtTime = at,
                Sunday = true, Monday = true, Tuesday = true, Wednesday = true, Thursday = true, Friday = true, Saturday = true };
            task.Parameters["CommandID"] = ((int)HardwareCommands.Door_Unlock).ToString();
            task.Parameters["ObjectID"] = "8";
            var id = (await Save(task)).ID;

            await fixture.Client.GetRequiredService<ISchedule>().ScheduleChanged(1, id);

            Assert.True(await SchedulerHostFixture.WaitFor(() => Task.FromResult(fixture.RoutingManager.Commands.ToArray().Any(x => x.ObjectID == 8))));
            Assert.True(DateTime.Now >= at.AddMilliseconds(-at.Millisecond));
            foreach (var type in new[] { ScheduleTaskType.Report, ScheduleTaskType.Reports })
                Assert.Equal(type, (await Save(await Save(new ScheduledTask { ID = int.MaxValue, TaskType = type, ScheduleType = ScheduleType.OnceAt }))).TaskType);
        }

        /// <summary>
        /// A once-at operator command announced, then disabled and announced with schedule 0 (reload
        /// all), loses its job: at its time no command is sent.
        /// </summary>
        [Fact]
        public async Task ScheduleChanged_ReloadAll_DropsADisabledSchedule()
        {
            var at = DateTime.Now.AddSeconds(3);
            var task = await Save(new ScheduledTask { ID = int.MaxValue, TaskType = ScheduleTaskType.OperatorCommand, ScheduleType = ScheduleType.OnceAt });
            task.OnceAtSchedule = new ScheduledTask.OnceAtthis { StartAt = at };
            task.Parameters["CommandID"] = ((int)HardwareCommands.Door_Unlock).ToString();
            task.Parameters["ObjectID"] = "9";
            var id = (await Save(task)).ID;
            await fixture.Client.GetRequiredService<ISchedule>().ScheduleChanged(1, id);

            Execute(SchedulerHostFixture.Net, "UPDATE schedules SET enabled = false WHERE id = @id", ("id", id));
            await fixture.Client.GetRequiredService<ISchedule>().ScheduleChanged(1, 0);

            await Task.Delay(at.AddSeconds(3) - DateTime.Now);
            Assert.DoesNotContain(fixture.RoutingManager.Commands.ToArray(), x => x.ObjectID == 9);
        }

        /// <summary>
        /// The client's ExecuteCommand asks the scheduler for the action given, on the service given
        /// (the service name is the one the host's service manager knows).
        /// </summary>
        [Fact]
        public async Task ServiceRestartClient_ExecuteCommand_SendsTheActionForTheService()
        {
            var recorder = new RecordingServiceRestart();
            int port = FreePort();
            var server = new Server
            {
                Ports = { new ServerPort("localhost", port, ServerCredentials.Insecure) },
                Services = { GalleLin.Grpc.ServiceRestart.ServiceRestart.BindService(recorder) },
            };
            server.Start();
            try
            {
                var services = new ServiceCollection().AddLogging();
                services.AddSingleton(typeof(ILoggerAdapter<>), typeof(LoggerAdapter<>));
                services.AddUltraSchedulerClient(new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
                {
                    ["Ultra:ServicesConfiguration:Scheduler"] = $"http://localhost:{port}",
                }).Build());
                var restart = services.BuildServiceProvider().GetRequiredService<IServiceRestart>();

                await restart.ExecuteCommand(IServiceRestart.ActionType.Stop, "ultracontrollermanager", GalleLin.Common.Services.RALNERIXControllerManager);
                await restart.ExecuteCommand(IServiceRestart.ActionType.Start, "ultracontrollermanager", GalleLin.Common.Services.RALNERIXControllerManager);
                await restart.ExecuteCommand(IServiceRestart.ActionType.Restart, "ultraroutingmanager", GalleLin.Common.Services.RALNERIXRoutingManager);

                Assert.Equal(new[] { "stop 1", "start 1", "restart 2" }, recorder.Calls);
            }
            finally
            {
                await server.ShutdownAsync();
            }
        }

        /// <summary>
        /// Saves the task through GalleLin.ServerCommon's SaveSchedule as the scheduler host's services give it, in
        /// company 1's database, and reads it back.
        /// </summary>
        private async Task<ScheduledTask> Save(ScheduledTask task)
        {
            using var scope = fixture.Host.Services.CreateScope();
            var net = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
            net.ChangeDatabase(SchedulerHostFixture.Net);
            await net.OpenAsync();
            var helper = scope.ServiceProvider.GetRequiredService<ISchedulerTaskHelper>();
            return (await helper.ReadSchedules(net, ID: await helper.SaveSchedule(net, task))).Single();
        }

        /// <summary>
        /// An operator's session starts, is listed among the company's logged operators, and once
        /// closed can no longer be read.
        /// </summary>
        [Fact]
        public async Task OperatorSession_StartsIsListedAndEnds()
        {
            var sessions = fixture.Client.GetRequiredService<IUserSession>();
            var id = await sessions.StartSession(new StartSessionInfo
            {
                OperatorID = 5, CompanyID = 1, SessionTimeOut = 30, MaxThreadLevel = ThreatLevel.Normal,
                Tenants = new List<int> { 0 }, IPAddress = "127.0.0.1", TFA_Secret = string.Empty
            });

            var logged = await sessions.GetLoggedOperators(id, true);
            Assert.Contains(logged, x => x.SessionID == id && x.OperatorID == 5);

            await sessions.CloseSession(id);
            await Assert.ThrowsAnyAsync<Exception>(() => sessions.GetSession(id, false));
        }

        private static Task<LongOperationInfo> Status(SchedulerHostFixture fixture, LongOperationInfo.LongOperationType type, int operatorID) =>
            fixture.Client.GetRequiredService<ILongOperation>().GetStatusInfo(type, 1, operatorID);

        private static void AddEvent(DateTime at, string objectName, long card = 0)
        {
            Execute(SchedulerHostFixture.Log,
                "INSERT INTO events(eventcategoryid, eventid, objecttypeid, objectid, objectname, encodedcardnumber, facilitycode, hardwaretypeid, dateadd) "
                + "VALUES (1, 1, @type, 1, @name, @card, 1, 1, @at)",
                ("type", (int)ObjectType.Cardholder), ("name", objectName), ("card", card), ("at", at));
        }

        /// <summary>
        /// The historical-log export writes the period's events into the operator's XML file and
        /// reports the file's name when done; events outside the period stay out.
        /// </summary>
        [Fact]
        public async Task HistoricalLogExport_WritesItsFile()
        {
            AddEvent(DateTime.Now.AddHours(-1), "Export door");
            AddEvent(DateTime.Now.AddDays(-3), "Old door");

            Assert.True(await fixture.Client.GetRequiredService<IHistoricalLog>().GetHistoricalLog(1, 3, DateTime.Now.AddDays(-1), DateTime.Now.AddHours(1),
                ViewHistoricalLogRecordsType.All, string.Empty, new List<FilterCategory> { FilterCategory.NoFilter }, Path.GetTempPath()));

            LongOperationInfo status = null;
            Assert.True(await SchedulerHostFixture.WaitFor(async () => (status = await Status(fixture, LongOperationInfo.LongOperationType.HistoricalLog, 3))?.Completed == true));
            Assert.True(status.Success, status.Error);
            var xml = File.ReadAllText(Path.Combine(Path.GetTempPath(), "MillenniumGalleLin", status.Context));
            Assert.Contains("<ObjectName>Export door</ObjectName>", xml);
            Assert.DoesNotContain("Old door", xml);
        }

        /// <summary>
        /// While a task runs its progress is readable: an export held up at the log database shows
        /// the progress it reached, not completed, and completes once the database answers.
        /// </summary>
        [Fact]
        public async Task LongOperationProgress_ReadableWhileATaskRuns()
        {
            using var conn = new NpgsqlConnection("Host=127.0.0.1;Username=ultra;Password=ultra;Database=" + SchedulerHostFixture.Log);
            conn.Open();
            var hold = conn.BeginTransaction();
            new NpgsqlCommand("LOCK TABLE events IN ACCESS EXCLUSIVE MODE", conn, hold).ExecuteNonQuery();

            Assert.True(await fixture.Client.GetRequiredService<IHistoricalLog>().GetHistoricalLog(1, 4, DateTime.Now.AddDays(-1), DateTime.Now,
                ViewHistoricalLogRecordsType.All, string.Empty, new List<FilterCategory> { FilterCategory.NoFilter }, Path.GetTempPath()));

            LongOperationInfo status = null;
            Assert.True(await SchedulerHostFixture.WaitFor(async () => (status = await Status(fixture, LongOperationInfo.LongOperationType.HistoricalLog, 4))?.Percent == 20));
            await Task.Delay(1000);
            status = await Status(fixture, LongOperationInfo.LongOperationType.HistoricalLog, 4);
            Assert.Equal(20, status.Percent);
            Assert.False(status.Completed);

            hold.Rollback();
            Assert.True(await SchedulerHostFixture.WaitFor(async () => (status = await Status(fixture, LongOperationInfo.LongOperationType.HistoricalLog, 4))?.Completed == true));
            Assert.True(status.Success, status.Error);
        }

        /// <summary>
        /// Deleting inactive cards removes the cards not seen in the log since the date, and the
        /// cardholders none of whose cards was seen; a card seen keeps its cardholder.
        /// </summary>
        [Fact]
        public async Task DeleteInActiveCards_RemovesThem()
        {
            int Cardholder(string name) => Convert.ToInt32(Scalar(SchedulerHostFixture.Net,
                "INSERT INTO cardholders(firstname, lastname, employeeid) VALUES (@name, 'Inactive', '') RETURNING id", ("name", name)));
            int Card(int cardholder, int number, long encoded) => Convert.ToInt32(Scalar(SchedulerHostFixture.Net,
                "INSERT INTO cards(cardholderid, cardnumber, encodedcardnumber, facilitycode) VALUES (@h, @n, @e, 1) RETURNING id",
                ("h", cardholder), ("n", (short)number), ("e", encoded)));
            int kept = Cardholder("Kept"), gone = Cardholder("Gone");
            int seenCard = Card(kept, 1, 910001), unseenCard = Card(kept, 2, 910002);
            Card(gone, 1, 910003);
            AddEvent(DateTime.Now.AddHours(-2), "Door", 910001);

            Assert.True(await fixture.Client.GetRequiredService<GalleLin.ServerCommon.Interfaces.DbTools.IDeleteInActiveCards>().DeleteCards(1, 6, DateTime.Now.AddDays(-1), true));

            LongOperationInfo status = null;
            Assert.True(await SchedulerHostFixture.WaitFor(async () => (status = await Status(fixture, LongOperationInfo.LongOperationType.DeleteInActiveCards, 6))?.Completed == true));
            Assert.True(status.Success, status.Error);
            long Count(string sql, int id) => Convert.ToInt64(Scalar(SchedulerHostFixture.Net, sql, ("id", id)));
            Assert.Equal(1, Count("SELECT count(*) FROM cards WHERE id = @id", seenCard));
            Assert.Equal(0, Count("SELECT count(*) FROM cards WHERE id = @id", unseenCard));
            Assert.Equal(1, Count("SELECT count(*) FROM cardholders WHERE id = @id", kept));
            Assert.Equal(0, Count("SELECT count(*) FROM cardholders WHERE id = @id", gone));
        }

        /// <summary>
        /// The cardholder export writes the cardholders' chosen fields, each card field once per
        /// card number asked, into a semicolon CSV inside the operator's zip.
        /// </summary>
        [Fact]
        public async Task CardholderExport_WritesThemBack()
        {
            var id = Convert.ToInt32(Scalar(SchedulerHostFixture.Net,
                "INSERT INTO cardholders(firstname, lastname, employeeid) VALUES ('Ada', 'Export', 'E-7') RETURNING id"));
            var card = Convert.ToInt32(Scalar(SchedulerHostFixture.Net,
                "INSERT INTO cards(cardholderid, cardnumber, encodedcardnumber, facilitycode) VALUES (@h, 1, 920001, 1) RETURNING id", ("h", id)));
            Execute(SchedulerHostFixture.Net,
                "INSERT INTO cardaccesslevels(cardid, accesslevelid, accesslevelnameid, tenantid) VALUES (@c, 44, @n, 1)", ("c", card), ("n", (int)CardholderField.Card_AccessLevel0));
            Execute(SchedulerHostFixture.Net, "INSERT INTO tenants(id, name) VALUES (1, 'Main') ON CONFLICT DO NOTHING");
            var fields = new List<GalleLin.ServerCommon.Models.CardholderFieldMap>
            {
                new() { SystemColumnID = (int)CardholderField.FirstName, SystemColumnName = "First Name" },
                new() { SystemColumnID = (int)CardholderField.LastName, SystemColumnName = "Last Name" },
                new() { SystemColumnID = (int)CardholderField.EncodedCardNumber, SystemColumnName = "Encoded" },
                new() { SystemColumnID = (int)CardholderField.Card_AccessLevel0, SystemColumnName = "Level", SystemTenantID = 1 },
            };

            Assert.True(await fixture.Client.GetRequiredService<ICardholderImportExport>().CardholdersExport(1, 8, ExportFileFormat.Semicolon,
                fields, new List<int> { 1 }, new List<int> { 1 }, false, new[] { id }));

            LongOperationInfo status = null;
            Assert.True(await SchedulerHostFixture.WaitFor(async () => (status = await Status(fixture, LongOperationInfo.LongOperationType.CardHolderExport, 8))?.Completed == true));
            Assert.True(status.Success, status.Error);
            using var zip = System.IO.Compression.ZipFile.OpenRead(Path.Combine(Path.GetTempPath(), "MillenniumGalleLin", status.Context));
            using var reader = new StreamReader(zip.GetEntry("Cardholders-1-8.csv").Open());
            Assert.Equal("First Name;Last Name;Card 1 Encoded;Card 1 Level [Main]", reader.ReadLine());
            Assert.Equal("Ada;Export;920001;44", reader.ReadLine());
        }

        /// <summary>
        /// A CSV cardholder import over CardholderImportExport adds the file's cardholders.
        /// </summary>
        [Fact]
        public async Task CardholderImport_AddsThem_AndSkipsABadRow()
        {
            var file = Path.Combine(Path.GetTempPath(), "t14_import.csv");
            // The second row has no first name: a new cardholder needs both names, so it is skipped.
            File.WriteAllText(file, "First,Last,Employee\nGrace,Imported,I-100\n,Nameless,I-101\n");
            var fields = new List<GalleLin.ServerCommon.Models.CardholderFieldMap>
            {
                new() { SystemColumnID = (int)CardholderField.FirstName, SystemColumnName = "FirstName", UserColumnID = 0, UserColumnName = "First" },
                new() { SystemColumnID = (int)CardholderField.LastName, SystemColumnName = "LastName", UserColumnID = 1, UserColumnName = "Last" },
                new() { SystemColumnID = (int)CardholderField.EmployeeID, SystemColumnName = "EmployeeID", UserColumnID = 2, UserColumnName = "Employee" },
            };

            Assert.True(await fixture.Client.GetRequiredService<ICardholderImportExport>().CardholderImport(1, 9, ExportFileFormat.Csv,
                ImportRules.UpdateAndInsert, true, file, fields, false, false));

            LongOperationInfo status = null;
            Assert.True(await SchedulerHostFixture.WaitFor(async () => (status = await Status(fixture, LongOperationInfo.LongOperationType.CardHolderImport, 9))?.Completed == true));
            Assert.True(status.Success, status.Error);
            Assert.Equal(1L, Convert.ToInt64(Scalar(SchedulerHostFixture.Net,
                "SELECT count(*) FROM cardholders WHERE firstname = 'Grace' AND lastname = 'Imported' AND employeeid = 'I-100'")));
            Assert.Equal(0L, Convert.ToInt64(Scalar(SchedulerHostFixture.Net, "SELECT count(*) FROM cardholders WHERE employeeid = 'I-101'")));
        }
            /// <summary>
        /// A schedule of the task type stored by the web server to run once, in two seconds, with its
        /// parameters, and announced over gRPC (ScheduleChanged) as the web server does.
        /// </summary>
        private async Task RunOnce(ScheduleTaskType type, params (string Name, string Value)[] parameters)
        {
            var id = Convert.ToInt32(Scalar(SchedulerHostFixture.Net,
                "INSERT INTO schedules(scheduletypeid, runonce, runonceon, deleteonsuccess) VALUES (@type, true, @at, true) RETURNING id",
                ("type", (int)type), ("at", DateTime.Now.AddSeconds(2))));
            foreach (var (name, value) in parameters)
                Execute(SchedulerHostFixture.Net, "INSERT INTO scheduleparameters(scheduleid, paramname, paramvalue) VALUES (@id, @name, @value)",
                    ("id", id), ("name", name), ("value", value));
            await fixture.Client.GetRequiredService<ISchedule>().ScheduleChanged(1, id);
        }

        private static void SetOption(CustomerOption option, string value)
        {
            Execute(SchedulerHostFixture.Net, "DELETE FROM customeroptions WHERE name = @name", ("name", option.ToString()));
            Execute(SchedulerHostFixture.Net, "INSERT INTO customeroptions(name, value) VALUES (@name, @value)", ("name", option.ToString()), ("value", value));
        }

        /// <summary>
        /// The search for changes (schedule -2's job): a cardholder change logged (as the cardholder
        /// import logs it) is announced to the routing manager as a cardholder-changed event, one
        /// cardholder synchronize command follows, and the change leaves the log.
        /// </summary>
        [Fact]
        public async Task SearchChanges_AnnouncesTheChangesAndConsumesThem()
        {
            Execute(SchedulerHostFixture.Net, "SELECT cardsviewlog_add(0, @command, 'Ada', 'Changed', '', '0')", ("command", (int)HardwareCommands.CardholderImport));

            await RunOnce(ScheduleTaskType.SearchChanges);

            Assert.True(await SchedulerHostFixture.WaitFor(() => Task.FromResult(
                Convert.ToInt64(Scalar(SchedulerHostFixture.Net, "SELECT count(*) FROM cardsviewlog")) == 0)));
            Assert.Contains(fixture.Events.Events, x => x.ObjectName == "Changed, Ada");
            Assert.Contains(fixture.RoutingManager.Commands.ToArray(), x => x.CommandID == (int)HardwareCommands.Synchronize && x.HardwareType == (int)HardwareType.Cardholder);
        }

        /// <summary>
        /// The new date (schedule -1's job): an active card past its expiration date is made
        /// inactive and the controllers are told to resolve the cards; an archive file gone from the
        /// historical-log folder is forgotten.
        /// </summary>
        [Fact]
        public async Task NewDateStarted_DoesItsDailyWork()
        {
            var holder = Convert.ToInt32(Scalar(SchedulerHostFixture.Net,
                "INSERT INTO cardholders(firstname, lastname, employeeid) VALUES ('Old', 'Card', '') RETURNING id"));
            var card = Convert.ToInt32(Scalar(SchedulerHostFixture.Net,
                "INSERT INTO cards(cardholderid, cardnumber, encodedcardnumber, facilitycode, active, expirationdate) VALUES (@h, 1, 930001, 1, true, @at) RETURNING id",
                ("h", holder), ("at", DateTime.Now.AddDays(-1))));
            var folder = Directory.CreateTempSubdirectory("t14_log").FullName;
            SetOption(CustomerOption.DeleteHistoricalLogAfterMonths, "1");
            SetOption(CustomerOption.UltraHistoricalLogFolder, folder);
            var logFile = Convert.ToInt32(Scalar(SchedulerHostFixture.Log,
                "INSERT INTO logfiles(filename, datefrom, dateto) VALUES ('gone.zip', @at, @at) RETURNING id", ("at", DateTime.Today.AddDays(-40))));

            await RunOnce(ScheduleTaskType.NewDateStarted);

            Assert.True(await SchedulerHostFixture.WaitFor(() => Task.FromResult(fixture.RoutingManager.Commands.ToArray().Any(x =>
                x.CommandID == (int)HardwareCommands.HardwareResolve && x.ObjectType == (int)ObjectType.Cards))));
            Assert.Equal(false, Scalar(SchedulerHostFixture.Net, "SELECT active FROM cards WHERE id = @id", ("id", card)));
            Assert.True(await SchedulerHostFixture.WaitFor(() => Task.FromResult(
                Convert.ToInt64(Scalar(SchedulerHostFixture.Log, "SELECT count(*) FROM logfiles WHERE id = @id", ("id", logFile))) == 0)));
        }

        /// <summary>
        /// A historical-log archive schedule moves the events older than its period into a dated
        /// zip in the company's folder and out of the log database, and records the zip; newer
        /// events stay.
        /// </summary>
        [Fact]
        public async Task HistoricalLogArchive_MovesOldEventsIntoItsZip()
        {
            AddEvent(DateTime.Now.AddDays(-5), "Archived door");
            AddEvent(DateTime.Now.AddHours(-1), "Recent door");
            var folder = Directory.CreateTempSubdirectory("t14_archive").FullName;
            SetOption(CustomerOption.UltraFoldersPath, folder);

            await RunOnce(ScheduleTaskType.HistoricalLogArchiving, ("Months", "0"), ("Days", "2"));

            long Count(string name) => Convert.ToInt64(Scalar(SchedulerHostFixture.Log, "SELECT count(*) FROM events WHERE objectname = @name", ("name", name)));
            Assert.True(await SchedulerHostFixture.WaitFor(() => Task.FromResult(Count("Archived door") == 0)));
            Assert.Equal(1, Count("Recent door"));
            var zipName = (string)Scalar(SchedulerHostFixture.Log, "SELECT filename FROM logfiles ORDER BY id DESC LIMIT 1");
            using var zip = System.IO.Compression.ZipFile.OpenRead(Path.Combine(folder, zipName));
            using var reader = new StreamReader(zip.GetEntry("HistoricalLog.xml").Open());
            var xml = reader.ReadToEnd();
            Assert.Contains("Archived door", xml);
            Assert.DoesNotContain("Recent door", xml);
        }

        /// <summary>
        /// The operator-history report writes the operators' events of the period into its file and
        /// ends with a completed status, so the operator can ask for the next one.
        /// </summary>
        [Fact]
        public async Task OperatorHistoryReport_WritesItsFileAndCompletes()
        {
            Execute(SchedulerHostFixture.Net, "INSERT INTO operators(id, login) VALUES (41, 'ada')");
            foreach (var (origin, name) in new[] { (41, "Door by ada"), (42, "Door by another") })
                Execute(SchedulerHostFixture.Log,
                    "INSERT INTO events(eventcategoryid, eventid, origintypeid, originid, originname, objecttypeid, objectid, objectname, hardwaretypeid, dateadd) "
                    + "VALUES (1, 1, @op, @origin, 'Operator', @type, 1, @name, 1, @at)",
                    ("op", (short)ObjectType.Operator), ("origin", origin), ("type", (short)ObjectType.Door), ("name", name), ("at", DateTime.Now.AddHours(-1)));
            var history = fixture.Client.GetRequiredService<IHistoricalLog>();

            Assert.True(await history.rpt_OperatorHistoryByDate(1, 11, DateTime.Now.AddDays(-1), DateTime.Now.AddHours(1), new[] { 41 }, Path.GetTempPath()));

            LongOperationInfo status = null;
            Assert.True(await SchedulerHostFixture.WaitFor(async () => (status = await Status(fixture, LongOperationInfo.LongOperationType.HistoricalLogByObject, 11))?.Completed == true));
            Assert.True(status.Success, status.Error);
            var xml = File.ReadAllText(Path.Combine(Path.GetTempPath(), "MillenniumGalleLin", status.Context));
            Assert.Contains("Door by ada", xml);
            Assert.DoesNotContain("Door by another", xml);
            Assert.True(await history.rpt_OperatorHistoryByDate(1, 11, DateTime.Now.AddDays(-1), DateTime.Now.AddHours(1), new[] { 41 }, Path.GetTempPath()));
        }

        /// <summary>
        /// A company whose databases have the default names (with spaces, as
        /// "MillenniumNet - Prototype") is backed up into a zip of both databases and restored from
        /// it: a cardholder added after the backup is gone again. Another job's file in the shared
        /// temp folder outlives both, and with no DatabaseBackupPath the zip stays in that folder.
        /// </summary>
        [Fact]
        public async Task BackupRestore_DefaultDatabaseNames()
        {
            const string net = "t14_MillenniumNet - Prototype", log = "t14_MillenniumLog - Prototype";
            Create(net, "net*.sql");
            Create(log, "log*.sql");
            Execute("t14_MillenniumMaster", "INSERT INTO companies(id, name, databasename, historicallog) VALUES (2, 'Company 2', @net, @log) ON CONFLICT (id) DO NOTHING",
                ("net", net), ("log", log));
            var folder = Directory.CreateTempSubdirectory("t14_backup").FullName;
            string id = Path.GetFileName(folder), shared = Path.Combine(Path.GetTempPath(), "MillenniumGalleLin"), other = Path.Combine(shared, id + ".log");
            Directory.CreateDirectory(shared);
            File.WriteAllText(other, "another job's file");
            Execute(net, "INSERT INTO customeroptions(name, value) VALUES (@name, @value)", ("name", CustomerOption.DatabaseBackupPath.ToString()), ("value", folder));
            Execute(net, "INSERT INTO cardholders(firstname, lastname, employeeid) VALUES ('Before', 'Backup', '')");
            var backup = fixture.Client.GetRequiredService<IBackupRestoreDatabase>();

            Assert.True(await backup.BackupDatabase(2, false, "t14_"));

            // The one zip of the pattern in the folder once it holds both databases, else null.
            string Zip(string dir, string pattern)
            {
                try
                {
                    var name = Directory.GetFiles(dir, pattern).Single();
                    using var zip = System.IO.Compression.ZipFile.OpenRead(name);
                    return zip.Entries.Select(x => x.Name).OrderBy(x => x).SequenceEqual(new[] { log + ".backup", net + ".backup" }) ? name : null;
                }
                catch (Exception e) when (e is IOException || e is InvalidDataException || e is InvalidOperationException)
                {
                    return null;
                }
            }
            string zipName = null;
            Assert.True(await SchedulerHostFixture.WaitFor(() => Task.FromResult((zipName = Zip(folder, "*.zip")) != null)));

            Execute(net, "INSERT INTO cardholders(firstname, lastname, employeeid) VALUES ('After', 'Backup', '')");
            Assert.True(await backup.RestoreDatabase(2, zipName, true));

            // While pg_restore drops, creates and fills the tables, a query can miss them or their rows.
            Assert.True(await SchedulerHostFixture.WaitFor(() =>
            {
                try
                {
                    return Task.FromResult(Convert.ToInt64(Scalar(net, "SELECT count(*) FROM cardholders WHERE firstname = 'After'")) == 0
                        && Convert.ToInt64(Scalar(net, "SELECT count(*) FROM cardholders WHERE firstname = 'Before'")) == 1
                        && Convert.ToInt64(Scalar(net, "SELECT count(*) FROM customeroptions WHERE name = @name", ("name", CustomerOption.DatabaseBackupPath.ToString()))) == 1);
                }
                catch (PostgresException)
                {
                    return Task.FromResult(false);
                }
            }));

            // The option is restored, so its delete holds; jobs run one at a time, so once this zip is whole the backup and restore above are over.
            Execute(net, "DELETE FROM customeroptions WHERE name = @name", ("name", CustomerOption.DatabaseBackupPath.ToString()));
            Assert.True(await backup.BackupDatabase(2, false, id));
            Assert.True(await SchedulerHostFixture.WaitFor(() => Task.FromResult((zipName = Zip(shared, id + "*.zip")) != null)));
            Assert.True(File.Exists(other));
            Assert.True(File.Exists(zipName));
            File.Delete(zipName);
            File.Delete(other);
        }
    }
}
