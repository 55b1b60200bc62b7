using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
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

namespace GalleLin.Tests.ExTasks
{
    /// <summary>
    /// The external-task manager host (030/host BuildHost) on loopback against PostgreSQL with a master
    /// database of its own (t17_MillenniumMaster): company 1 (t17_net) and company 2 (t17_rules), with no
    /// licence, so the host loads no ExTask. A test's module begins behind the gate: loaded from
    /// extaskmodules/&lt;Name&gt;.dll through AssemblyLoader and started with what the holder hands it
    /// (a copy of the host's services and the holder itself), then listed in the holder.
    /// </summary>
    [CollectionDefinition("ExTaskModules")]
    public class ExTaskModulesCollection : ICollectionFixture<ExTaskModulesFixture>
    {
    }

    public sealed class ExTaskModulesFixture : IDisposable
    {
        public const string Prefix = "t17_";
        public const string NetDb = Prefix + "net", RulesDb = Prefix + "rules", RmsDb = Prefix + "rms";
        public const string Admin = "Host=127.0.0.1;Username=ultra;Password=ultra;Database=";

        public IHost Host { get; }
        public IExTaskManagerServer Client { get; }
        private readonly List<CompanyExTaskInfo> started = new List<CompanyExTaskInfo>();

        public ExTaskModulesFixture()
        {
            string master = Prefix + "MillenniumMaster";
            foreach (var db in new[] { master, NetDb, RulesDb, RmsDb })
            {
                Exec("postgres", $"DROP DATABASE IF EXISTS \"{db}\" WITH (FORCE)");
                Exec("postgres", $"CREATE DATABASE \"{db}\"");
            }
            Exec(master, File.ReadAllText(Path.Combine(SchemaDir(), "master.extaskmanager.sql")));
            Exec(master, "INSERT INTO companies(id, name, databasename, historicallog) VALUES (1, 'Company 1', @net, 'log'), (2, 'Company 2', @rules, 'log')",
                ("net", NetDb), ("rules", RulesDb));
            foreach (var db in new[] { NetDb, RulesDb })
                Exec(db, File.ReadAllText(Path.Combine(SchemaDir(), "net.cardholdersimport.sql")));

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

            var until = DateTime.Now.AddSeconds(30);
            while (ExTasksHolder.Instance?.Initialized != true && DateTime.Now < until)
                Thread.Sleep(100);
            Assert.True(ExTasksHolder.Instance?.Initialized, "the holder did not start");
        }

        /// <summary>
        /// Loads the module as ExTasksHolder.LoadExTasksByCompany does and starts it as InitCustomer does.
        /// </summary>
        public IExTask StartModule(string moduleName, ExTaskType type, int companyID, string databaseName)
        {
            string modules = Path.Combine(AppContext.BaseDirectory, "extaskmodules");
            Directory.CreateDirectory(modules);
            string dll = Path.Combine(modules, moduleName + ".dll");
            File.Copy(Path.Combine(AppContext.BaseDirectory, moduleName + ".dll"), dll, true);
            var context = AssemblyLoader.GetWeakContext(dll);
            var exTask = (context.Target as AssemblyLoader)?.Load(moduleName + ".ExTask") as IExTask;
            Assert.NotNull(exTask);

            exTask.StartAsync(companyID, databaseName, HostServices(), ExTasksHolder.Instance).Wait();

            var info = new CompanyExTaskInfo(companyID, type, context, exTask, databaseName);
            ExTasksHolder.Instance.ExTasks.Add(info);
            started.Add(info);
            return exTask;
        }

        /// <summary>
        /// A copy of the host's services, as the holder hands one to each ExTask it starts.
        /// </summary>
        public static IServiceCollection HostServices()
        {
            var hostServices = (IServiceCollection)typeof(ExTasksHolder).GetField("serviceCollection", BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null);
            IServiceCollection services = new ServiceCollection();
            foreach (ServiceDescriptor serv in hostServices)
                services.Add(serv);
            return services;
        }

        public static string SchemaDir()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                var path = Path.Combine(dir.FullName, "015_GalleLinDataProvider", "Database", "postgres");
                if (Directory.Exists(path))
                    return path;
            }
            throw new DirectoryNotFoundException("015_GalleLinDataProvider/Database/postgres");
        }

        public static void Exec(string db, string sql, params (string Name, object Value)[] parameters)
        {
            using var conn = new NpgsqlConnection(Admin + db);
            conn.Open();
            using var command = new NpgsqlCommand(sql, conn);
            foreach (var (name, value) in parameters)
                command.Parameters.AddWithValue(name, value ?? DBNull.Value);
            command.ExecuteNonQuery();
        }

        public static object Scalar(string db, string sql, params (string Name, object Value)[] parameters)
        {
            using var conn = new NpgsqlConnection(Admin + db);
            conn.Open();
            using var command = new NpgsqlCommand(sql, conn);
            foreach (var (name, value) in parameters)
                command.Parameters.AddWithValue(name, value ?? DBNull.Value);
            var result = command.ExecuteScalar();
            return result == DBNull.Value ? null : result;
        }

        /// <summary>Waits (at most 30 s) until the query answers a non-null value.</summary>
        public static object WaitFor(string db, string sql, params (string Name, object Value)[] parameters)
        {
            var until = DateTime.Now.AddSeconds(30);
            object value;
            while ((value = Scalar(db, sql, parameters)) == null && DateTime.Now < until)
                Thread.Sleep(200);
            return value;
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
            foreach (var info in started)
            {
                ExTasksHolder.Instance.ExTasks.Remove(info);
                try { info.Interface.StopAsync().Wait(TimeSpan.FromSeconds(10)); } catch { }
            }
            Host.StopAsync().Wait(TimeSpan.FromSeconds(10));
            Host.Dispose();
        }
    }
}
