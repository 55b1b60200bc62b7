using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.GrpcExTaskManagerClient.Infrastructure;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.Services.ExTaskManager;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Npgsql;
using Xunit;

namespace GalleLin.Tests.ExTaskManager
{
    /// <summary>
    /// The external-task manager host (030/host BuildHost) on loopback against PostgreSQL: a master
    /// database of its own (t16_MillenniumMaster) with the host's schema file and company 1, which has
    /// no licence. Called through the routing manager's client (031).
    /// </summary>
    public sealed class ExTaskManagerHostFixture : IDisposable
    {
        private const string Prefix = "t16_";
        public IHost Host { get; }
        public IExTaskManagerServer Client { get; }

        public ExTaskManagerHostFixture()
        {
            string master = Prefix + "MillenniumMaster";
            var admin = "Host=127.0.0.1;Username=ultra;Password=ultra;Database=";
            using (var conn = new NpgsqlConnection(admin + "postgres"))
            {
                conn.Open();
                new NpgsqlCommand($"DROP DATABASE IF EXISTS \"{master}\" WITH (FORCE)", conn).ExecuteNonQuery();
                new NpgsqlCommand($"CREATE DATABASE \"{master}\"", conn).ExecuteNonQuery();
            }
            using (var conn = new NpgsqlConnection(admin + master))
            {
                conn.Open();
                new NpgsqlCommand(File.ReadAllText(Path.Combine(SchemaDir(), "master.extaskmanager.sql")), conn).ExecuteNonQuery();
                var insert = new NpgsqlCommand("INSERT INTO companies(id, name, databasename, historicallog) VALUES (1, @name, @db, @log)", conn);
                insert.Parameters.AddWithValue("name", "Company 1");
                insert.Parameters.AddWithValue("db", Prefix + "net");
                insert.Parameters.AddWithValue("log", Prefix + "log");
                insert.ExecuteNonQuery();
            }

            int port = FreePort();
            Host = UltraExTaskManager.Program.BuildHost(new[]
            {
                "--ConnectionStrings:PostgreConnection=Host=127.0.0.1;Database=" + Prefix + "{0};Username=ultra;Password=ultra;Application Name={1}",
                "--Ultra:ServerType=PostgreSql",
                "--Ultra:ServicesConfiguration:MultiCustomerMode=false",
                "--Ultra:ServicesConfiguration:ServerPort=" + port,
                "--Ultra:ServicesConfiguration:RoutingManager=https://localhost:1",
            });
            Host.Start();

            var config = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
            {
                ["Ultra:ServicesConfiguration:ExTaskManager"] = $"https://localhost:{port}",
            }).Build();
            var services = new ServiceCollection().AddLogging();
            services.AddSingleton(typeof(ILoggerAdapter<>), typeof(LoggerAdapter<>));
            services.AddUltraExTaskManagerClient(config);
            Client = services.BuildServiceProvider().GetRequiredService<IExTaskManagerServer>();

            // The holder loads the companies in the background; wait for its start to finish.
            var until = DateTime.Now.AddSeconds(30);
            while (ExTasksHolder.Instance?.Initialized != true && DateTime.Now < until)
                Thread.Sleep(100);
            Assert.True(ExTasksHolder.Instance?.Initialized, "the holder did not start");
        }

