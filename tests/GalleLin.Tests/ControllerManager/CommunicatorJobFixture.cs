using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
using Xunit;

namespace GalleLin.Tests.ControllerManager
{
    /// <summary>
    /// The controller manager host (GalleLin.UltraControllerManager BuildHost) on loopback against PostgreSQL (own databases,
    /// schema files of GalleLin.DataProvider/Database/postgres, company 1 without a licence), the routing manager's
    /// end held here (RecordingRoutingManager of the Lanlato test, on loopback TLS), and one
    /// communicator loaded behind the licence gate as the holder loads and starts one (the module
    /// and class master's communicators row names, from communicatordlls/ of GalleLin.UltraControllerManager's output, through
    /// AssemblyLoader, added to the holder, started with a copy of the holder's service collection
    /// and the holder as IModulesHolder). A job's fixture fills the company database and starts its
    /// stand-ins first.
    /// </summary>
    public abstract class CommunicatorJobFixture : IAsyncLifetime
    {
        public const int CompanyID = 1;
        public IControllerManagerServer Client;
        public RecordingRoutingManager RoutingManager { get; } = new RecordingRoutingManager();
        private IHost host;
        /// <summary>The controller manager host's services.</summary>
        public IServiceProvider Services => host.Services;
        private Server routingManager;
        private ServiceProvider clientProvider;

        /// <summary>Prefix of the fixture's own database names.</summary>
        protected abstract string Prefix { get; }
        protected abstract HardwareType HardwareType { get; }

        /// <summary>Starts the stand-ins and fills the company database.</summary>
        protected abstract Task PrepareAsync(string netDatabase);

        /// <summary>What the job waits for once its communicator has started.</summary>
        protected virtual Task StartedAsync() => Task.CompletedTask;

        public async Task InitializeAsync()
        {
            var net = Prefix + "MillenniumNet";
            TestDatabase.Create(Prefix + "MillenniumMaster", "master*.sql");
            TestDatabase.Create(net, "net*.sql");
            await Execute(Prefix + "MillenniumMaster", "INSERT INTO companies (id, name, databasename, historicallog) VALUES (1, 'One', @p0, 'log') ON CONFLICT DO NOTHING", net);
            await PrepareAsync(net);

            var routingManagerPort = TestDatabase.FreePort();
            routingManager = RoutingManager.Serve(routingManagerPort);

            (host, clientProvider) = await StartHostAsync(Prefix, routingManagerPort);
            Client = clientProvider.GetRequiredService<IControllerManagerServer>();
            // The holder starts once the server is first resolved (the gRPC service asks for it).
            await Client.GetVersion();
            for (var i = 0; i < 300 && !(CommunicatorsHolder.Instance?.Initialized ?? false); i++)
                await Task.Delay(100);

            var communicator = Load(Prefix + "MillenniumMaster", CompanyID, HardwareType, net);
            var serviceCollection = (IServiceCollection)typeof(CommunicatorsHolder).GetField("serviceCollection", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var sc = new ServiceCollection();
            foreach (var desc in serviceCollection)
                ((ICollection<ServiceDescriptor>)sc).Add(desc);
            await communicator.StartAsync(CompanyID, net, sc, CommunicatorsHolder.Instance);
            await StartedAsync();
        }

        /// <summary>
        /// A communicator loaded as CommunicatorsHolder.LoadCommunicatorsByCompany loads a licensed one:
        /// the module and class the master's communicators row of the hardware type names, the file in
        /// communicatordlls/ of the host's output (GalleLin.UltraControllerManager), through AssemblyLoader, added to the holder.
        /// </summary>
        public static ICommunicator Load(string master, int companyID, HardwareType hardwareType, string databaseName)
        {
            var module = (string)TestDatabase.Scalar(master, "SELECT module FROM communicators_getlist(true) WHERE id = @id", ("id", (int)hardwareType));
            var className = (string)TestDatabase.Scalar(master, "SELECT class FROM communicators_getlist(true) WHERE id = @id", ("id", (int)hardwareType));
            var loader = AssemblyLoader.GetWeakContext(Path.ChangeExtension(Path.Combine(OutputOf("GalleLin.UltraControllerManager"), "communicatordlls", module), ".dll"));
            var communicator = (ICommunicator)((AssemblyLoader)loader.Target).Load(className.Replace("RALNERIX.", "GalleLin.Communicators."));
            CommunicatorsHolder.Instance.Communicators.Add(new CompanyCommunicatorInfo
            {
                CompanyID = companyID,
                HardwareType = hardwareType,
                LoadContext = loader,
                DataBaseName = databaseName,
                Interface = communicator
            });
            return communicator;
        }

        /// <summary>A project's build output (bin/&lt;configuration&gt;/&lt;framework&gt;/), built with this test's configuration.</summary>
        public static string OutputOf(string project)
        {
            var output = new DirectoryInfo(Path.TrimEndingDirectorySeparator(AppContext.BaseDirectory));
            var root = Directory.GetParent(TestDatabase.SchemaDir()).Parent.Parent.FullName;
            return Path.Combine(root, project, "bin", output.Parent.Name, output.Name);
        }

        /// <summary>
        /// Starts the host on a free port as Main does (settings naming the prefix's databases and the
        /// routing manager at its port) and makes its client (GalleLin.GrpcControllerManagerClient).
        /// </summary>
        public static async Task<(IHost Host, ServiceProvider ClientProvider)> StartHostAsync(string prefix, int routingManagerPort)
        {
            var port = TestDatabase.FreePort();
            var settings = new Dictionary<string, string>
            {
                ["ConnectionStrings:PostgreConnection"] = "Host=127.0.0.1;Database=" + prefix + "{0};Username=ultra;Password=ultra;Application Name={1}",
                ["Ultra:ServerType"] = "PostgreSql",
                ["Ultra:ServicesConfiguration:ServerPort"] = port.ToString(),
                ["Ultra:ServicesConfiguration:RoutingManager"] = "https://localhost:" + routingManagerPort,
                ["Ultra:ServicesConfiguration:ControllerManager"] = "https://localhost:" + port,
            };
            Program.BuildConfiguration = builder => builder.AddInMemoryCollection(settings);
            var configuration = new ConfigurationBuilder().AddInMemoryCollection(settings).Build();
            // Main sets this before BuildHost; the test builds the host the same way.
            typeof(Program).GetField("configurationRoot", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, configuration);
            // The holder's queues persist beside the program; commands of an earlier run are not this run's.
            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, GalleLin.Common.PublicConst.Services[GalleLin.Common.Services.RALNERIXControllerManager].Name + ".*Queue.bin"))
                File.Delete(file);
            var host = Program.BuildHost(Array.Empty<string>());
            await host.StartAsync();

