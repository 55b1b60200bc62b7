using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.GrpcRoutingManagerClient.Infrastructure;
using GalleLin.ServerCommon.Interfaces;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Grpc.Core;
using netDumbster.smtp;
using GalleLin.Tests.Scheduler;
using Xunit;
using static GalleLin.Tests.TestDatabase;

namespace GalleLin.Tests.RoutingManager
{
    /// <summary>
    /// The routing manager host (060 BuildHost) on loopback against PostgreSQL: its own databases
    /// (t13_MillenniumMaster, t13_net, t13_log) loaded with the schema files as create-databases.sh
    /// loads them, and company 1. Called through the routing manager's client (032).
    /// </summary>
    public sealed class RoutingManagerHostFixture : IDisposable
    {
        private const string Prefix = "t13_";
        public const string Net = Prefix + "net", Log = Prefix + "log";
        public IHost Host { get; }
        public IHardwareEventMessage Events { get; }
        public IControllerManager Commands { get; }
        public int ControllerManagerPort { get; } = FreePort();
        public RecordingControllerManager ControllerManager { get; } = new RecordingControllerManager();
        public SimpleSmtpServer Smtp { get; } = SimpleSmtpServer.Start(FreePort());
        private readonly Server controllerManagerServer;

        public RoutingManagerHostFixture()
        {
            string master = Prefix + "MillenniumMaster";
            Create(master, "master*.sql");
            Create(Net, "net*.sql");
            Create(Log, "log*.sql");
            Execute(master, "INSERT INTO companies(id, name, databasename, historicallog) VALUES (1, 'Company 1', @net, @log)",
                ("net", Net), ("log", Log));
            SeedEventNames();
            // One alarm: a DCD door's REX on any DCD door, always (time period -1), one acknowledgement.
            Execute(Net, "INSERT INTO acknowledgementtemplates(id, name, acknowledgements, primarytime, secondarytime) VALUES (1, 'One', 1, '2000-01-01 01:00', '2000-01-01 01:00')");
            Execute(Net, "INSERT INTO routingtemplates(id, name, isactive) VALUES (1, 'Operators', true)");
            Execute(Net, "INSERT INTO alarmeventdefinitions(id, eventcategoryid, eventtypeid, objectid, objecttypeid, acknowledgementtemplateid, isalarm, name, timeperiodid, alarmtriggerdelay, routingtemplateid) "
                + "VALUES (1, @c, @v, 0, @t, 1, true, 'REX', -1, 0, 1)",
                ("c", (int)EventStateIDs.DCDDoorStatus), ("v", (int)EventStateValue.DCDDoor.DoorStatus.ValueIDs.REXisActive), ("t", (int)ObjectType.DCDDoor));
            // The template reaches operator 1 by e-mail, through the SMTP server the customer options name.
            Execute(Net, "INSERT INTO operators(id, login, firstname, primaryemail) VALUES (1, 'op', 'Operator', 'op@example.com')");
            Execute(Net, "INSERT INTO routingtemplatestargets(id, routingtemplateid, timeperiodid, operatorid, routinglevelid) VALUES (1, 1, -1, 1, @level)", ("level", (int)RoutingLevel.Alarm));
            foreach (var (name, value) in new[] { ("SmtpServer", "127.0.0.1"), ("SMTPPort", Smtp.Configuration.Port.ToString()), ("SystemEmail", "system@example.com") })
                Execute(Net, "INSERT INTO customeroptions(name, value) VALUES (@name, @value)", ("name", name), ("value", value));

            // The controller manager's end: a gRPC ControllerManager service on loopback, with the
            // TLS pair the services embed (060's), as 029's client reaches it.
            string Resource(string name)
            {
                using var reader = new StreamReader(typeof(UltraRoutingManager.GrpcServer).Assembly.GetManifestResourceStream("GalleLin.UltraRoutingManager." + name));
                return reader.ReadToEnd();
            }
            controllerManagerServer = new Server
            {
                Ports = { new ServerPort("localhost", ControllerManagerPort, new SslServerCredentials(new[] { new KeyCertificatePair(Resource("cert.server.crt"), Resource("cert.server.key")) })) },
                Services = { GalleLin.Grpc.ControllerManager.ControllerManager.BindService(ControllerManager) },
            };
            controllerManagerServer.Start();

            int port = FreePort();
            Host = UltraRoutingManager.Program.BuildHost(new[]
            {
                "--ConnectionStrings:PostgreConnection=Host=127.0.0.1;Database=" + Prefix + "{0};Username=ultra;Password=ultra;Application Name={1}",
                "--Ultra:ServerType=PostgreSql",
                "--Ultra:ServicesConfiguration:MultiCustomerMode=false",
                "--Ultra:ServicesConfiguration:ServerPort=" + port,
                "--Ultra:ServicesConfiguration:ExTaskManager=https://localhost:1",
                "--Ultra:ServicesConfiguration:ControllerManager=https://localhost:" + ControllerManagerPort,
                "--Ultra:ServicesConfiguration:PushNotifications=https://localhost:1",
            });
            Host.Start();

            var config = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
            {
                ["Ultra:ServicesConfiguration:RoutingManager"] = $"https://localhost:{port}",
            }).Build();
            var services = new ServiceCollection().AddLogging();
            services.AddSingleton(typeof(ILoggerAdapter<>), typeof(LoggerAdapter<>));
            services.AddUltraRoutingManagerClient(config);
            var provider = services.BuildServiceProvider();
            Events = provider.GetRequiredService<IHardwareEventMessage>();
            Commands = provider.GetRequiredService<IControllerManager>();
        }