        private static string SchemaDir()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                var path = Path.Combine(dir.FullName, "015_GalleLinDataProvider", "Database", "postgres");
                if (Directory.Exists(path))
                    return path;
            }
            throw new DirectoryNotFoundException("015_GalleLinDataProvider/Database/postgres");
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            Host.StopAsync().Wait(TimeSpan.FromSeconds(10));
            Host.Dispose();
        }
    }

    internal static class NpgsqlSwitches
    {
        /// <summary>
        /// The services' Npgsql switches (stored-procedure compat mode) hold only if set before Npgsql's
        /// first use in the process, so the test assembly sets them as it loads, as the services' contexts do.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Configure() => GalleLin.DataProvider.ConfigureNpgsql.Configure();
    }

    public class ExTaskManagerHostTests : IClassFixture<ExTaskManagerHostFixture>
    {
        private readonly ExTaskManagerHostFixture fixture;

        public ExTaskManagerHostTests(ExTaskManagerHostFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public async Task GetVersions_AnswersWithTheService()
        {
            var versions = await fixture.Client.GetVersions(1);

            var service = Assert.Single(versions, v => v.Category == ComponentCategories.SERVICE);
            Assert.Equal(GalleLin.Common.PublicConst.Services[GalleLin.Common.Services.RALNERIXExTaskManager].DisplayName, service.ProductName);
        }

        [Fact]
        public async Task SendExTaskCommand_UnlicensedCompany_EndsAtTheLicenceGate()
        {
            // Company 1 was started by the host; with no licence no ExTask was loaded for it.
            var ex = await Assert.ThrowsAsync<ExecutionException>(() => fixture.Client.ExecuteExTaskCommandAsync(
                new ExTaskCommand { CompanyID = 1, ExTaskType = ExTaskType.RaveNotification, CommandID = ExTaskCommandType.CreateClip }));

            Assert.Equal("ExTask not found", ex.Message);
            Assert.DoesNotContain(ExTasksHolder.Instance.ExTasks, x => x.CompanyID == 1);
        }

        [Fact]
        public async Task SendExTaskCommand_BehindTheGate_ReachesTheExTask()
        {
            // Begun behind the gate: the module loaded from extaskmodules/<Name>.dll through
            // AssemblyLoader, as ExTasksHolder.LoadExTasksByCompany loads it, and listed for company 2.
            string modules = Path.Combine(AppContext.BaseDirectory, "extaskmodules");
            Directory.CreateDirectory(modules);
            string dll = Path.Combine(modules, "GalleLin.ExTasks.RaveNotification.dll");
            File.Copy(Path.Combine(AppContext.BaseDirectory, "GalleLin.ExTasks.RaveNotification.dll"), dll, true);
            var context = AssemblyLoader.GetWeakContext(dll);
            var exTask = (context.Target as AssemblyLoader)?.Load("RALNERIX.RaveNotification.ExTask".Replace("RALNERIX.", "GalleLin.ExTasks.")) as IExTask;
            Assert.NotNull(exTask);
            ExTasksHolder.Instance.ExTasks.Add(new CompanyExTaskInfo(2, ExTaskType.RaveNotification, context, exTask, "t16_net"));

            string answer = await fixture.Client.ExecuteExTaskCommandAsync(
                new ExTaskCommand { CompanyID = 2, ExTaskType = ExTaskType.RaveNotification, CommandID = ExTaskCommandType.CreateClip });

            Assert.Equal(string.Empty, answer);
        }

        [Fact]
        public async Task HardwareEvent_FromRoutingManager_ReachesTheCompanysExTasks()
        {
            var probe = new RecordingExTask();
            ExTasksHolder.Instance.ExTasks.Add(new CompanyExTaskInfo(3, ExTaskType.Tableau, new WeakReference(null), probe, "t16_net"));

            await fixture.Client.Send(new HardwareEventMessage { CompanyID = 3, ObjectTypeID = ObjectType.Door, ObjectID = 7, Time = DateTime.Now });
            await fixture.Client.Send(new HardwareEventMessage { CompanyID = 4, ObjectTypeID = ObjectType.Door, ObjectID = 8, Time = DateTime.Now });

            // One batch per forwarded event; each ExTask is handed only its own company's events.
            var until = DateTime.Now.AddSeconds(10);
            while (!(probe.Events.Count >= 2 && probe.Events.SelectMany(x => x).Any(e => e.ObjectID == 7)) && DateTime.Now < until)
                await Task.Delay(50);
            var events = probe.Events.SelectMany(x => x).ToArray();
            Assert.Contains(events, e => e.ObjectID == 7);
            Assert.All(events, e => Assert.Equal(3, e.CompanyID));
        }

        /// <summary>
        /// Records the event batches the holder hands an ExTask.
        /// </summary>
        private sealed class RecordingExTask : IExTask
        {
            public readonly List<HardwareEventMessage[]> Events = new List<HardwareEventMessage[]>();

            public Task SendEventMessageAsync(HardwareEventMessage[] events, CancellationToken cancellation = default)
            {
                lock (Events)
                    Events.Add(events);
                return Task.CompletedTask;
            }

            public Task<ComponentVersion> GetVersion() => Task.FromResult(new ComponentVersion(ComponentCategories.ExTasks));
            public Task SendCommandMessageAsync(CommandMessage[] commands, CancellationToken cancellation = default) => Task.CompletedTask;
            public Task StartAsync(int CustomerID, string DatabaseName, IServiceCollection serviceCollection, IModulesHolder TasksHolder, CancellationToken cancellation = default) => Task.CompletedTask;
            public Task StopAsync(CancellationToken cancellation = default) => Task.CompletedTask;
            public Task<string> ExecuteExTaskCommand(ExTaskCommand command) => Task.FromResult("probe");
        }
    }
}
