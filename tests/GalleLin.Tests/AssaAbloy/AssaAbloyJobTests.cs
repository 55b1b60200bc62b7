using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AssaAbloyDsr;
using GalleLin.Common;
using GalleLin.Tests.ControllerManager;
using Xunit;
using GrpcEvent = GalleLin.Grpc.HardwareEventMessageService.HardwareEventMessage;
using Management = GalleLin.AssaAbloyWrapper.Management;
using AccessControl = GalleLin.AssaAbloyWrapper.AccessControl;
using DsrCallback = GalleLin.AssaAbloyWrapper.DsrCallback;

namespace GalleLin.Tests.AssaAbloy
{
    /// <summary>
    /// The AssaAbloy communicator (003) behind the controller manager (CommunicatorJobFixture), with
    /// a stand-in DSR on loopback (stubs/AssaAbloyDsr) knowing one access point. The company
    /// database holds one controller at the stand-in's address, its reader on that access point
    /// with door 5, and door 6 mapped to an access point the DSR does not know. The communicator's
    /// callback host listens on the address its settings file (beside the module) names.
    /// </summary>
    public sealed class AssaAbloyJobFixture : CommunicatorJobFixture
    {
        public const int ControllerID = 1, ReaderID = 7, DoorID = 5, UnknownDoorID = 6;
        public static readonly string AccessPointID = "5d0c9b3e-7a41-4c2e-9f6b-2b7d1e0a4c11";
        public static readonly string UnknownAccessPointID = "9e1f0a2b-3c4d-4e5f-8a9b-0c1d2e3f4a5b";
        public Dsr Dsr { get; private set; }
        private static readonly string SettingsFile = Path.Combine(AppContext.BaseDirectory, "AssaAbloyCommunicatorSettings.json");

        protected override string Prefix => "assaabloytest ";
        protected override HardwareType HardwareType => HardwareType.AssaAbloy;

        protected override async Task PrepareAsync(string net)
        {
            Dsr = await StartDsrOnShortPort(new Management.AccessPoint { id = AccessPointID, serialNumber = "SN-7", online = true, confirmed = true });
            await Execute(net, $"INSERT INTO assaabloycontrollers (id, name, online, ipaddress, ipport, pollperiod) VALUES ({ControllerID}, 'DSR', true, '127.0.0.1', @p0, 30)", (short)Dsr.Port);
            await Execute(net, $"INSERT INTO assaabloyreaders (id, name, controllerid, address, serialnumber) VALUES ({ReaderID}, 'Reader', {ControllerID}, @p0, 'SN-7')", Guid.Parse(AccessPointID));
            await Execute(net, $"INSERT INTO assaabloydoors (id, name, controllerid, readerid) VALUES ({DoorID}, 'Door', {ControllerID}, {ReaderID}), ({UnknownDoorID}, 'Gone', {ControllerID}, 0)");
            await Execute(net, $"INSERT INTO assaabloydevicemap (controllerid, id, type, address) VALUES ({ControllerID}, {ReaderID}, {(int)ObjectType.AssaAbloyReader}, @p0), ({ControllerID}, {DoorID}, {(int)ObjectType.AssaAbloyDoor}, @p0)", Guid.Parse(AccessPointID));
            await Execute(net, $"INSERT INTO assaabloydevicemap (controllerid, id, type, address) VALUES ({ControllerID}, {UnknownDoorID}, {(int)ObjectType.AssaAbloyDoor}, @p0)", Guid.Parse(UnknownAccessPointID));

            // The communicator's settings (AssaAbloyCommunicatorSettings.json beside the module):
            // where its callback host listens and the URL it registers with the DSR.
            var callbackPort = TestDatabase.FreePort();
            File.WriteAllText(SettingsFile, $"{{ \"CallbackBindingAddress\": \"http://127.0.0.1:{callbackPort}\", \"CallbackHostName\": \"http://127.0.0.1:{callbackPort}/DsrCallback\" }}");
        }

        /// <summary>The controller is online once it has registered its callback with the DSR.</summary>
        protected override async Task StartedAsync() =>
            Assert.NotNull(await EventAsync(e => e.ObjectTypeID == (int)ObjectType.AssaAbloyController && e.StateValueID?.StateID == (int)EventStateIDs.AssaAbloyControllerCommunicationStatus && e.StateValueID.Value.EndsWith(".Online")));

        public override async Task DisposeAsync()
        {
            await base.DisposeAsync();
            await Dsr.DisposeAsync();
            File.Delete(SettingsFile);
        }

        /// <summary>The stand-in on a free port that fits the controller's smallint ipport column.</summary>
        private static async Task<Dsr> StartDsrOnShortPort(params Management.AccessPoint[] accessPoints)
        {
            for (var port = 20000 + Random.Shared.Next(10000); ; port++)
            {
                var dsr = new Dsr(port, accessPoints);
                try
                {
                    await dsr.StartAsync();
                    return dsr;
                }
                catch (IOException)
                {
                    await dsr.DisposeAsync();
                }
            }
        }
    }

    public class AssaAbloyJobTests : IClassFixture<AssaAbloyJobFixture>
    {
        private readonly AssaAbloyJobFixture fixture;

