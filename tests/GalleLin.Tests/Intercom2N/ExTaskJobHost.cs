using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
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

namespace GalleLin.Tests.Intercom2N
{
    /// <summary>
    /// For the ExTask jobs (Intercom2N, Tableau): the external-task manager host (030/host BuildHost) on
    /// loopback against PostgreSQL with databases of its own (prefix; company 1 without a licence, schema
    /// files of 015/Database/postgres), the routing manager's end held here (RecordingRoutingManager), an
    /// ExTask module loaded behind the licence gate as ExTasksHolder loads and starts one, and the root of
    /// the job's stand-in trusted for the test's user (CurrentUser\Root) while it runs.
    /// </summary>
    public sealed class ExTaskJobHost : IAsyncDisposable
    {
        public const int CompanyID = 1;
        private readonly string prefix;
        private readonly X509Certificate2 root;
        private IHost host;
        private Server routingManager;
        private ServiceProvider clientProvider;

        public string Master => prefix + "MillenniumMaster";
        public string Net => prefix + "net";
        public string Log => prefix + "log";
        public IExTaskManagerServer Client { get; private set; }
        public RecordingRoutingManager RoutingManager { get; } = new RecordingRoutingManager();
        public IExTask ExTask { get; private set; }

        public ExTaskJobHost(string prefix, X509Certificate2 root)
        {
            this.prefix = prefix;
            this.root = root;
            using var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            store.Add(root);
        }

        /// <summary>The master (with company 1), company and log databases, each with the given schema files.</summary>
        public async Task CreateDatabasesAsync(string[] netFiles, string[] logFiles)
        {
            await CreateDatabase(Master, "master.extaskmanager.sql");
            await CreateDatabase(Net, netFiles);
            await CreateDatabase(Log, logFiles);
            await Execute(Master, "INSERT INTO companies (id, name, databasename, historicallog) VALUES (1, 'Company 1', @p0, @p1)", Net, Log);
        }

        /// <summary>Runs SQL with the values as parameters @p0, @p1, ...</summary>
        public static async Task Execute(string database, string sql, params object[] values)
        {
            using var db = new NpgsqlConnection(Connection(database));
            await db.OpenAsync();
            using var cmd = new NpgsqlCommand(sql, db);
            for (int i = 0; i < values.Length; i++)
                cmd.Parameters.AddWithValue("p" + i, values[i]);
            await cmd.ExecuteNonQueryAsync();
        }

        public async Task StartHostAsync()
        {
            string Resource(string name)
            {
                using var reader = new StreamReader(typeof(UltraRoutingManager.GrpcServer).Assembly.GetManifestResourceStream("GalleLin.UltraRoutingManager." + name));
                return reader.ReadToEnd();
            }
            int routingManagerPort = FreePort();
            routingManager = new Server
            {
                Ports = { new ServerPort("localhost", routingManagerPort, new SslServerCredentials(new[] { new KeyCertificatePair(Resource("cert.server.crt"), Resource("cert.server.key")) })) },
                Services = { GalleLin.Grpc.HardwareEventMessageService.HardwareEventMessageService.BindService(RoutingManager) },
            };
            routingManager.Start();

            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, GalleLin.Common.PublicConst.Services[GalleLin.Common.Services.RALNERIXExTaskManager].Name + ".*Queue.bin"))
                File.Delete(file);
            int port = FreePort();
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

            // The holder loads company 1 in the background (unlicensed: no module); wait for its start to finish.
            for (int i = 0; i < 300 && ExTasksHolder.Instance?.Initialized != true; i++)
                await Task.Delay(100);
        }

        /// <summary>
        /// As ExTasksHolder.LoadExTasksByCompany loads a licensed module (extaskmodules/&lt;Name&gt;.dll through
        /// AssemblyLoader, listed for the company) and InitInternal starts it (its own copy of the holder's
        /// service collection, the holder as IModulesHolder).
        /// </summary>
        public async Task StartBehindTheGateAsync(string moduleName, string className, ExTaskType taskType)
        {
            string modules = Path.Combine(AppContext.BaseDirectory, "extaskmodules");
            Directory.CreateDirectory(modules);
            string dll = Path.Combine(modules, moduleName + ".dll");
            File.Copy(Path.Combine(AppContext.BaseDirectory, moduleName + ".dll"), dll, true);
            var context = AssemblyLoader.GetWeakContext(dll);
            ExTask = (IExTask)((AssemblyLoader)context.Target).Load(className);
            ExTasksHolder.Instance.ExTasks.Add(new CompanyExTaskInfo(CompanyID, taskType, context, ExTask, Net));

            var holderServices = (IServiceCollection)typeof(ExTasksHolder).GetField("serviceCollection", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            IServiceCollection services = new ServiceCollection();
            foreach (ServiceDescriptor service in holderServices)
                services.Add(service);
            await ExTask.StartAsync(CompanyID, Net, services, ExTasksHolder.Instance);
        }

        /// <summary>The first event the routing manager got that matches, waiting up to the timeout; null if none came.</summary>
        public async Task<GalleLin.Grpc.HardwareEventMessageService.HardwareEventMessage> WaitEvent(Func<GalleLin.Grpc.HardwareEventMessageService.HardwareEventMessage, bool> match, TimeSpan timeout)
        {
            for (var until = DateTime.Now + timeout; ; await Task.Delay(100))
            {
                var found = RoutingManager.Events.FirstOrDefault(match);
                if (found != null || DateTime.Now > until)
                    return found;
            }
        }

        public async ValueTask DisposeAsync()
        {
            if (ExTask != null)
            {
                ExTasksHolder.Instance.ExTasks.RemoveAll(x => x.Interface == ExTask);
                await ExTask.StopAsync();
            }
            if (clientProvider != null)
                await clientProvider.DisposeAsync();
            if (host != null)
            {
                await host.StopAsync(TimeSpan.FromSeconds(10));
                host.Dispose();
            }
            if (routingManager != null)
                await routingManager.ShutdownAsync();
            using var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            store.Remove(root);
        }

        private static string Connection(string database) => $"Host=127.0.0.1;Database={database};Username=ultra;Password=ultra";

        private static async Task CreateDatabase(string name, params string[] files)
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
            foreach (var file in files)
            {
                using var cmd = new NpgsqlCommand(File.ReadAllText(Path.Combine(dir.FullName, "015_GalleLinDataProvider", "Database", "postgres", file)), conn);
                await cmd.ExecuteNonQueryAsync();
            }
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
