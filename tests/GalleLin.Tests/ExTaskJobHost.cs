using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
using Xunit;

namespace GalleLin.Tests
{
    /// <summary>
    /// For the ExTask modules' job tests (Dahua, DigitalWatchDog, Intercom2N, Tableau): the external-task
    /// manager host (GalleLin.GrpcExTaskManager/host BuildHost) on loopback against PostgreSQL with databases of its own (prefix;
    /// company 1 without a licence, schema files of GalleLin.DataProvider/Database/postgres), the routing manager's end held
    /// here (RecordingRoutingManager), an ExTask module begun behind the licence gate as ExTasksHolder loads
    /// and starts one (the module and class the company's extasks row names, from extaskmodules/ of the
    /// host's output, GalleLin.GrpcExTaskManager/host), and, if given, the root of the job's stand-in trusted for the test's user
    /// (CurrentUser\Root) while it runs.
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

        public ExTaskJobHost(string prefix, X509Certificate2 root = null)
        {
            this.prefix = prefix;
            this.root = root;
            if (root == null)
                return;
            using var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            store.Add(root);
        }

        /// <summary>The master (with company 1), company and log databases, each with the schema files the patterns name.</summary>
        public Task CreateDatabasesAsync(string[] netFiles, string[] logFiles)
        {
            TestDatabase.Create(Master, "master.extaskmanager.sql");
            TestDatabase.Create(Net, netFiles);
            TestDatabase.Create(Log, logFiles);
            return TestDatabase.ExecuteAsync(Master, "INSERT INTO companies (id, name, databasename, historicallog) VALUES (1, 'Company 1', @p0, @p1)", Net, Log);
        }

        /// <summary>Starts the host; settings are added to its command line.</summary>
        public async Task StartHostAsync(params string[] settings)
        {
            int routingManagerPort = TestDatabase.FreePort(), port = TestDatabase.FreePort();
            routingManager = RoutingManager.Serve(routingManagerPort);

            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, GalleLin.Common.PublicConst.Services[GalleLin.Common.Services.RALNERIXExTaskManager].Name + ".*Queue.bin"))
                File.Delete(file);
            host = UltraExTaskManager.Program.BuildHost(new[]
            {
                "--ConnectionStrings:PostgreConnection=Host=127.0.0.1;Database=" + prefix + "{0};Username=ultra;Password=ultra;Application Name={1}",
                "--Ultra:ServerType=PostgreSql",
                "--Ultra:ServicesConfiguration:MultiCustomerMode=false",
                "--Ultra:ServicesConfiguration:ServerPort=" + port,
                "--Ultra:ServicesConfiguration:RoutingManager=https://localhost:" + routingManagerPort,
            }.Concat(settings).ToArray());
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
            await WaitUntil(() => ExTasksHolder.Instance?.Initialized == true);
        }

        /// <summary>
        /// As ExTasksHolder.LoadExTasksByCompany loads a licensed module (ModuleOf, through AssemblyLoader,
        /// listed for the company) and starts it (its own copy of the holder's service collection, the
        /// holder as IModulesHolder).
        /// </summary>
        public async Task StartBehindTheGateAsync(ExTaskType taskType)
        {
            var (dll, className) = ModuleOf(Net, taskType);
            var context = AssemblyLoader.GetWeakContext(dll);
            ExTask = (context.Target as AssemblyLoader)?.Load(className) as IExTask;
            Assert.NotNull(ExTask);
            ExTasksHolder.Instance.ExTasks.Add(new CompanyExTaskInfo(CompanyID, taskType, context, ExTask, Net));

            var holderServices = (IServiceCollection)typeof(ExTasksHolder).GetField("serviceCollection", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            IServiceCollection services = new ServiceCollection();
            foreach (ServiceDescriptor service in holderServices)
                services.Add(service);
            await ExTask.StartAsync(CompanyID, Net, services, ExTasksHolder.Instance);
        }

        /// <summary>
        /// The module file and class of the ExTask type as ExTasksHolder.LoadExTasksByCompany takes them from
        /// the company's extasks rows: extaskmodules/&lt;Name&gt; of the host's output (GalleLin.GrpcExTaskManager/host) with the
        /// extension changed to .dll, and the class with its RALNERIX. prefix rewritten.
        /// </summary>
        public static (string Dll, string Class) ModuleOf(string database, ExTaskType taskType)
        {
            var name = (string)TestDatabase.Scalar(database, "SELECT name FROM extasks_getlist() WHERE id = @id", ("id", (int)taskType));
            var className = (string)TestDatabase.Scalar(database, "SELECT class FROM extasks_getlist() WHERE id = @id", ("id", (int)taskType));
            Assert.NotNull(name);
            var host = GalleLin.Tests.ControllerManager.CommunicatorJobFixture.OutputOf(Path.Combine("GalleLin.GrpcExTaskManager", "host"));
            return (Path.ChangeExtension(Path.Combine(host, "extaskmodules", name), ".dll"), className.Replace("RALNERIX.", "GalleLin.ExTasks."));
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

        public static async Task WaitUntil(Func<bool> done)
        {
            for (var i = 0; i < 300 && !done(); i++)
                await Task.Delay(100);
            Assert.True(done());
        }

        /// <summary>The rows of a query on the company database.</summary>
        public async Task<List<object[]>> Query(string sql)
        {
            using var db = new NpgsqlConnection(TestDatabase.Connection(Net));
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
            if (root == null)
                return;
            using var store = new X509Store(StoreName.Root, StoreLocation.CurrentUser);
            store.Open(OpenFlags.ReadWrite);
            store.Remove(root);
        }
    }
}
