using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.GrpcRoutingManagerClient.Infrastructure;
using GalleLin.Services.RoutingManager;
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
    /// The routing manager host (GalleLin.UltraRoutingManager BuildHost) on loopback against PostgreSQL: its own databases
    /// (t13_MillenniumMaster, t13_net, t13_log) loaded with the schema files as create-databases.sh
    /// loads them, and company 1. Called through the routing manager's client (GalleLin.GrpcRoutingManagerClient). The start fills the
    /// event categories and types itself; pushes go to the push-server stand-in.
    /// </summary>
    public sealed class RoutingManagerHostFixture : IDisposable
    {
        private const string Prefix = "t13_";
        public const string Net = Prefix + "net", Log = Prefix + "log";
        public IHost Host { get; }
        public IHardwareEventMessage Events { get; }
        public IControllerManager Commands { get; }
        /// <summary>
        /// Property initializers run before the constructor body, so the port, the recording
        /// service, the SMTP server and the push server all exist before the constructor reads
        /// Smtp.Configuration.Port and Push.Address.
        /// </summary>
        public int ControllerManagerPort { get; } = FreePort();
        public RecordingControllerManager ControllerManager { get; } = new RecordingControllerManager();
        /// <summary>
        /// The SMTP server listens on a free port picked at run time; the constructor writes that
        /// port into customeroptions as SMTPPort so the host's mail reaches it.
        /// </summary>
        public SimpleSmtpServer Smtp { get; } = SimpleSmtpServer.Start(FreePort());
        public PushNotificationsServer.PushNotificationsServerStub Push { get; } = new PushNotificationsServer.PushNotificationsServerStub();
        private readonly Server controllerManagerServer;

        public RoutingManagerHostFixture()
        {
            string master = Prefix + "MillenniumMaster";
            Create(master, "master*.sql");
            Create(Net, "net*.sql");
            Create(Log, "log*.sql");
            // Company 1 is the only company; every message and command in the tests carries
            // CompanyID 1.
            Execute(master, "INSERT INTO companies(id, name, databasename, historicallog) VALUES (1, 'Company 1', @net, @log)",
                ("net", Net), ("log", Log));
            // One alarm: a DCD door's REX on any DCD door, always (time period -1), one acknowledgement, an
            // acknowledged (active) alarm may be cleared.
            Execute(Net, "INSERT INTO acknowledgementtemplates(id, name, acknowledgements, primarytime, secondarytime, activealarmclear) VALUES (1, 'One', 1, '2000-01-01 01:00', '2000-01-01 01:00', true)");
            // Both alarm definitions and the target below refer to this template by id 1.
            Execute(Net, "INSERT INTO routingtemplates(id, name, isactive) VALUES (1, 'Operators', true)");
            Execute(Net, "INSERT INTO alarmeventdefinitions(id, eventcategoryid, eventtypeid, objectid, objecttypeid, acknowledgementtemplateid, isalarm, name, timeperiodid, alarmtriggerdelay, routingtemplateid) "
                + "VALUES (1, @c, @v, 0, @t, 1, true, 'REX', -1, 0, 1)",
                ("c", (int)EventStateIDs.DCDDoorStatus), ("v", (int)EventStateValue.DCDDoor.DoorStatus.ValueIDs.REXisActive), ("t", (int)ObjectType.DCDDoor));
            // A second: a DCD door forced open, whose trigger raises the threat level to Orange.
            Execute(Net, "INSERT INTO alarmeventdefinitions(id, eventcategoryid, eventtypeid, objectid, objecttypeid, acknowledgementtemplateid, isalarm, name, timeperiodid, alarmtriggerdelay, routingtemplateid) "
                + "VALUES (2, @c, @v, 0, @t, 1, true, 'Forced', -1, 0, 1)",
                ("c", (int)EventStateIDs.DCDDoorStatus), ("v", (int)EventStateValue.DCDDoor.DoorStatus.ValueIDs.ForcedOpenWhileLocked), ("t", (int)ObjectType.DCDDoor));
            // eventid 2 matches the id of the 'Forced' alarm definition above; changing one id
            // without the other loses the Orange trigger.
            Execute(Net, "INSERT INTO threatleveleventtriggers(eventid, eventname, threatlevelid) VALUES (2, 'Forced', @level)", ("level", (int)ThreatLevel.Orange));
            // The template reaches operator 1 by e-mail, through the SMTP server the customer options name.
            Execute(Net, "INSERT INTO operators(id, login, firstname, primaryemail) VALUES (1, 'op', 'Operator', 'op@example.com')");
            // Operator 1 is the one target, so every routed alarm and every e-mail in the tests
            // goes to it.
            Execute(Net, "INSERT INTO routingtemplatestargets(id, routingtemplateid, timeperiodid, operatorid, routinglevelid) VALUES (1, 1, -1, 1, @level)", ("level", (int)RoutingLevel.Alarm));
            // customeroptions holds text values, so the port is written as a string.
            foreach (var (name, value) in new[] { ("SmtpServer", "127.0.0.1"), ("SMTPPort", Smtp.Configuration.Port.ToString()), ("SystemEmail", "system@example.com") })
                Execute(Net, "INSERT INTO customeroptions(name, value) VALUES (@name, @value)", ("name", name), ("value", value));

            // The controller manager's end: a gRPC ControllerManager service on loopback, with the
            // TLS pair the services embed (GalleLin.UltraRoutingManager's), as GalleLin.GrpcControllerManagerClient's client reaches it.
            string Resource(string name)
            {
                // If the resource name does not match, GetManifestResourceStream returns null and
                // the StreamReader constructor throws ArgumentNullException.
                using var reader = new StreamReader(typeof(UltraRoutingManager.GrpcServer).Assembly.GetManifestResourceStream("GalleLin.UltraRoutingManager." + name));
                return reader.ReadToEnd();
            }
            controllerManagerServer = new Server
            {
                Ports = { new ServerPort("localhost", ControllerManagerPort, new SslServerCredentials(new[] { new KeyCertificatePair(Resource("cert.server.crt"), Resource("cert.server.key")) })) },
                Services = { GalleLin.Grpc.ControllerManager.ControllerManager.BindService(ControllerManager) },
            };
            // Started before the host is built, so the ControllerManager address handed to the
            // host already has a listener.
            controllerManagerServer.Start();

            // This one port goes to the host as ServerPort and to the client as the RoutingManager
            // address; the two must stay equal.
            int port = FreePort();
            // The Database part keeps the t13_ prefix ahead of the {0} placeholder, and {1} fills
            // Application Name.
            Host = UltraRoutingManager.Program.BuildHost(new[]
            {
                "--ConnectionStrings:PostgreConnection=Host=127.0.0.1;Database=" + Prefix + "{0};Username=ultra;Password=ultra;Application Name={1}",
                "--Ultra:ServerType=PostgreSql",
                "--Ultra:ServicesConfiguration:MultiCustomerMode=false",
                "--Ultra:ServicesConfiguration:ServerPort=" + port,
                "--Ultra:ServicesConfiguration:ExTaskManager=https://localhost:1",
                "--Ultra:ServicesConfiguration:ControllerManager=https://localhost:" + ControllerManagerPort,
                "--Ultra:ServicesConfiguration:PushNotifications=" + Push.Address,
            });
            // IHost.Start returns only after the hosted services have started, so the categories
            // and types the start writes are in place before any test runs.
            Host.Start();

            // The client needs only the routing manager's address; it shares no configuration with
            // the host.
            var config = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
            {
                ["Ultra:ServicesConfiguration:RoutingManager"] = $"https://localhost:{port}",
            }).Build();
            var services = new ServiceCollection().AddLogging();
            services.AddSingleton(typeof(ILoggerAdapter<>), typeof(LoggerAdapter<>));
            services.AddUltraRoutingManagerClient(config);
            var provider = services.BuildServiceProvider();
            // Events and commands both go through the routing manager client, so a command meant
            // for the controller manager reaches it only through the host.
            Events = provider.GetRequiredService<IHardwareEventMessage>();
            Commands = provider.GetRequiredService<IControllerManager>();
        }

        public void Dispose()
        {
            // The host stops first, while the gRPC, SMTP and push servers it calls are still up.
            // Task.Wait with a timeout returns false rather than throwing, so a slow stop does not
            // block the rest.
            Host.StopAsync().Wait(TimeSpan.FromSeconds(10));
            Host.Dispose();
            controllerManagerServer.ShutdownAsync().Wait(TimeSpan.FromSeconds(10));
            Smtp.Stop();
            Push.DisposeAsync().AsTask().Wait(TimeSpan.FromSeconds(10));
        }
    }

    /// <summary>
    /// One fixture serves every test in the class, so the databases, mailbox and push queue are
    /// shared. Each test uses its own door number (701 to 708) and reads the latest id before it
    /// acts.
    /// </summary>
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
            // coalesce makes an empty events table give 0.
            int lastID = Convert.ToInt32(Scalar(RoutingManagerHostFixture.Log, "SELECT coalesce(max(id), 0) FROM events"));
            // Started before Send so the event cannot slip past the wait. lastID is the event mark
            // to wait past; int.MaxValue fills the alarm history mark, which this test does not
            // wait on.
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
        public async Task Send_ObjectWhoseAlternateTenantIsNull_StoresTheEvent()
        {
            // The event's one tenant gets a second, the object's alternate: a NULL one means none.
            Execute(RoutingManagerHostFixture.Net, "INSERT INTO objectalttenants(objectid, objecttypeid, alttenantid) VALUES (708, @t, NULL)", ("t", (int)ObjectType.DCDDoor));
            int lastID = Convert.ToInt32(Scalar(RoutingManagerHostFixture.Log, "SELECT coalesce(max(id), 0) FROM events"));
            var wait = fixture.Events.WaitMessage(1, lastID, int.MaxValue, TimeSpan.FromSeconds(20));

            await fixture.Events.Send(new HardwareEventMessage
            {
                CompanyID = 1, ObjectTypeID = ObjectType.DCDDoor, ObjectID = 708, ObjectName = "Door 708", HardwareTypeID = HardwareType.DCD,
                StateValueID = new EventStateValue.DCDDoor.DoorStatus(EventStateValue.DCDDoor.DoorStatus.ValueIDs.Open),
            });

            var answer = await wait;
            Assert.True(answer.EventID > lastID, "WaitMessage did not answer with the new event");
            Assert.Equal(708, Scalar(RoutingManagerHostFixture.Log, "SELECT objectid FROM events WHERE id = @id", ("id", answer.EventID)));
        }

        [Fact]
        public async Task SendCommandMessage_NotTheRoutingManagers_ReachesTheControllerManager()
        {
            await fixture.Commands.SendCommandMessage(new[]
            {
                new CommandMessage { CompanyID = 1, CommandID = HardwareCommands.Door_Unlock, ObjectID = 704, ObjectType = ObjectType.DCDDoor, HardwareType = HardwareType.DCD },
            });

            // Forwarding happens after SendCommandMessage returns, so the recorded commands are
            // polled every 50 ms for up to 10 s. ToArray takes a copy for each check.
            var until = DateTime.Now.AddSeconds(10);
            Func<GalleLin.Grpc.ControllerManager.CommandMessage, bool> unlock = c => c.ObjectID == 704 && c.CommandID == (int)HardwareCommands.Door_Unlock;
            while (!fixture.ControllerManager.Commands.ToArray().Any(unlock) && DateTime.Now < until)
                await Task.Delay(50);
            // Checked again after the loop, so a timeout fails here.
            Assert.Contains(fixture.ControllerManager.Commands.ToArray(), c => unlock(c));
        }

        [Fact]
        public void Start_FillsTheEventCategoriesAndTypes_InBothDatabases()
        {
            // The host's start wrote the categories and types the code defines into the shipped schema's
            // empty tables (the fixture writes none).
            int categories = Enum.GetValues<EventStateIDs>().Where(x => x != 0).Distinct().Count();
            foreach (var db in new[] { RoutingManagerHostFixture.Net, RoutingManagerHostFixture.Log })
                Assert.Equal(categories, Convert.ToInt32(Scalar(db, "SELECT count(DISTINCT id) FROM eventcategories")));
            // The object casts make the array (string, object)[] rather than (string, int)[].
            var rex = new[] { ("c", (object)(int)EventStateIDs.DCDDoorStatus), ("v", (object)(int)EventStateValue.DCDDoor.DoorStatus.ValueIDs.REXisActive) };
            Assert.NotNull(Scalar(RoutingManagerHostFixture.Net, "SELECT eventtext FROM eventtypes WHERE eventcategoryid = @c AND eventtypeid = @v", rex));
            // The log's eventtypes table names the type column eventid where the net database
            // names it eventtypeid.
            Assert.NotNull(Scalar(RoutingManagerHostFixture.Log, "SELECT eventtext FROM eventtypes WHERE eventcategoryid = @c AND eventid = @v", rex));
        }

        /// <summary>
        /// Waits through WaitMessage for an alarm history row after lastHistoryID; answers the id
        /// WaitMessage gave.
        /// </summary>
        private async Task<int> WaitAlarmHistory(int lastHistoryID)
        {
            var until = DateTime.Now.AddSeconds(20);
            var answer = new LastAlarmEvent();
            // Each WaitMessage waits at most 5 s. An answer that is not past lastHistoryID is
            // retried until 20 s have passed.
            while (answer.AlarmHistoryID <= lastHistoryID && DateTime.Now < until)
                answer = await fixture.Events.WaitMessage(1, int.MaxValue, lastHistoryID, TimeSpan.FromSeconds(5));
            Assert.True(answer.AlarmHistoryID > lastHistoryID, $"WaitMessage did not answer with a new alarm history id (got {answer.AlarmHistoryID})");
            return answer.AlarmHistoryID;
        }

        /// <summary>
        /// Sends the alarm's event (REX on a DCD door, or the given state) and waits through WaitMessage
        /// for the alarm's history row; answers the alarm's id.
        /// </summary>
        private async Task<int> RaiseAlarm(int doorID, Action<HardwareEventMessage> more = null,
            EventStateValue.DCDDoor.DoorStatus.ValueIDs state = EventStateValue.DCDDoor.DoorStatus.ValueIDs.REXisActive)
        {
            const string log = RoutingManagerHostFixture.Log;
            // The mark is read before Send, so any history row past it is newer than this call.
            int lastHistoryID = Convert.ToInt32(Scalar(log, "SELECT coalesce(max(id), 0) FROM alarmhistory"));
            var message = new HardwareEventMessage
            {
                CompanyID = 1, ObjectTypeID = ObjectType.DCDDoor, ObjectID = doorID, ObjectName = "Door", HardwareTypeID = HardwareType.DCD, Tenants = new List<int> { 1 },
                StateValueID = new EventStateValue.DCDDoor.DoorStatus(state),
            };
            // Runs after the defaults are set, so it can replace any of them.
            more?.Invoke(message);
            await fixture.Events.Send(message);
            int historyID = await WaitAlarmHistory(lastHistoryID);
            return Convert.ToInt32(Scalar(log, "SELECT alarmid FROM alarmhistory WHERE id = @id", ("id", historyID)));
        }

        [Fact]
        public async Task Send_EventDefinedAsAlarm_RaisesTheAlarm_AndEmailsTheRoutedOperator()
        {
            int alarmID = await RaiseAlarm(702);

            Assert.Equal(702, Scalar(RoutingManagerHostFixture.Log,
                "SELECT e.objectid FROM alarms a JOIN events e ON e.id = a.eventid WHERE a.alarmid = @id", ("id", alarmID)));
            Assert.Equal((int)AlarmState.Ready, Scalar(RoutingManagerHostFixture.Log, "SELECT alarmstate FROM alarms WHERE alarmid = @id", ("id", alarmID)));

            // Routed to operator 1: its e-mail reaches the SMTP server, the door's type named from the log's
            // object types.
            var until = DateTime.Now.AddSeconds(20);
            while (fixture.Smtp.ReceivedEmailCount == 0 && DateTime.Now < until)
                await Task.Delay(100);
            // Other tests also raise alarms routed to operator 1 through the same server, so mails
            // are filtered by subject and body. Take(1) lets Single pass when several match.
            var mail = Assert.Single(fixture.Smtp.ReceivedEmail.Where(m => m.Subject == "Millennium Ultra Alarm Message" && m.MessageParts[0].BodyData.Contains("Door")).Take(1));
            Assert.Equal("op@example.com", mail.ToAddresses[0].Address);
            Assert.Contains("Type Name: DCD Door", mail.MessageParts[0].BodyData);
        }

        [Fact]
        public async Task Send_EventWithACard_RaisesItsAlarm()
        {
            // A cardholder's card at the door: the card is checked for a threat level, the holder's
            // fields read, and the alarm raised.
            int alarmID = await RaiseAlarm(706, m =>
            {
                m.CardNumber = 4242; m.FacilityCode = 1;
                m.OriginTypeID = ObjectType.Cardholder; m.OriginID = 1; m.OriginName = "Anna Smith";
            });

            // The column comes back as a long, and a boxed int would not equal it, hence 4242L.
            Assert.Equal(4242L, Scalar(RoutingManagerHostFixture.Log,
                "SELECT e.encodedcardnumber FROM alarms a JOIN events e ON e.id = a.eventid WHERE a.alarmid = @id", ("id", alarmID)));
        }

        [Fact]
        public async Task AcknowledgeAndClear_ThroughCommandProcessor_UpdateTheAlarm_AndWakeWaitMessageWithTheNewHistoryID()
        {
            const string log = RoutingManagerHostFixture.Log;
            int alarmID = await RaiseAlarm(703);
            var until = DateTime.Now.AddSeconds(10);
            // Acknowledging waits until the alarm has reached Ready.
            while (!Equals(Scalar(log, "SELECT alarmstate FROM alarms WHERE alarmid = @id", ("id", alarmID)), (int)AlarmState.Ready) && DateTime.Now < until)
                await Task.Delay(100);
            string last = "SELECT max(id) FROM alarmhistory WHERE alarmid = @id";

            // One acknowledgement is all the template asks: the alarm turns Active, its comment kept, and
            // the waiting WaitMessage answers with the history row the acknowledgement made.
            int before = Convert.ToInt32(Scalar(log, last, ("id", alarmID)));
            var ack = new CommandMessage { CompanyID = 1, CommandID = HardwareCommands.AcknowledgeAlarm, ObjectID = alarmID };
            ack.AdditionalParameters[CommandMessage.AdditionalParametersEnum.Comment] = "seen";
            // Started before the command, so a WaitMessage is already waiting when the
            // acknowledgement writes its history row.
            var waited = WaitAlarmHistory(before);
            await fixture.Commands.SendCommandMessage(new[] { ack });
            int acked = await waited;
            // The answered id must be this alarm's newest history row.
            Assert.Equal(Scalar(log, last, ("id", alarmID)), acked);
            Assert.Equal((int)AlarmState.Active, Scalar(log, "SELECT alarmstate FROM alarms WHERE alarmid = @id", ("id", alarmID)));
            Assert.Contains("seen", (string)Scalar(log, "SELECT comments FROM alarms WHERE alarmid = @id", ("id", alarmID)));

            // Cleared (the template lets an active alarm clear): the same.
            waited = WaitAlarmHistory(acked);
            await fixture.Commands.SendCommandMessage(new[] { new CommandMessage { CompanyID = 1, CommandID = HardwareCommands.Alarm_Delete, ObjectID = alarmID } });
            int cleared = await waited;
            Assert.Equal(Scalar(log, last, ("id", alarmID)), cleared);
            Assert.Equal((int)AlarmState.Clear, Convert.ToInt32(Scalar(log, "SELECT alarmstateid FROM alarmhistory WHERE id = @id", ("id", cleared))));
        }

        private async Task<object> CurrentThreatLevel(ThreatLevel expected)
        {
            object current = null;
            // Polls every 100 ms for up to 20 s and returns the last value read, so a failed
            // assertion shows the level actually found.
            for (var until = DateTime.Now.AddSeconds(20); !Equals(current, (int)expected) && DateTime.Now < until; await Task.Delay(100))
                current = Scalar(RoutingManagerHostFixture.Net, "SELECT id FROM threatlevels WHERE iscurrent");
            return current;
        }

        [Fact]
        public async Task SetThreatLevel_ByAnOperator_ChangesTheCurrentLevel_AndAnAlarmsTriggerSwitchesIt()
        {
            var set = new CommandMessage { CompanyID = 1, CommandID = HardwareCommands.SetThreatLevel, SenderID = 1 };
            set.AdditionalParameters[CommandMessage.AdditionalParametersEnum.ThreatLevel] = (int)ThreatLevel.Blue;
            await fixture.Commands.SendCommandMessage(new[] { set });
            Assert.Equal((int)ThreatLevel.Blue, await CurrentThreatLevel(ThreatLevel.Blue));
            // count(*) returns a PostgreSQL bigint, hence 1L. Exactly one level may be current.
            Assert.Equal(1L, Scalar(RoutingManagerHostFixture.Net, "SELECT count(*) FROM threatlevels WHERE iscurrent"));

            // The alarm defined on a forced door carries a trigger to Orange.
            await RaiseAlarm(705, state: EventStateValue.DCDDoor.DoorStatus.ValueIDs.ForcedOpenWhileLocked);
            Assert.Equal((int)ThreatLevel.Orange, await CurrentThreatLevel(ThreatLevel.Orange));
        }

        [Fact]
        public async Task RoutedAlarm_BehindThePushGate_IsPushedToTheOperatorsDevice()
        {
            Execute(RoutingManagerHostFixture.Net, "INSERT INTO operatordevicetokens(operatorid, devicetoken, device) VALUES (1, 'device-1', 'phone')");
            int alarmID = await RaiseAlarm(707);
            Assert.Equal(1L, Scalar(RoutingManagerHostFixture.Log, "SELECT count(*) FROM routing WHERE alarmid = @id AND operatorid = 1", ("id", alarmID)));

            // Behind the PushNotifications licence gate (PushNotify.Notify), the routed alarm goes to its
            // operator as the notifier sends it: a PushItem for the operator, sent by the notifier.
            const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            // Picks the one method with that name and argument count; Single throws if none or
            // several match. Members are named by string, so renaming one in the service breaks
            // this test only at run time.
            object Call(object target, string name, params object[] args) =>
                target.GetType().GetMethods(any).Single(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(target, args);
            object Field(object target, string name) => target.GetType().GetField(name, any).GetValue(target);
            object company = Call(fixture.Host.Services.GetRequiredService<IEventProcessor>(), "GetCustomerEventProcessor", 1);
            object alarms = Call(company, "GetAlarmProcessor");
            object alarm = Call(alarms, "GetActiveAlarm", alarmID);
            object notifier = Field(alarms, "pushNotify");
            // PushItem is found by name and built through a constructor that may be non-public,
            // with three fields read from the notifier.
            object item = Activator.CreateInstance(typeof(EventProcessor).Assembly.GetType("GalleLin.Services.RoutingManager.PushItem"), any, null,
                new[] { Field(notifier, "_LoggerFactory"), Field(notifier, "_EventProcessor"), Field(notifier, "_ServiceProvider") }, null);
            Call(item, "Init", 1, alarm);
            // Send returns a Task, which is awaited through the cast.
            await (Task)Call(item, "Send", notifier);

            // Waits up to 10 s for the push to arrive.
            Assert.True(fixture.Push.Pushes.TryTake(out var push, TimeSpan.FromSeconds(10)), "the push server got no push");
            Assert.Equal("device-1", push.DeviceToken);
            Assert.Equal("Alarm", push.Title);
            Assert.Equal(alarmID.ToString(), push.Data["AlarmID"]);
            Assert.Equal("DCD Door", push.Data["ObjectTypeName"]);
        }
    }
}
