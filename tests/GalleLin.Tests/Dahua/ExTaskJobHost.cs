using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.GrpcExTaskManagerClient.Infrastructure;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.Services.ExTaskManager;
using GalleLin.Tests.Lanlato;
using Grpc.Core;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Npgsql;
using Xunit;

namespace GalleLin.Tests.Dahua
{
    /// <summary>
    /// For the ExTask modules' job tests (Dahua, DigitalWatchDog): the external-task manager host (030
    /// BuildHost) on loopback against PostgreSQL (own databases, the schema files of
    /// 015/Database/postgres, company 1 without a licence), the routing manager's end held here
    /// (RecordingRoutingManager), and one module begun behind the licence gate: loaded from
    /// extaskmodules/&lt;Name&gt;.dll through AssemblyLoader and listed for the company, as
    /// ExTasksHolder.LoadExTasksByCompany does, and started as the holder starts one (its own copy of
    /// the holder's service collection, the holder as IModulesHolder).
    /// </summary>
    public sealed class ExTaskJobHost
    {
        private readonly string prefix;
        private IHost host;
        private Server routingManagerServer;
        private ServiceProvider clientProvider;
        private IExTask exTask;

        public ExTaskJobHost(string prefix)
        {
            this.prefix = prefix;
        }

        public string NetDatabase => prefix + "MillenniumNet";
        public RecordingRoutingManager RoutingManager { get; } = new RecordingRoutingManager();
        public IExTaskManagerServer Client { get; private set; }

        /// <summary>Databases with the schema, then fill (the company database) before the host starts.</summary>
        public async Task StartAsync(Func<Task> fill)
        {
            await CreateDatabase(prefix + "MillenniumMaster", "master");
            await CreateDatabase(NetDatabase, "net");
            await Execute(prefix + "MillenniumMaster", "INSERT INTO companies (id, name, databasename, historicallog) VALUES (1, 'One', @p0, 'log')", NetDatabase);
            await fill();

            string Resource(string name)
            {
                using var reader = new StreamReader(typeof(UltraRoutingManager.GrpcServer).Assembly.GetManifestResourceStream("GalleLin.UltraRoutingManager." + name));
                return reader.ReadToEnd();
            }
            int routingManagerPort = FreePort(), port = FreePort();
            routingManagerServer = new Server
            {
                Ports = { new ServerPort("localhost", routingManagerPort, new SslServerCredentials(new[] { new KeyCertificatePair(Resource("cert.server.crt"), Resource("cert.server.key")) })) },
                Services = { GalleLin.Grpc.HardwareEventMessageService.HardwareEventMessageService.BindService(RoutingManager) },
            };
            routingManagerServer.Start();

            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, GalleLin.Common.PublicConst.Services[GalleLin.Common.Services.RALNERIXExTaskManager].Name + ".*Queue.bin"))
                File.Delete(file);
            host = UltraExTaskManager.Program.BuildHost(new[]
            {
                "--ConnectionStrings:PostgreConnection=Host=127.0.0.1;Database=" + prefix + "{0};Username=ultra;Password=ultra;Application Name={1}",
                "--Ultra:ServerType=PostgreSql",
                "--Ultra:ServicesConfiguration:MultiCustomerMode=false",
                "--Ultra:ServicesConfiguration:ServerPort=" + port,
                "--Ultra:ServicesConfiguration:RoutingManager=https://localhost:" + routingManagerPort,
            });
            await host.StartAsync();

