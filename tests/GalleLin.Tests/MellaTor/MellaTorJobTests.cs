using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.Services.ExTaskManager;
using GalleLin.Tests.Lanlato;
using Grpc.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Npgsql;
using RecognitionServer;
using Xunit;

namespace GalleLin.Tests.MellaTor
{
    /// <summary>
    /// The external-task manager host (030/host BuildHost) on loopback against PostgreSQL (own
    /// databases, schema files of 015/Database/postgres, company 1 without a licence), the routing
    /// manager's end held here (RecordingRoutingManager), the recognition servers' stand-in
    /// (stubs/RecognitionServer) named by the host's settings, and the MellaTor ExTask (038) loaded
    /// behind the licence gate as ExTasksHolder loads one (extaskmodules/&lt;Name&gt;.dll through
    /// AssemblyLoader) and started as the holder starts one (its own copy of the holder's service
    /// collection, the holder as IModulesHolder).
    /// </summary>
    public sealed class MellaTorJobFixture : IAsyncLifetime
    {
        private const string Prefix = "mellatortest_";
        public const int CompanyID = 1, CameraID = 5, TenantID = 3;
        public const string CompanyNameUnique = "company-one";
        public RecordingRoutingManager RoutingManager { get; } = new RecordingRoutingManager();
        public RecognitionServerStub Recognition { get; } = new RecognitionServerStub();
        private Server routingManager;
        private IHost host;
        private IExTask exTask;

        public async Task InitializeAsync()
        {
            var net = Prefix + "net";
            await CreateDatabase(Prefix + "MillenniumMaster", "master");
            await CreateDatabase(net, "net");
            await Execute(Prefix + "MillenniumMaster", "INSERT INTO companies (id, name, databasename, historicallog) VALUES (1, 'One', @p0, 'log')", net);
            // Licence-plate notifications on (MGI_CCTVOnline, MGI_LPRCompanyNameUnique); face
            // notifications asked for too (UseFaceRecognition, the notification collection).
            await Execute(net, "INSERT INTO cctvsettings (name, value) VALUES ('OnLine', 'true'), ('MGI_CCTVOnline', 'true'), ('MGI_LPRCompanyNameUnique', @p0), ('UseFaceRecognition', 'true'), ('RALNERIXNotificationServerCollection', 'collection-one')", CompanyNameUnique);
            await Execute(net, $"INSERT INTO cctvcameras (id, name, cctvtype, tenantid) VALUES ({CameraID}, @p0, 0, {TenantID})", "Gate camera");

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

            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, GalleLin.Common.PublicConst.Services[GalleLin.Common.Services.RALNERIXExTaskManager].Name + ".*Queue.bin"))
                File.Delete(file);
            host = UltraExTaskManager.Program.BuildHost(new[]
            {
                "--ConnectionStrings:PostgreConnection=Host=127.0.0.1;Database=" + Prefix + "{0};Username=ultra;Password=ultra;Application Name={1}",
                "--Ultra:ServerType=PostgreSql",
                "--Ultra:ServicesConfiguration:MultiCustomerMode=false",
                "--Ultra:ServicesConfiguration:ServerPort=" + FreePort(),
                "--Ultra:ServicesConfiguration:RoutingManager=https://localhost:" + routingManagerPort,
                "--Ultra:ServicesConfiguration:FaceRecognitionServer=" + Recognition.Address,
                "--Ultra:ServicesConfiguration:LPRServer=" + Recognition.Address,
            });
            await host.StartAsync();
            var holder = (ExTasksHolder)host.Services.GetRequiredService<IExTasksHolderImpl>();
            for (var i = 0; i < 300 && !holder.Initialized; i++)
                await Task.Delay(100);
            Assert.True(holder.Initialized, "the holder did not start");

