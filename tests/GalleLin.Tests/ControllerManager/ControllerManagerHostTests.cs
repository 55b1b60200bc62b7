using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.Services.ControllerManager;
using GalleLin.Tests.Lanlato;
using Grpc.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Xunit;

namespace GalleLin.Tests.ControllerManager
{
    /// <summary>
    /// The controller manager host (GalleLin.UltraControllerManager Program.BuildHost) on loopback TLS against PostgreSQL with
    /// the schema files of GalleLin.DataProvider/Database/postgres loaded into databases of its own, called through
    /// the GalleLin.GrpcControllerManagerClient client, the routing manager's end held here (RecordingRoutingManager). Company 1 and
    /// 2 stand in the master database without a licence.
    /// </summary>
    public class ControllerManagerHostFixture : IAsyncLifetime
    {
        private const string Prefix = "cmtest ";
        public IHost Host;
        public IControllerManagerServer Client;
        public RecordingRoutingManager RoutingManager { get; } = new RecordingRoutingManager();
        private ServiceProvider clientProvider;
        private Server routingManager;

        public async Task InitializeAsync()
        {
            var net = Prefix + "MillenniumNet";
            TestDatabase.Create(Prefix + "MillenniumMaster", "master*.sql");
            TestDatabase.Create(net, "net*.sql");
            // Company 9 keeps its data in a database of its own.
            TestDatabase.Create(net + "9", "net.controllermanager.sql");
            TestDatabase.Execute(Prefix + "MillenniumMaster", "INSERT INTO companies (id, name, databasename, historicallog) VALUES (1, 'One', @net, 'log'), (2, 'Two', @net, 'log'), (9, 'Nine', @net9, 'log') ON CONFLICT DO NOTHING", ("net", net), ("net9", net + "9"));

            var routingManagerPort = TestDatabase.FreePort();
            routingManager = RoutingManager.Serve(routingManagerPort);
            (Host, clientProvider) = await CommunicatorJobFixture.StartHostAsync(Prefix, routingManagerPort);
            // The holder starts once the server is first resolved (the gRPC service asks for it).
            for (var i = 0; i < 300 && !(CommunicatorsHolder.Instance?.Initialized ?? false); i++)
                await Task.Delay(100);
            Client = clientProvider.GetRequiredService<IControllerManagerServer>();
        }

        public async Task DisposeAsync()
        {
            await clientProvider.DisposeAsync();
            await Host.StopAsync();
            Host.Dispose();
            await routingManager.ShutdownAsync();
        }

        /// <summary>The DCD communicator loaded behind the licence gate for the company (CommunicatorJobFixture.Load).</summary>
        public static ICommunicator LoadDcdBehindTheGate(int companyID) =>
            CommunicatorJobFixture.Load(Prefix + "MillenniumMaster", companyID, HardwareType.DCD, Prefix + "MillenniumNet");
    }

    public class ControllerManagerHostTests : IClassFixture<ControllerManagerHostFixture>
    {
        private readonly ControllerManagerHostFixture host;

        public ControllerManagerHostTests(ControllerManagerHostFixture host)
        {
            this.host = host;
        }

        private static Task Until(Func<bool> condition) => Task.Run(async () =>
        {
            for (var i = 0; i < 100 && !condition(); i++)
                await Task.Delay(100);
        });

        [Fact]
        public async Task Host_listens_on_tls_and_the_unlicensed_start_loads_no_communicator()
        {
            var version = await host.Client.GetVersion();

            Assert.Equal(GalleLin.Common.PublicConst.Services[GalleLin.Common.Services.RALNERIXControllerManager].DisplayName, version.ProductName);
            Assert.True(CommunicatorsHolder.Instance.Initialized);
            Assert.DoesNotContain(CommunicatorsHolder.Instance.Communicators, c => c.CompanyID == 1);
        }

        [Fact]
        public async Task CompanyAdded_of_an_unlicensed_company_ends_at_the_gate_and_CompanyDeleted_stops_its_communicators()
        {
            await host.Client.CompanyAdded(2);
            Assert.DoesNotContain(CommunicatorsHolder.Instance.Communicators, c => c.CompanyID == 2);

            ControllerManagerHostFixture.LoadDcdBehindTheGate(2);
            await host.Client.CompanyDeleted(2);

            Assert.DoesNotContain(CommunicatorsHolder.Instance.Communicators, c => c.CompanyID == 2);
        }

        /// <summary>
        /// A communicators restart over gRPC (as the Restart communicators screen's request is sent) stops the company's DCD
        /// communicator with a stop event naming it DCD; the unlicensed company loads none again.
        /// </summary>
        [Fact]
        public async Task A_communicators_restart_stops_the_dcd_communicator_and_reports_it_by_its_name()
        {
            ControllerManagerHostFixture.LoadDcdBehindTheGate(2);
            var restart = new GalleLin.Common.CommandMessage { CompanyID = 2, CommandID = HardwareCommands.CommunicatorsRestart };
            restart.AdditionalParameters.Add(GalleLin.Common.CommandMessage.AdditionalParametersEnum.ListHardwareTypes, new[] { HardwareType.DCD });
            await host.Client.SendCommandMessage(new[] { restart });
            await Until(() => host.RoutingManager.Events.Any(e => e.CompanyID == 2));

            Assert.Equal("DCD Communicator", Assert.Single(host.RoutingManager.Events, e => e.CompanyID == 2).ObjectName);
            Assert.DoesNotContain(CommunicatorsHolder.Instance.Communicators, c => c.CompanyID == 2);
        }