            var config = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
            {
                ["Ultra:ServicesConfiguration:ExTaskManager"] = $"https://localhost:{port}",
            }).Build();
            var services = new ServiceCollection().AddLogging();
            services.AddSingleton(typeof(ILoggerAdapter<>), typeof(LoggerAdapter<>));
            services.AddUltraExTaskManagerClient(config);
            clientProvider = services.BuildServiceProvider();
            Client = clientProvider.GetRequiredService<IExTaskManagerServer>();
            await WaitUntil(() => ExTasksHolder.Instance?.Initialized == true);
        }

        /// <summary>The module behind the gate; submodules are copied beside it as the module expects them.</summary>
        public async Task LoadBehindTheGate(string module, string className, ExTaskType type, params (string From, string To)[] submodules)
        {
            string modules = Path.Combine(AppContext.BaseDirectory, "extaskmodules");
            string dll = Path.Combine(modules, module + ".dll");
            Directory.CreateDirectory(modules);
            File.Copy(Path.Combine(AppContext.BaseDirectory, module + ".dll"), dll, true);
            foreach (var (from, to) in submodules)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(modules, to)));
                File.Copy(Path.Combine(AppContext.BaseDirectory, from), Path.Combine(modules, to), true);
            }
            var context = AssemblyLoader.GetWeakContext(dll);
            exTask = (context.Target as AssemblyLoader)?.Load(className) as IExTask;
            Assert.NotNull(exTask);
            ExTasksHolder.Instance.ExTasks.Add(new CompanyExTaskInfo(1, type, context, exTask, NetDatabase));

            var holderServices = (IServiceCollection)typeof(ExTasksHolder).GetField("serviceCollection", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var services = new ServiceCollection();
            foreach (var service in holderServices)
                ((ICollection<ServiceDescriptor>)services).Add(service);
            await exTask.StartAsync(1, NetDatabase, services, ExTasksHolder.Instance);
        }

        public async Task StopAsync()
        {
            if (exTask != null)
                await exTask.StopAsync();
            ExTasksHolder.Instance?.ExTasks.RemoveAll(x => x.Interface == exTask);
            if (clientProvider != null)
                await clientProvider.DisposeAsync();
            if (host != null)
            {
                await host.StopAsync(TimeSpan.FromSeconds(10));
                host.Dispose();
            }
            if (routingManagerServer != null)
                await routingManagerServer.ShutdownAsync();
        }

        public static async Task WaitUntil(Func<bool> done)
        {
            for (var i = 0; i < 300 && !done(); i++)
                await Task.Delay(100);
            Assert.True(done());
        }

        /// <summary>The rows of a query on the company database.</summary>
        public async Task<List<object[]>> Query(string sql)
        {
            using var db = new NpgsqlConnection(Connection(NetDatabase));
            await db.OpenAsync();
            using var reader = await new NpgsqlCommand(sql, db).ExecuteReaderAsync();
            var rows = new List<object[]>();
            while (await reader.ReadAsync())
            {
                var row = new object[reader.FieldCount];
                reader.GetValues(row);
                rows.Add(row);
            }
            return rows;
        }

        public static async Task Execute(string database, string sql, params object[] values)
        {
            using var db = new NpgsqlConnection(Connection(database));
            await db.OpenAsync();
            using var cmd = new NpgsqlCommand(sql, db);
            for (int i = 0; i < values.Length; i++)
                cmd.Parameters.AddWithValue("p" + i, values[i]);
            await cmd.ExecuteNonQueryAsync();
        }

        private static string Connection(string database) => $"Host=127.0.0.1;Database={database};Username=ultra;Password=ultra";

        private static async Task CreateDatabase(string name, string filePrefix)
        {
            using (var db = new NpgsqlConnection(Connection("postgres")))
            {
                await db.OpenAsync();
                await new NpgsqlCommand($"DROP DATABASE IF EXISTS \"{name}\" WITH (FORCE)", db).ExecuteNonQueryAsync();
                await new NpgsqlCommand($"CREATE DATABASE \"{name}\"", db).ExecuteNonQueryAsync();
            }
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "015_GalleLinDataProvider")))
                dir = dir.Parent;
            using var conn = new NpgsqlConnection(Connection(name));
            await conn.OpenAsync();
            foreach (var file in Directory.GetFiles(Path.Combine(dir.FullName, "015_GalleLinDataProvider", "Database", "postgres"), filePrefix + "*.sql").OrderBy(x => x, StringComparer.Ordinal))
                await new NpgsqlCommand(File.ReadAllText(file), conn).ExecuteNonQueryAsync();
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