            exTask = await LoadMellaTorBehindTheGate(holder, net);
        }

        /// <summary>
        /// As ExTasksHolder.LoadExTasksByCompany loads a licensed ExTask and InitInternal starts it.
        /// </summary>
        private static async Task<IExTask> LoadMellaTorBehindTheGate(ExTasksHolder holder, string databaseName)
        {
            string modules = Path.Combine(AppContext.BaseDirectory, "extaskmodules");
            Directory.CreateDirectory(modules);
            string dll = Path.Combine(modules, "GalleLin.ExTasks.MellaTor.dll");
            File.Copy(Path.Combine(AppContext.BaseDirectory, "GalleLin.ExTasks.MellaTor.dll"), dll, true);
            var context = AssemblyLoader.GetWeakContext(dll);
            var task = (context.Target as AssemblyLoader)?.Load("RALNERIX.MellaTor.ExTask".Replace("RALNERIX.", "GalleLin.ExTasks.")) as IExTask;
            Assert.NotNull(task);
            holder.ExTasks.Add(new CompanyExTaskInfo(CompanyID, ExTaskType.MellaTor, context, task, databaseName));

            var serviceCollection = (IServiceCollection)typeof(ExTasksHolder).GetField("serviceCollection", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            IServiceCollection services = new ServiceCollection();
            foreach (var desc in serviceCollection)
                services.Add(desc);
            await task.StartAsync(CompanyID, databaseName, services, holder);
            return task;
        }

        public async Task DisposeAsync()
        {
            if (exTask != null)
                await exTask.StopAsync();
            await host.StopAsync();
            host.Dispose();
            await routingManager.KillAsync();
            await Recognition.DisposeAsync();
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

    public class MellaTorJobTests : IClassFixture<MellaTorJobFixture>
    {
        private readonly MellaTorJobFixture fixture;

        public MellaTorJobTests(MellaTorJobFixture fixture)
        {
            this.fixture = fixture;
        }

        private bool LprStreamOpen() => SpinWait.SpinUntil(() => fixture.Recognition.LprConnected.Count > 0, TimeSpan.FromSeconds(30));

        private async Task<GalleLin.Grpc.HardwareEventMessageService.HardwareEventMessage> WaitForPlate(string plate)
        {
            for (var i = 0; i < 150; i++)
            {
                var found = fixture.RoutingManager.Events.FirstOrDefault(e => e.AdditionalInfo == plate);
                if (found != null)
                    return found;
                await Task.Delay(100);
            }
            return null;
        }

        [Fact]
        public async Task Plate_notification_from_the_recognition_server_reaches_the_routing_manager_as_a_camera_event()
        {
            // The module connects with the company's unique name from its CCTV settings.
            Assert.True(LprStreamOpen(), "no licence-plate stream connected");
            Assert.Equal(MellaTorJobFixture.CompanyNameUnique, fixture.Recognition.LprConnected.ToArray().First());

            await fixture.Recognition.SendPlateAsync(MellaTorJobFixture.CameraID, "AB123C");

            var plate = await WaitForPlate("AB123C");
            Assert.NotNull(plate);
            Assert.Equal(MellaTorJobFixture.CompanyID, plate.CompanyID);
            Assert.Equal((int)ObjectType.Camera, plate.ObjectTypeID);
            Assert.Equal(MellaTorJobFixture.CameraID, plate.ObjectID);
            Assert.Equal("Gate camera", plate.ObjectName);
            Assert.Equal((int)EventStateIDs.MellaTorEvent, plate.StateValueID.StateID);
            Assert.EndsWith(".LPRevent", plate.StateValueID.Value);
            Assert.Equal(new[] { MellaTorJobFixture.TenantID }, plate.Tenants);
            // Face notifications need the licence's CCTV_FaceId feature: the unlicensed company's
            // module never opened the face stream although its settings ask for it.
            Assert.Empty(fixture.Recognition.FaceConnected);
        }

        [Fact]
        public async Task Plate_from_a_camera_the_company_does_not_have_is_dropped()
        {
            Assert.True(LprStreamOpen(), "no licence-plate stream connected");

            await fixture.Recognition.SendPlateAsync(99, "ZZ999Z");
            await fixture.Recognition.SendPlateAsync(MellaTorJobFixture.CameraID, "CD456E");

            Assert.NotNull(await WaitForPlate("CD456E"));
            await Task.Delay(1000);
            Assert.DoesNotContain(fixture.RoutingManager.Events, e => e.AdditionalInfo == "ZZ999Z");
        }
    }
}
