using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Tests.ControllerManager;
using Grpc.Core;
using LanlatoHub;
using PelvoMex;
using PelvoMex.PDUs;
using Xunit;

// The controller manager host keeps its holder, settings and queue files in statics and files
// beside the tests: two host fixtures (ControllerManager, Lanlato) must not run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GalleLin.Tests.Lanlato
{
    /// <summary>
    /// The Lanlato communicator (GalleLin.Communicators.LanlatoCommunicator) behind the controller manager (CommunicatorJobFixture). Its
    /// TLS server listens on the port of the company's Lanlato configuration with the embedded
    /// ACU.p12 (no certificate configured).
    /// </summary>
    public sealed class LanlatoJobFixture : CommunicatorJobFixture
    {
        public const int LockID = 0x2A;
        public int LanlatoPort { get; } = TestDatabase.FreePort();

        protected override string Prefix => "lanlatotest ";
        protected override HardwareType HardwareType => HardwareType.Lanlato;

        protected override async Task PrepareAsync(string net)
        {
            await Execute(net, "INSERT INTO lanlatoconfiguration (name, value) VALUES ('ServerIP', '127.0.0.1'), ('ServerPort', @p0), ('ServerEncryption', 'True'), ('DefaultTenant', '3')", LanlatoPort.ToString());
            await Execute(net, "INSERT INTO lanlatolocks (id, name, deviceid) VALUES (@p0, 'Front door', '000000000000000000002A00')", LockID);
        }
    }

    /// <summary>The routing manager's HardwareEventMessageService end: records every event sent to it.</summary>
    public sealed class RecordingRoutingManager : GalleLin.Grpc.HardwareEventMessageService.HardwareEventMessageService.HardwareEventMessageServiceBase
    {
        public readonly ConcurrentQueue<GalleLin.Grpc.HardwareEventMessageService.HardwareEventMessage> Events = new();

        public override Task<Google.Protobuf.WellKnownTypes.Empty> Send(GalleLin.Grpc.HardwareEventMessageService.HardwareEventMessage request, ServerCallContext context)
        {
            Events.Enqueue(request);
            return Task.FromResult(new Google.Protobuf.WellKnownTypes.Empty());
        }

        /// <summary>Serves this end on loopback TLS at the port, with the TLS pair the services embed (GalleLin.UltraRoutingManager's).</summary>
        public Server Serve(int port)
        {
            string Resource(string name)
            {
                using var reader = new StreamReader(typeof(UltraRoutingManager.GrpcServer).Assembly.GetManifestResourceStream("GalleLin.UltraRoutingManager." + name));
                return reader.ReadToEnd();
            }
            var server = new Server
            {
                Ports = { new ServerPort("localhost", port, new SslServerCredentials(new[] { new KeyCertificatePair(Resource("cert.server.crt"), Resource("cert.server.key")) })) },
                Services = { GalleLin.Grpc.HardwareEventMessageService.HardwareEventMessageService.BindService(this) },
            };
            server.Start();
            return server;
        }
    }

    public class LanlatoJobTests : IClassFixture<LanlatoJobFixture>
    {
        private readonly LanlatoJobFixture fixture;

        public LanlatoJobTests(LanlatoJobFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public async Task Unlock_over_grpc_reaches_the_hub_as_a_door_opening_command_and_its_door_state_comes_back_as_an_event()
        {
            await using var hub = new Hub(LanlatoJobFixture.LockID);
            await hub.ConnectAsync(fixture.LanlatoPort);
            await hub.Announced.WaitAsync(TimeSpan.FromSeconds(10));

            await fixture.Send(HardwareCommands.ClearLock, ObjectType.HardwareLock, LanlatoJobFixture.LockID);

            PDU command = null;
            while (command == null && hub.Received.TryTake(out var pdu, TimeSpan.FromSeconds(15)))
                if (pdu.PDUID == PDUID.DoorOpeningCommand)
                    command = pdu;
            Assert.NotNull(command);
            var expected = PDUFactory.Instance.CreateDoorOpeningCommand("00002A");
            expected.Build();
            Assert.Equal(expected.Data, command.Data);

            var doorState = await fixture.EventAsync(e => e.StateValueID?.StateID == (int)EventStateIDs.LanlatoDoorStateNotification);
            Assert.NotNull(doorState);
            Assert.Equal(LanlatoJobFixture.LockID, doorState.ObjectID);
            Assert.Equal("Front door", doorState.ObjectName);
            Assert.EndsWith(".DOORSTATE_OPEN", doorState.StateValueID.Value);
            Assert.Equal((int)HardwareType.Lanlato, doorState.HardwareTypeID);
        }

        [Fact]
        public async Task Synchronize_stores_the_hubs_device_list_adding_the_hub_and_a_new_lock_and_updating_the_known_one()
        {
            await using var hub = new Hub(LanlatoJobFixture.LockID);
            hub.Locks.Add("00002B");
            await hub.ConnectAsync(fixture.LanlatoPort);
            await hub.Announced.WaitAsync(TimeSpan.FromSeconds(10));

            await fixture.Send(HardwareCommands.Synchronize, ObjectType.Communicator, 0);

            var net = "lanlatotest MillenniumNet";
            for (var i = 0; i < 200 && TestDatabase.Scalar(net, "SELECT count(*) FROM lanlatolocks WHERE id = 43") is 0L; i++)
                await Task.Delay(100);
            // The hub (group 000001) added under its id, the new lock added on it in the default tenant,
            // the known lock's device id and MAC updated (its name kept).
            Assert.Equal("000001", TestDatabase.Scalar(net, "SELECT deviceid FROM lanlatohubs WHERE id = 1"));
            Assert.Equal("00002B|1|0A0B0C0D0E00002B|3", TestDatabase.Scalar(net, "SELECT name || '|' || controllerid || '|' || macaddress || '|' || tenantid FROM lanlatolocks WHERE id = 43"));
            Assert.Equal("Front door|00002A|0A0B0C0D0E00002A", TestDatabase.Scalar(net, "SELECT name || '|' || deviceid || '|' || macaddress FROM lanlatolocks WHERE id = @p0", ("p0", (object)LanlatoJobFixture.LockID)));
        }
    }
}