        public AssaAbloyJobTests(AssaAbloyJobFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public async Task Unlock_over_grpc_becomes_the_dsr_unlock_call_and_a_dsr_access_event_becomes_a_door_event()
        {
            await fixture.Send(HardwareCommands.Door_Unlock, ObjectType.AssaAbloyDoor, AssaAbloyJobFixture.DoorID);

            var completed = await fixture.EventAsync(e => e.ObjectID == AssaAbloyJobFixture.DoorID && e.StateValueID?.StateID == (int)EventStateIDs.AssaAbloyDoorControlStatus && e.StateValueID.Value.EndsWith(".UnlockCompleted"));
            Assert.NotNull(completed);
            Assert.Contains("unlock " + AssaAbloyJobFixture.AccessPointID, fixture.Dsr.Calls);

            // The DSR reports a card granted at the access point (credential padded with 'f').
            await fixture.Dsr.NewEventAsync(new DsrCallback.LogEntry
            {
                origin = new DsrCallback.LogOrigin { originId = AssaAbloyJobFixture.AccessPointID, logOriginType = AccessControl.LogOriginType.LOGORIGINTYPE_ALARM },
                family = AccessControl.LogFamily.ACCESS,
                code = AccessControl.LogCode.LogCodeAccessGranted,
                timeStamp = DateTime.Now,
                logData = new[]
                {
                    new DsrCallback.LogData { name = "primaryCredential", value = new DsrCallback.LogDataType { stringValue = "4711ffff" } },
                    new DsrCallback.LogData { name = "primaryCredentialType", value = new DsrCallback.LogDataType { stringValue = "FIELDTYPE_CARD" } },
                },
            });

            var granted = await fixture.EventAsync(e => e.StateValueID?.StateID == (int)EventStateIDs.AssaAbloyDoorAccessStatus && e.StateValueID.Value.EndsWith(".AccessGranted"));
            Assert.NotNull(granted);
            Assert.Equal(AssaAbloyJobFixture.DoorID, granted.ObjectID);
            Assert.Equal((int)ObjectType.AssaAbloyDoor, granted.ObjectTypeID);
            Assert.Equal(4711, granted.CardNumber);
            Assert.Equal((int)HardwareType.AssaAbloy, granted.HardwareTypeID);
        }

        [Fact]
        public async Task A_dsr_fault_on_a_door_command_is_reported_as_the_commands_error_state()
        {
            await fixture.Send(HardwareCommands.Door_Lock, ObjectType.AssaAbloyDoor, AssaAbloyJobFixture.UnknownDoorID);

            var error = await fixture.EventAsync(e => e.ObjectID == AssaAbloyJobFixture.UnknownDoorID && e.StateValueID?.StateID == (int)EventStateIDs.AssaAbloyDoorControlStatus && e.StateValueID.Value.EndsWith(".LockError"));
            Assert.NotNull(error);
            Assert.Contains("lock " + AssaAbloyJobFixture.UnknownAccessPointID, fixture.Dsr.Calls);
            Assert.Contains("Unknown access point", error.AdditionalInfo);
            Assert.DoesNotContain(fixture.RoutingManager.Events, e => e.ObjectID == AssaAbloyJobFixture.UnknownDoorID && e.StateValueID?.Value?.EndsWith(".LockCompleted") == true);
        }

        [Fact]
        public async Task A_door_download_whose_door_the_dsr_fails_ends_in_DownloadError_with_the_doors_error_not_DownloadCompleted()
        {
            // The door (changed since its last download) goes to its lock as deviceSpecificCommand,
            // which the DSR stand-in does not serve.
            await fixture.Send(HardwareCommands.Updated, ObjectType.AssaAbloyDoor, AssaAbloyJobFixture.DoorID);

            bool IsDownloadStatus(GrpcEvent e, string value) =>
                e.ObjectID == AssaAbloyJobFixture.ControllerID && e.StateValueID?.StateID == (int)EventStateIDs.AssaAbloyControllerDownloadStatus && e.StateValueID.Value.EndsWith(value);
            var doorError = $"Door.Modify(): Controller {AssaAbloyJobFixture.ControllerID}, Door {AssaAbloyJobFixture.DoorID}, Name Door, Error No operation found";
            var result = await fixture.EventAsync(e => (IsDownloadStatus(e, ".DownloadError") && e.AdditionalInfo?.Contains(doorError) == true) || IsDownloadStatus(e, ".DownloadCompleted"));
            Assert.NotNull(result);
            Assert.EndsWith(".DownloadError", result.StateValueID.Value);
        }

        [Fact]
        public async Task Access_point_modes_the_dsr_notifies_become_door_lock_states()
        {
            // DSR lock modes PASSAGE, LOCKDOWN and NORMAL, notified in turn for the door's reader.
            foreach (var mode in new[] { "PASSAGE", "LOCKDOWN", "NORMAL" })
                await fixture.Dsr.NotifyUpdatedAsync(new DsrCallback.AccessPoint
                {
                    id = AssaAbloyJobFixture.AccessPointID,
                    online = true,
                    accessPointAttributes = new[] { new DsrCallback.AccessPointAttributeValue { name = DsrCallback.AccessPointAttribute.LOCK_STATUS, Value = mode } },
                });

            bool IsLockState(GrpcEvent e) => e.ObjectID == AssaAbloyJobFixture.DoorID && e.StateValueID?.StateID == (int)EventStateIDs.AssaAbloyDoorLockStatus;
            Assert.NotNull(await fixture.EventAsync(e => IsLockState(e) && e.StateValueID.Value.EndsWith(".Locked")));
            var states = fixture.RoutingManager.Events.Where(IsLockState).Select(e => e.StateValueID.Value.Substring(e.StateValueID.Value.LastIndexOf('.') + 1));
            Assert.Equal(new[] { "Unlocked", "Lockdown", "Locked" }, states);
        }
    }
}