            var services = new ServiceCollection();
            services.AddSingleton(typeof(ILoggerAdapter<>), typeof(LoggerAdapter<>));
            services.AddLogging();
            services.AddUltraControllerManagerClient(configuration);
            return (host, services.BuildServiceProvider());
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

        /// <summary>
        /// A cardholder's active card whose access level holds the door at all times, as the client
        /// stores a door: AccessLevelObjectType.Door of the communicator's hardware type.
        /// </summary>
        public (int Cardholder, int Card) CardWithAccessTo(int doorID)
        {
            var net = Prefix + "MillenniumNet";
            int Insert(string sql, params (string, object)[] values) => Convert.ToInt32(TestDatabase.Scalar(net, sql + " RETURNING id", values));
            int cardholder = Insert("INSERT INTO cardholders(firstname, lastname, employeeid) VALUES ('Mia', 'Mobile', 'M1')");
            int card = Insert("INSERT INTO cards(cardholderid, cardnumber, encodedcardnumber, facilitycode, active, activationdate, expirationdate) VALUES (@h, 1, 930001, 1, true, now() - interval '1 day', now() + interval '1 year')", ("h", cardholder));
            int level = Insert("INSERT INTO accesslevels(name) VALUES ('Front door')");
            TestDatabase.Execute(net, "INSERT INTO accesslevelobjects(accesslevelid, objectid, objecttypeid, hardwaretypeid, timeperiodid) VALUES (@l, @d, @t, @hw, -1);"
                + "INSERT INTO cardaccesslevels(cardid, accesslevelid, accesslevelnameid) VALUES (@c, @l, 1)",
                ("l", level), ("d", doorID), ("t", (int)AccessLevelObjectType.Door), ("hw", (int)HardwareType), ("c", card));
            return (cardholder, card);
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

        protected static Task Execute(string database, string sql, params object[] values) => TestDatabase.ExecuteAsync(database, sql, values);
    }
}