        /// <summary>
        /// The event categories and types the code defines, as a migrated database holds them
        /// (the host writes only the missing ones, and cannot write every one: see the report).
        /// </summary>
        private static void SeedEventNames()
        {
            foreach (EventStateIDs id in Enum.GetValues<EventStateIDs>().Where(x => x != 0))
                foreach (var db in new[] { Net, Log })
                    Execute(db, "INSERT INTO eventcategories(id, name) VALUES (@id, @name)", ("id", (int)id), ("name", id.ToString()));
            var types = new List<(int Category, short Value)>();
            void Walk(Type type)
            {
                Type values = type.GetNestedType("ValueIDs");
                if (values == null) { foreach (var nested in type.GetNestedTypes()) Walk(nested); return; }
                foreach (object value in Enum.GetValues(values))
                    types.Add(((int)((BaseEventValue)Activator.CreateInstance(type, value)).StateID, Convert.ToInt16(value)));
            }
            Walk(typeof(EventStateValue));
            foreach (var (category, value) in types.Distinct())
            {
                Execute(Net, "INSERT INTO eventtypes(eventcategoryid, eventtypeid, eventtext) VALUES (@c, @v, 'event')", ("c", category), ("v", (int)value));
                Execute(Log, "INSERT INTO eventtypes(eventcategoryid, eventid, eventtext) VALUES (@c, @v, 'event')", ("c", category), ("v", (int)value));
            }
        }