        [Fact]
        public async Task A_command_reaches_the_loaded_communicator_of_its_company_only()
        {
            var dcd = ControllerManagerHostFixture.LoadDcdBehindTheGate(3);
            var received = (Queue<GalleLin.Common.CommandMessage[]>)dcd.GetType().GetField("commandQueue").GetValue(dcd);
            // CompanyDeleted holds commands back until a company is (re)loaded; loading company 1
            // (unlicensed: nothing loads) lets them go again, as after a CompanyAdded.
            await host.Client.CompanyAdded(1);

            await host.Client.SendCommandMessage(new[]
            {
                // Company 1 is unlicensed: no communicator of it is loaded, so its command goes nowhere.
                new GalleLin.Common.CommandMessage { CompanyID = 1, CommandID = HardwareCommands.Reset_Configuration, ObjectType = ObjectType.Controller, ObjectID = 7, HardwareType = HardwareType.Default },
                new GalleLin.Common.CommandMessage { CompanyID = 3, CommandID = HardwareCommands.Reset_Configuration, ObjectType = ObjectType.Controller, ObjectID = 8, HardwareType = HardwareType.DCD },
                // One built without a hardware type (as GalleLin.Services.RoutingManager's threat-level and card commands are) goes to every type.
                new GalleLin.Common.CommandMessage { CompanyID = 3, CommandID = HardwareCommands.Reset_Configuration, ObjectType = ObjectType.Controller, ObjectID = 10 },
            });
            await Until(() => received.Count > 0);
            // A command a loaded module sends through the holder (IModulesHolder) takes the same way.
            ((IModulesHolder)CommunicatorsHolder.Instance).SendCommand(new GalleLin.Common.CommandMessage { CompanyID = 3, CommandID = HardwareCommands.Reset_Configuration, ObjectType = ObjectType.Controller, ObjectID = 9, HardwareType = HardwareType.DCD });
            await Until(() => received.Count > 1);

            Assert.Equal(new[] { 8, 10, 9 }, received.SelectMany(batch => batch).Select(c => c.ObjectID));
        }

        /// <summary>
        /// A group's command reaches the communicator as one command on each member of its hardware
        /// type: the threat level's door-group lock (046: ObjectType Door, GroupType ObjectGroup, no
        /// hardware type) and a group command as the client's group schedules name it (ObjectType Group).
        /// </summary>
        [Fact]
        public async Task A_group_command_reaches_the_communicator_as_a_command_on_each_member()
        {
            var dcd = ControllerManagerHostFixture.LoadDcdBehindTheGate(6);
            var received = (Queue<GalleLin.Common.CommandMessage[]>)dcd.GetType().GetField("commandQueue").GetValue(dcd);
            await host.Client.CompanyAdded(1);
            // The door group as the client makes it, through GalleLin.DataProvider's group functions.
            using var scope = host.Host.Services.CreateScope();
            var net = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
            net.ChangeDatabase("cmtest MillenniumNet");
            await net.OpenAsync();
            var group = await net.Groups_AddAsync(new Group { Name = "Doors", GlobalObjectTypeID = GlobalHardwareType.Door });
            foreach (var door in new[] { 5, 910 })
                await net.GroupObjects_AddAsync(new GroupObject { GroupID = group.ID, ObjectID = door, ObjectTypeID = ObjectType.DCDDoor, HardwareTypeID = HardwareType.DCD });

            await host.Client.SendCommandMessage(new[]
            {
                new GalleLin.Common.CommandMessage { CompanyID = 6, CommandID = HardwareCommands.Door_Lock, GroupType = GlobalHardwareType.ObjectGroup, ObjectID = group.ID, ObjectType = ObjectType.Door },
                new GalleLin.Common.CommandMessage { CompanyID = 6, CommandID = HardwareCommands.Door_Unlock, ObjectID = group.ID, ObjectType = ObjectType.Group, HardwareType = ObjectType.Group.ObjectType2HardwareType() },
            });
            await Until(() => received.Count > 0);

            var commands = received.SelectMany(batch => batch).ToList();
            Assert.Equal(new[] { (HardwareCommands.Door_Lock, 5), (HardwareCommands.Door_Lock, 910), (HardwareCommands.Door_Unlock, 5), (HardwareCommands.Door_Unlock, 910) },
                commands.Select(c => (c.CommandID, c.ObjectID)));
            Assert.All(commands, c => Assert.Equal((ObjectType.DCDDoor, HardwareType.DCD), (c.ObjectType, c.HardwareType)));
        }

