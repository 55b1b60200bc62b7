/*
 * Runs the MellaTor external task inside a test host, feeds it licence-plate notifications from a
 * recognition-server stub, and checks the events and commands that reach a gRPC server built here
 * in place of the routing manager. The fixture seeds the CCTV settings, two cameras and a car
 * cardholder. It then starts that gRPC server with the embedded certificate, starts the host
 * pointed at the stub and the server, and starts the task only after that. xUnit shares one
 * fixture instance across the class, so every test sees the same stream, recorded events and
 * recorded commands. The tests wait with timeouts instead of relying on ordering between them.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Tests.Lanlato;
using GalleLin.Tests.Scheduler;
using Grpc.Core;
using RecognitionServer;
using Xunit;

namespace GalleLin.Tests.MellaTor
{
    /// <summary>
    /// The MellaTor ExTask (GalleLin.ExTasks.MellaTor) behind the licence gate in the external-task manager (ExTaskJobHost),
    /// with the recognition servers' stand-in (stubs/RecognitionServer) named by the host's settings, and
    /// the routing manager's end (events and commands) held here. A camera with a door (DCD door 7), and
    /// at the company a car (vehicle cardholder) with a card.
    /// </summary>
    public sealed class MellaTorJobFixture : IAsyncLifetime
    {
        /// <summary>
        /// The tests compare events and commands against these values; CompanyID is only compared
        /// against here and is never written by this fixture.
        /// </summary>
        public const int CompanyID = 1, CameraID = 5, TenantID = 3, GateCameraID = 6, DoorID = 7;
        public const string CompanyNameUnique = "company-one";
        public RecognitionServerStub Recognition { get; } = new RecognitionServerStub();
        public ExTaskJobHost Host { get; } = new ExTaskJobHost("mellatortest_");
        /// <summary>
        /// This is the same object bound as the event service below, so events the task sends to
        /// that server are the ones the tests read.
        /// </summary>
        public RecordingRoutingManager RoutingManager => Host.RoutingManager;
        /// <summary>
        /// Records the controller-manager calls the task makes; only the door test expects an
        /// entry.
        /// </summary>
        public RecordingControllerManager Commands { get; } = new RecordingControllerManager();
        private Server routingManager;

        public async Task InitializeAsync()
        {
            var net = Host.Net;
            // The databases must exist before the inserts below can run.
            await Host.CreateDatabasesAsync(new[] { "net*.sql" }, Array.Empty<string>());
            // Licence-plate notifications on (MGI_CCTVOnline, MGI_LPRCompanyNameUnique); face
            // notifications asked for too (UseFaceRecognition, the notification collection).
            await TestDatabase.ExecuteAsync(net, "INSERT INTO cctvsettings (name, value) VALUES ('OnLine', 'true'), ('MGI_CCTVOnline', 'true'), ('MGI_LPRCompanyNameUnique', @p0), ('UseFaceRecognition', 'true'), ('RALNERIXNotificationServerCollection', 'collection-one')", CompanyNameUnique);
            await TestDatabase.ExecuteAsync(net, $"INSERT INTO cctvcameras (id, name, cctvtype, tenantid) VALUES ({CameraID}, @p0, 0, {TenantID})", "Gate camera");
            // Camera 6 carries door 7 as a DCD door, and camera 5 has no door. Cardholder 40 is a
            // Car whose employeeid "KL789M" is the plate the door test sends.
            await TestDatabase.ExecuteAsync(net, $@"INSERT INTO cctvcameras (id, name, cctvtype, tenantid, doorid, doorobjecttypeid) VALUES ({GateCameraID}, 'Car park camera', 0, {TenantID}, {DoorID}, {(int)ObjectType.DCDDoor});
                INSERT INTO cardholders (id, lastname, employeeid, cardholdertype) VALUES (40, 'Van', 'KL789M', {(int)CardholderType.Car});
                INSERT INTO cards (id, cardholderid, cardnumber, encodedcardnumber) VALUES (41, 40, 1, 789)");
            // The routing manager's end, events and commands, named after the host's own.
            int port = TestDatabase.FreePort();
            routingManager = new Server
            {
                Ports = { new ServerPort("localhost", port, new SslServerCredentials(new[] { new KeyCertificatePair(Resource("cert.server.crt"), Resource("cert.server.key")) })) },
                Services = { GalleLin.Grpc.HardwareEventMessageService.HardwareEventMessageService.BindService(RoutingManager), GalleLin.Grpc.ControllerManager.ControllerManager.BindService(Commands) },
            };
            // The server is started before StartHostAsync so the host can reach the routing
            // manager once it runs.
            routingManager.Start();
            // Face and licence-plate recognition both point at the same stub address.
            await Host.StartHostAsync("--Ultra:ServicesConfiguration:FaceRecognitionServer=" + Recognition.Address, "--Ultra:ServicesConfiguration:LPRServer=" + Recognition.Address,
                "--Ultra:ServicesConfiguration:RoutingManager=https://localhost:" + port);
            await Host.StartBehindTheGateAsync(ExTaskType.MellaTor);
        }

        /// <summary>
        /// The host goes first, so the task stops using the stub and the server before they shut
        /// down.
        /// </summary>
        public async Task DisposeAsync()
        {
            await Host.DisposeAsync();
            await Recognition.DisposeAsync();
            await routingManager.ShutdownAsync();
        }

        private static string Resource(string name)
        {
            // The resource name gets the "GalleLin.UltraRoutingManager." prefix. An unknown name
            // yields a null stream, and StreamReader then throws ArgumentNullException.
            using var reader = new StreamReader(typeof(UltraRoutingManager.GrpcServer).Assembly.GetManifestResourceStream("GalleLin.UltraRoutingManager." + name));
            return reader.ReadToEnd();
        }
    }

    public class MellaTorJobTests : IClassFixture<MellaTorJobFixture>
    {
        private readonly MellaTorJobFixture fixture;

        public MellaTorJobTests(MellaTorJobFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// SpinUntil polls for up to 30 s and returns false on timeout, which lets the assert fail
        /// with a message instead of hanging.
        /// </summary>
        private bool LprStreamOpen() => SpinWait.SpinUntil(() => fixture.Recognition.LprConnected.Count > 0, TimeSpan.FromSeconds(30));

        /// <summary>
        /// Events are matched only by AdditionalInfo equal to the plate text, within 15 s.
        /// </summary>
        private Task<GalleLin.Grpc.HardwareEventMessageService.HardwareEventMessage> WaitForPlate(string plate) =>
            fixture.Host.WaitEvent(e => e.AdditionalInfo == plate, TimeSpan.FromSeconds(15));

        [Fact]
        public async Task Plate_notification_from_the_recognition_server_reaches_the_routing_manager_as_a_camera_event()
        {
            // The module connects with the company's unique name from its CCTV settings.
            Assert.True(LprStreamOpen(), "no licence-plate stream connected");
            // The snapshot's first entry is the earliest connection, whose identity must be the
            // seeded unique company name.
            Assert.Equal(MellaTorJobFixture.CompanyNameUnique, fixture.Recognition.LprConnected.ToArray().First());

            await fixture.Recognition.SendPlateAsync(MellaTorJobFixture.CameraID, "AB123C");

            var plate = await WaitForPlate("AB123C");
            Assert.NotNull(plate);
            Assert.Equal(MellaTorJobFixture.CompanyID, plate.CompanyID);
            Assert.Equal((int)ObjectType.Camera, plate.ObjectTypeID);
            Assert.Equal(MellaTorJobFixture.CameraID, plate.ObjectID);
            Assert.Equal("Gate camera", plate.ObjectName);
            Assert.Equal((int)EventStateIDs.MellaTorEvent, plate.StateValueID.StateID);
            // Only the suffix of the state value is fixed here; its prefix is not checked.
            Assert.EndsWith(".LPRevent", plate.StateValueID.Value);
            Assert.Equal(new[] { MellaTorJobFixture.TenantID }, plate.Tenants);
            // Face notifications need the licence's CCTV_FaceId feature: the unlicensed company's
            // module never opened the face stream although its settings ask for it.
            Assert.Empty(fixture.Recognition.FaceConnected);
        }

        [Fact]
        public async Task Plate_from_a_camera_the_company_does_not_have_is_dropped()
        {
            Assert.True(LprStreamOpen(), "no licence-plate stream connected");

            // Camera 99 is not in cctvcameras. CD456E is sent after it, so waiting for CD456E's
            // event plus one more second gives the earlier plate time to show up if it were
            // forwarded.
            await fixture.Recognition.SendPlateAsync(99, "ZZ999Z");
            await fixture.Recognition.SendPlateAsync(MellaTorJobFixture.CameraID, "CD456E");

            Assert.NotNull(await WaitForPlate("CD456E"));
            await Task.Delay(1000);
            Assert.DoesNotContain(fixture.RoutingManager.Events, e => e.AdditionalInfo == "ZZ999Z");
        }

        [Fact]
        public async Task Known_plate_at_a_camera_with_a_door_sends_the_door_the_cars_display_command()
        {
            Assert.True(LprStreamOpen(), "no licence-plate stream connected");

            // A plate the company has no car for first: its event only.
            await fixture.Recognition.SendPlateAsync(MellaTorJobFixture.GateCameraID, "QQ000Q");
            await fixture.Recognition.SendPlateAsync(MellaTorJobFixture.GateCameraID, "KL789M");

            Assert.NotNull(await WaitForPlate("QQ000Q"));
            Assert.NotNull(await WaitForPlate("KL789M"));
            Assert.True(SpinWait.SpinUntil(() => fixture.Commands.Commands.ToArray().Any(), TimeSpan.FromSeconds(15)), "no command sent");
            // Single shows that QQ000Q sent no command; only KL789M matches a car cardholder.
            var command = Assert.Single(fixture.Commands.Commands.ToArray());
            Assert.Equal((int)HardwareCommands.DisplayMessage, command.CommandID);
            Assert.Equal(MellaTorJobFixture.DoorID, command.ObjectID);
            Assert.Equal((int)ObjectType.DCDDoor, command.ObjectType);
            Assert.Equal(MellaTorJobFixture.CompanyID, command.CompanyID);
        }
    }
}