        public void Dispose()
        {
            Host.StopAsync().Wait(TimeSpan.FromSeconds(10));
            Host.Dispose();
            controllerManagerServer.ShutdownAsync().Wait(TimeSpan.FromSeconds(10));
            Smtp.Stop();
        }
    }

    public class RoutingManagerHostTests : IClassFixture<RoutingManagerHostFixture>
    {
        private readonly RoutingManagerHostFixture fixture;

        public RoutingManagerHostTests(RoutingManagerHostFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public async Task Send_StoresTheEventInTheLog_AndAnswersTheWaitingWaitMessage()
        {
            int lastID = Convert.ToInt32(Scalar(RoutingManagerHostFixture.Log, "SELECT coalesce(max(id), 0) FROM events"));
            var wait = fixture.Events.WaitMessage(1, lastID, int.MaxValue, TimeSpan.FromSeconds(20));

            await fixture.Events.Send(new HardwareEventMessage
            {
                CompanyID = 1, ObjectTypeID = ObjectType.DCDDoor, ObjectID = 701, ObjectName = "Door 701", HardwareTypeID = HardwareType.DCD,
                StateValueID = new EventStateValue.DCDDoor.DoorStatus(EventStateValue.DCDDoor.DoorStatus.ValueIDs.Open),
            });

            var answer = await wait;
            Assert.True(answer.EventID > lastID, "WaitMessage did not answer with the new event");
            Assert.Equal(701, Scalar(RoutingManagerHostFixture.Log, "SELECT objectid FROM events WHERE id = @id", ("id", answer.EventID)));
        }

        [Fact]
        public async Task SendCommandMessage_NotTheRoutingManagers_ReachesTheControllerManager()
        {
            await fixture.Commands.SendCommandMessage(new[]
            {
                new CommandMessage { CompanyID = 1, CommandID = HardwareCommands.Door_Unlock, ObjectID = 704, ObjectType = ObjectType.DCDDoor, HardwareType = HardwareType.DCD },
            });

            var until = DateTime.Now.AddSeconds(10);
            Func<GalleLin.Grpc.ControllerManager.CommandMessage, bool> unlock = c => c.ObjectID == 704 && c.CommandID == (int)HardwareCommands.Door_Unlock;
            while (!fixture.ControllerManager.Commands.ToArray().Any(unlock) && DateTime.Now < until)
                await Task.Delay(50);
            Assert.Contains(fixture.ControllerManager.Commands.ToArray(), c => unlock(c));
        }

        /// <summary>
        /// Sends the alarm's event (REX on a DCD door) and waits through WaitMessage for the alarm's
        /// history row; answers the alarm's id.
        /// </summary>
        private async Task<int> RaiseAlarm(int doorID)
        {
            const string log = RoutingManagerHostFixture.Log;
            int lastHistoryID = Convert.ToInt32(Scalar(log, "SELECT coalesce(max(id), 0) FROM alarmhistory"));
            await fixture.Events.Send(new HardwareEventMessage
            {
                CompanyID = 1, ObjectTypeID = ObjectType.DCDDoor, ObjectID = doorID, ObjectName = "Door", HardwareTypeID = HardwareType.DCD, Tenants = new List<int> { 1 },
                StateValueID = new EventStateValue.DCDDoor.DoorStatus(EventStateValue.DCDDoor.DoorStatus.ValueIDs.REXisActive),
            });
            var until = DateTime.Now.AddSeconds(20);
            var answer = new LastAlarmEvent();
            while (answer.AlarmHistoryID <= lastHistoryID && DateTime.Now < until)
                answer = await fixture.Events.WaitMessage(1, int.MaxValue, lastHistoryID, TimeSpan.FromSeconds(5));
            Assert.True(answer.AlarmHistoryID > lastHistoryID, "WaitMessage did not answer with the alarm");
            return Convert.ToInt32(Scalar(log, "SELECT alarmid FROM alarmhistory WHERE id = @id", ("id", answer.AlarmHistoryID)));
        }

        [Fact]
        public async Task Send_EventDefinedAsAlarm_RaisesTheAlarm_AndEmailsTheRoutedOperator()
        {
            int alarmID = await RaiseAlarm(702);

            Assert.Equal(702, Scalar(RoutingManagerHostFixture.Log,
                "SELECT e.objectid FROM alarms a JOIN events e ON e.id = a.eventid WHERE a.alarmid = @id", ("id", alarmID)));
            Assert.Equal((int)AlarmState.Ready, Scalar(RoutingManagerHostFixture.Log, "SELECT alarmstate FROM alarms WHERE alarmid = @id", ("id", alarmID)));

            // Routed to operator 1: its e-mail reaches the SMTP server.
            var until = DateTime.Now.AddSeconds(20);
            while (fixture.Smtp.ReceivedEmailCount == 0 && DateTime.Now < until)
                await Task.Delay(100);
            var mail = Assert.Single(fixture.Smtp.ReceivedEmail.Where(m => m.Subject == "Millennium Ultra Alarm Message" && m.MessageParts[0].BodyData.Contains("Door")).Take(1));
            Assert.Equal("op@example.com", mail.ToAddresses[0].Address);
        }

        [Fact]
        public async Task AcknowledgeAlarm_ThroughCommandProcessor_UpdatesTheAlarm()
        {
            int alarmID = await RaiseAlarm(703);

            var ack = new CommandMessage { CompanyID = 1, CommandID = HardwareCommands.AcknowledgeAlarm, ObjectID = alarmID };
            ack.AdditionalParameters[CommandMessage.AdditionalParametersEnum.Comment] = "seen";
            await fixture.Commands.SendCommandMessage(new[] { ack });

            // One acknowledgement is all the template asks: the alarm turns Active, its comment kept.
            var until = DateTime.Now.AddSeconds(10);
            object state = null;
            while (!Equals(state, (int)AlarmState.Active) && DateTime.Now < until)
            {
                await Task.Delay(100);
                state = Scalar(RoutingManagerHostFixture.Log, "SELECT alarmstate FROM alarms WHERE alarmid = @id", ("id", alarmID));
            }
            Assert.Equal((int)AlarmState.Active, state);
            Assert.Contains("seen", (string)Scalar(RoutingManagerHostFixture.Log, "SELECT comments FROM alarms WHERE alarmid = @id", ("id", alarmID)));
        }
    }
}