        /// <summary>
        /// A group command reads its members in its own company's database, also when a company with
        /// a database of its own was loaded after it.
        /// </summary>
        [Fact]
        public async Task A_group_command_reads_its_members_in_its_company_database()
        {
            var dcd = ControllerManagerHostFixture.LoadDcdBehindTheGate(8);
            var received = (Queue<GalleLin.Common.CommandMessage[]>)dcd.GetType().GetField("commandQueue").GetValue(dcd);
            using var scope = host.Host.Services.CreateScope();
            var net = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
            net.ChangeDatabase("cmtest MillenniumNet");
            await net.OpenAsync();
            var group = await net.Groups_AddAsync(new Group { Name = "Gates", GlobalObjectTypeID = GlobalHardwareType.Door });
            await net.GroupObjects_AddAsync(new GroupObject { GroupID = group.ID, ObjectID = 12, ObjectTypeID = ObjectType.DCDDoor, HardwareTypeID = HardwareType.DCD });
            await host.Client.CompanyAdded(9);

            await host.Client.SendCommandMessage(new[]
            {
                new GalleLin.Common.CommandMessage { CompanyID = 8, CommandID = HardwareCommands.Door_Lock, ObjectID = group.ID, ObjectType = ObjectType.Group, HardwareType = ObjectType.Group.ObjectType2HardwareType() },
            });
            await Until(() => received.Count > 0);

            Assert.Equal(new[] { (HardwareCommands.Door_Lock, 12) }, received.SelectMany(batch => batch).Select(c => (c.CommandID, c.ObjectID)));
        }

        /// <summary>
        /// A communicators stop and start over gRPC (as the Communicators screen sends them): the
        /// commands held back by the stop go out after the start.
        /// </summary>
        [Fact]
        public async Task Commands_held_back_by_a_communicators_stop_go_out_after_the_start()
        {
            var dcd = ControllerManagerHostFixture.LoadDcdBehindTheGate(7);
            var received = (Queue<GalleLin.Common.CommandMessage[]>)dcd.GetType().GetField("commandQueue").GetValue(dcd);
            GalleLin.Common.CommandMessage Lifecycle(HardwareCommands command)
            {
                var message = new GalleLin.Common.CommandMessage { CompanyID = 1, CommandID = command };
                message.AdditionalParameters.Add(GalleLin.Common.CommandMessage.AdditionalParametersEnum.ListHardwareTypes, new[] { HardwareType.DCD });
                return message;
            }

            await host.Client.SendCommandMessage(new[] { Lifecycle(HardwareCommands.CommunicatorsStop) });
            await host.Client.SendCommandMessage(new[]
            {
                new GalleLin.Common.CommandMessage { CompanyID = 7, CommandID = HardwareCommands.Reset_Configuration, ObjectType = ObjectType.Controller, ObjectID = 11, HardwareType = HardwareType.DCD },
            });
            await host.Client.SendCommandMessage(new[] { Lifecycle(HardwareCommands.CommunicatorsStart) });
            await Until(() => received.Count > 0);

            Assert.Equal(new[] { 11 }, received.SelectMany(batch => batch).Select(c => c.ObjectID));
        }

        [Fact]
        public async Task GetVersions_lists_the_service_and_the_loaded_communicators_of_the_company()
        {
            ControllerManagerHostFixture.LoadDcdBehindTheGate(4);

            var versions = await host.Client.GetVersions(4);
            var unlicensed = await host.Client.GetVersions(1);

            Assert.Equal(new[] { GalleLin.Common.PublicConst.Services[GalleLin.Common.Services.RALNERIXControllerManager].DisplayName, "GalleLin.Communicators.DcdCommunicator" }, versions.Select(v => v.ProductName));
            Assert.Single(unlicensed);
        }

        [Fact]
        public async Task Events_a_module_sends_through_the_holder_reach_the_routing_manager_once_each()
        {
            // Each event is its own batch in the holder's queue, as a module's SendEvent makes it.
            for (var i = 1; i <= 20; i++)
                ((IModulesHolder)CommunicatorsHolder.Instance).SendEvent(new HardwareEventMessage
                {
                    CompanyID = 5,
                    ObjectTypeID = ObjectType.SoftwareProduct,
                    ObjectID = i,
                    Time = DateTime.Now,
                    StateValueID = new EventStateValue.SoftwareConfiguration(EventStateValue.SoftwareConfiguration.ValueIDs.CommunicatorStarted),
                    ObjectName = "Module " + i,
                    Tenants = new List<int> { 0 },
                });
            IEnumerable<int> Sent() => host.RoutingManager.Events.Where(e => e.CompanyID == 5).Select(e => e.ObjectID);
            await Until(() => Sent().Count() >= 20);
            // Time enough for a second copy of any of them to come.
            await Task.Delay(2000);

            Assert.Equal(Enumerable.Range(1, 20), Sent().OrderBy(id => id));
        }
    }
}
