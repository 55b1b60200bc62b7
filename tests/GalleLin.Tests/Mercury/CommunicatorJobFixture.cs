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

namespace GalleLin.Tests.Mercury
{
    /// <summary>
    /// The controller manager host (022 BuildHost) on loopback against PostgreSQL (own databases,
    /// schema files of 015/Database/postgres, company 1 without a licence), the routing manager's
    /// end held here (RecordingRoutingManager of the Lanlato test, on loopback TLS), and one
    /// communicator loaded behind the licence gate as the holder loads and starts one (its module
    /// file through AssemblyLoader, added to the holder, started with a copy of the holder's
    /// service collection and the holder as IModulesHolder). A job's fixture fills the company
    /// database and starts its stand-ins first.
    /// </summary>
    public abstract class CommunicatorJobFixture : IAsyncLifetime
    {
        public const int CompanyID = 1;
        public IControllerManagerServer Client;
        public RecordingRoutingManager RoutingManager { get; } = new RecordingRoutingManager();
        private IHost host;
        private Server routingManager;
        private ServiceProvider clientProvider;

        /// <summary>Prefix of the fixture's own database names.</summary>
        protected abstract string Prefix { get; }
        protected abstract HardwareType HardwareType { get; }
        /// <summary>Module and class as master's communicators table names them.</summary>
        protected abstract string Module { get; }
        protected abstract string Class { get; }

        /// <summary>Starts the stand-ins and fills the company database.</summary>
        protected abstract Task PrepareAsync(string netDatabase);

        public async Task InitializeAsync()
        {
            var net = Prefix + "MillenniumNet";
            await CreateDatabase(Prefix + "MillenniumMaster", "master");
            await CreateDatabase(net, "net");
            await Execute(Prefix + "MillenniumMaster", "INSERT INTO companies (id, name, databasename, historicallog) VALUES (1, 'One', @p0, 'log') ON CONFLICT DO NOTHING", net);
            await PrepareAsync(net);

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

            // As CommunicatorsHolder.LoadCommunicatorsByCompany loads a licensed one.
            var loader = AssemblyLoader.GetWeakContext(Path.Combine(AppContext.BaseDirectory, Module + ".dll"));
            var communicator = (ICommunicator)((AssemblyLoader)loader.Target).Load(Class);
            CommunicatorsHolder.Instance.Communicators.Add(new CompanyCommunicatorInfo
            {
                CompanyID = CompanyID,
                HardwareType = HardwareType,
                LoadContext = loader,
                DataBaseName = net,
                Interface = communicator
            });
            var serviceCollection = (IServiceCollection)typeof(CommunicatorsHolder).GetField("serviceCollection", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var sc = new ServiceCollection();
            foreach (var desc in serviceCollection)
                ((ICollection<ServiceDescriptor>)sc).Add(desc);
            await communicator.StartAsync(CompanyID, net, sc, CommunicatorsHolder.Instance);
        }

        public virtual async Task DisposeAsync()
        {
            foreach (var item in CommunicatorsHolder.Instance.Communicators.Where(c => c.HardwareType == HardwareType).ToList())
            {
                await item.Interface.StopAsync();
                CommunicatorsHolder.Instance.Communicators.Remove(item);
            }
            await clientProvider.DisposeAsync();
            await host.StopAsync();
            host.Dispose();
            await routingManager.ShutdownAsync();
        }

        /// <summary>Sends the command over gRPC as the routing manager's and client's callers do.</summary>
        public Task Send(HardwareCommands command, ObjectType objectType, int objectID)
        {
            return Client.SendCommandMessage(new[]
            {
                new GalleLin.Common.CommandMessage { CompanyID = CompanyID, CommandID = command, ObjectType = objectType, ObjectID = objectID, HardwareType = HardwareType },
            });
        }

        /// <summary>The first event the routing manager's end got that matches, waiting up to 20 s.</summary>
        public async Task<GalleLin.Grpc.HardwareEventMessageService.HardwareEventMessage> EventAsync(Func<GalleLin.Grpc.HardwareEventMessageService.HardwareEventMessage, bool> match)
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

        private static string Connection(string database) => $"Host=127.0.0.1;Database={database};Username=ultra;Password=ultra";

        protected static async Task Execute(string database, string sql, params object[] values)
        {
            using var db = new NpgsqlConnection(Connection(database));
            await db.OpenAsync();
            using var cmd = new NpgsqlCommand(sql, db);
            for (var i = 0; i < values.Length; i++)
                cmd.Parameters.AddWithValue("p" + i, values[i]);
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
}
