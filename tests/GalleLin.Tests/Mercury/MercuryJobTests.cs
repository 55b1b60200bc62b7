using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Mercury;
using GalleLin.Communicators.MercuryCommunicator;
using GalleLin.Tests.ControllerManager;
using MercuryScpDriver;
using Xunit;
using DoorControl = GalleLin.Common.EventStateValue.MercuryDoor.ControlStatus.ValueIDs;
using DoorSecurityMode = GalleLin.Common.EventStateValue.MercuryDoor.SecurityMode.ValueIDs;
using DownloadStatus = GalleLin.Common.EventStateValue.MercuryController.DownloadStatus.ValueIDs;
using OutputControl = GalleLin.Common.EventStateValue.MercuryOutput.ControlStatus.ValueIDs;
using OutputStatus = GalleLin.Common.EventStateValue.MercuryOutput.OutputStatus.ValueIDs;

namespace GalleLin.Tests.Mercury
{
    /// <summary>
    /// The Mercury communicator (GalleLin.Communicators.MercuryCommunicator) behind the controller manager, driving the SCP driver
    /// stand-in (stubs/MercuryScpDriver), which keeps the simulated controller and answers from the
    /// commands it gets. The company database holds one online controller (SCP 1) with one output
    /// on control point 3, one door with its in reader, which GalleLin.Communicators.MercuryCommunicator numbers in its device map (the
    /// first free reader number, ACR 0), and one input, numbered when its configuration is
    /// downloaded (the first free input number, monitor point 0).
    /// </summary>
    public sealed class MercuryJobFixture : CommunicatorJobFixture
    {
        public const int ControllerID = 1, OutputID = 21, ControlPoint = 3, DoorID = 31, Acr = 0, InputID = 41, MonitorPoint = 0, SupervisedInputID = 42;
        public const short SupervisedInputNumber = 3;
        public const short PulseDuration = 5;
        public const string Net = "mercurytest MillenniumNet";

        protected override string Prefix => "mercurytest ";
        protected override HardwareType HardwareType => HardwareType.Mercury;

        protected override async Task PrepareAsync(string net)
        {
            // The communicator shares the driver the host has loaded, as it would the native one.
            ScpDriver.Received();
            await Execute(net, "INSERT INTO mercurycontrollers (id, name, online, typeid, address, timezoneid, username, password, ipaddress, ipport) VALUES (@p0, 'Panel', true, 1, 0, 'UTC', 'admin', 'pass', '127.0.0.1', 3001)", ControllerID);
            await Execute(net, "INSERT INTO mercuryoutputs (id, name, controllerid, mrmodelid, channel, sio, number, pulsetype, pulseduration) VALUES (@p0, 'Siren', @p1, 82, 0, 0, 1, 0, @p2)", OutputID, ControllerID, PulseDuration);
            await Execute(net, "INSERT INTO mercurydevicemap (controllerid, objectid, devicetype, devicenumber, mrmodelid, channel, sio, number) VALUES (@p0, @p1, 5, @p2, 82, 0, 0, 1), (@p0, @p1, 240, @p2, 0, 0, 0, -1)", ControllerID, OutputID, ControlPoint);
            await Execute(net, "INSERT INTO mercuryreaders (id, name, controllerid, mrmodelid, channel, sio, number) VALUES (32, 'Entrance in', @p0, 82, 0, 0, 0)", ControllerID);
            await Execute(net, "INSERT INTO mercurydoors (id, name, controllerid, mrmodelid, channel, sio, number, unlocktime, inreaderid) VALUES (@p0, 'Entrance', @p1, 82, 0, 0, 0, 5, 32)", DoorID, ControllerID);
            await Execute(net, "INSERT INTO mercuryinputs (id, name, controllerid, mrmodelid, channel, sio, number) VALUES (@p0, 'Motion', @p1, 82, 0, 0, 2)", InputID, ControllerID);
            await Execute(net, "INSERT INTO mercuryinputs (id, name, controllerid, mrmodelid, channel, sio, number, isopen, issupervised) VALUES (@p0, 'Door contact', @p1, 82, 0, 0, @p2, false, true)", SupervisedInputID, ControllerID, SupervisedInputNumber);
        }
    }

    public class MercuryJobTests : IClassFixture<MercuryJobFixture>
    {
        private readonly MercuryJobFixture fixture;

        public MercuryJobTests(MercuryJobFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>The control point command GalleLin.Communicators.MercuryCommunicator builds for the output (CC_CP_CTL), as the driver gets its record.</summary>
        private static byte[] ControlPointCommand(CPCommandType command)
        {
            var cmnd = new SCP_CMND { command = CommandType.ControlPointCmnd };
            cmnd.cu.cp_ctl = new CC_CP_CTL { scp_number = MercuryJobFixture.ControllerID, cp_number = MercuryJobFixture.ControlPoint, command = command, on_time = MercuryJobFixture.PulseDuration };
            return MemoryMarshal.AsBytes(MemoryMarshal.CreateSpan(ref cmnd, 1)).Slice(4).ToArray();
        }

        /// <summary>The reader-mode command GalleLin.Communicators.MercuryCommunicator builds for a door unlock (CC_ACR_MODE, Unlock), as the driver gets its record.</summary>
        private static byte[] AcrModeCommand(ACRMode mode)
        {
            var cmnd = new SCP_CMND { command = CommandType.ACRCmnd };
            cmnd.cu.acr_mode = new CC_ACR_MODE { scp_number = MercuryJobFixture.ControllerID, acr_number = MercuryJobFixture.Acr, acr_mode = mode };
            return MemoryMarshal.AsBytes(MemoryMarshal.CreateSpan(ref cmnd, 1)).Slice(4).ToArray();
        }

        /// <summary>The monitor point mask GalleLin.Communicators.MercuryCommunicator builds for an input shunt (CC_MP_MASK, set), as the driver gets its record.</summary>
        private static byte[] ShuntCommand()
        {
            var cmnd = new SCP_CMND { command = CommandType.MonitorPointMaskCtrl };
            cmnd.cu.mp_mask = new CC_MP_MASK { scp_number = MercuryJobFixture.ControllerID, mp_number = MercuryJobFixture.MonitorPoint, set_clear = 1 };
            return MemoryMarshal.AsBytes(MemoryMarshal.CreateSpan(ref cmnd, 1)).Slice(4).ToArray();
        }

        private async Task<ReceivedCommand> CommandAsync(byte[] record, CommandType type = CommandType.ControlPointCmnd)
        {
            for (var i = 0; i < 200; i++)
            {
                var found = ScpDriver.Received().FirstOrDefault(c => c.Command == (int)type && c.Record.SequenceEqual(record));
                if (found != null)
                    return found;
                await Task.Delay(100);
            }
            return null;
        }

        [Fact]
        public async Task Output_activate_over_grpc_reaches_the_driver_as_the_control_point_command_and_the_controllers_transaction_comes_back_as_an_event()
        {
            await fixture.Send(HardwareCommands.Output_Activate, ObjectType.MercuryOutput, MercuryJobFixture.OutputID);

            var command = await CommandAsync(ControlPointCommand(CPCommandType.Activate));
            Assert.NotNull(command);
            Assert.Equal(MercuryJobFixture.ControllerID, command.Scp);
            // The controller's acknowledgement of the command's sequence number finishes it.
            Assert.NotNull(await fixture.EventAsync(e => e.ObjectID == MercuryJobFixture.OutputID && e.StateValueID.Value.EndsWith("." + OutputControl.Executed_Activate)));
            // Its change-of-state transaction for control point 3 is the output's state.
            var state = await fixture.EventAsync(e => e.ObjectID == MercuryJobFixture.OutputID && e.StateValueID.Value.EndsWith("." + OutputStatus.Latched));
            Assert.NotNull(state);
            Assert.Equal((int)ObjectType.MercuryOutput, state.ObjectTypeID);
            Assert.Equal((int)HardwareType.Mercury, state.HardwareTypeID);
        }

        [Fact]
        public async Task A_control_point_released_to_secure_maps_to_the_outputs_normal_state()
        {
            await fixture.Send(HardwareCommands.Output_DeActivate, ObjectType.MercuryOutput, MercuryJobFixture.OutputID);

            Assert.NotNull(await CommandAsync(ControlPointCommand(CPCommandType.Deactivate)));
            Assert.NotNull(await fixture.EventAsync(e => e.ObjectID == MercuryJobFixture.OutputID && e.StateValueID.Value.EndsWith("." + OutputStatus.Normal)));
        }

        [Fact]
        public async Task Door_unlock_over_grpc_reaches_the_driver_as_the_reader_mode_command_and_comes_back_as_the_doors_events()
        {
            await fixture.Send(HardwareCommands.Door_Unlock, ObjectType.MercuryDoor, MercuryJobFixture.DoorID);

            var command = await CommandAsync(AcrModeCommand(ACRMode.Unlock), CommandType.ACRCmnd);
            Assert.NotNull(command);
            Assert.Equal(MercuryJobFixture.ControllerID, command.Scp);
            // The controller's acknowledgement finishes the command as the door's Unlocked.
            var unlocked = await fixture.EventAsync(e => e.ObjectID == MercuryJobFixture.DoorID && e.StateValueID.Value == typeof(DoorControl).FullName + "." + DoorControl.Unlocked);
            Assert.NotNull(unlocked);
            Assert.Equal((int)ObjectType.MercuryDoor, unlocked.ObjectTypeID);
            // Its reader-mode transaction for ACR 0 is the door's security mode.
            Assert.NotNull(await fixture.EventAsync(e => e.ObjectID == MercuryJobFixture.DoorID && e.StateValueID.Value.StartsWith(typeof(DoorSecurityMode).FullName + ".")));
        }

        /// <summary>
        /// A FENRIVEX momentary unlock of the door for a card whose access level holds the door (as the
        /// client stores a door: Door, Mercury) unlocks it: the driver's momentary unlock completes the grant.
        /// </summary>
        [Fact]
        public async Task A_fenrivex_momentary_for_a_card_with_access_unlocks_the_door()
        {
            var (_, card) = fixture.CardWithAccessTo(MercuryJobFixture.DoorID);
            var command = new CommandMessage { CompanyID = MercuryJobFixture.CompanyID, CommandID = HardwareCommands.FENRIVEX_Momentary, ObjectType = ObjectType.MercuryDoor, ObjectID = MercuryJobFixture.DoorID, HardwareType = HardwareType.Mercury };
            command.AdditionalParameters.Add(CommandMessage.AdditionalParametersEnum.CardID, card);
            command.AdditionalParameters.Add(CommandMessage.AdditionalParametersEnum.AclLocationId, 0);
            await fixture.Client.SendCommandMessage(new[] { command });

            Assert.NotNull(await fixture.EventAsync(e => e.ObjectID == MercuryJobFixture.DoorID && e.StateValueID.Value == typeof(DoorControl).FullName + "." + DoorControl.FenrivexGrantComplete));
        }

        [Fact]
        public async Task A_controller_download_ends_completed_and_a_shunt_on_a_configured_input_reaches_its_monitor_point()
        {
            // The download detaches and re-creates the controller's channel; the detach's reply dies with the old channel.
            await fixture.Send(HardwareCommands.Download, ObjectType.MercuryController, MercuryJobFixture.ControllerID);
            Assert.NotNull(await fixture.EventAsync(e => e.ObjectID == MercuryJobFixture.ControllerID && e.StateValueID.Value == typeof(DownloadStatus).FullName + "." + DownloadStatus.Completed));
            Assert.DoesNotContain(fixture.RoutingManager.Events, e => e.StateValueID.Value == typeof(DownloadStatus).FullName + "." + DownloadStatus.Failed);

            await fixture.Send(HardwareCommands.Download_Configuration, ObjectType.MercuryInput, MercuryJobFixture.InputID);
            await fixture.Send(HardwareCommands.Input_Shunt, ObjectType.MercuryInput, MercuryJobFixture.InputID);
            Assert.NotNull(await CommandAsync(ShuntCommand(), CommandType.MonitorPointMaskCtrl));
        }

        [Fact]
        public async Task A_supervised_normally_closed_input_is_configured_normally_closed()
        {
            await fixture.Send(HardwareCommands.Download_Configuration, ObjectType.MercuryInput, MercuryJobFixture.SupervisedInputID);

            CC_IP? configuration = null;
            for (var i = 0; i < 200 && configuration == null; i++)
            {
                configuration = ScpDriver.Received().Where(c => c.Command == (int)CommandType.InputCfg)
                    .Select(c => (CC_IP?)MemoryMarshal.Read<CC_IP>(c.Record))
                    .FirstOrDefault(ip => ip.Value.input == MercuryJobFixture.SupervisedInputNumber);
                if (configuration == null)
                    await Task.Delay(100);
            }
            Assert.NotNull(configuration);
            Assert.Equal(InputIcvtNum.NormallyClosed, configuration.Value.icvt_num);
        }

        [Fact]
        public async Task A_door_download_sends_the_doors_access_control_reader_record()
        {
            await fixture.Send(HardwareCommands.Download, ObjectType.MercuryDoor, MercuryJobFixture.DoorID);

            Assert.NotNull(await fixture.EventAsync(e => e.ObjectID == MercuryJobFixture.DoorID && e.StateValueID.Value == typeof(DownloadStatus).FullName + "." + DownloadStatus.Downloaded));
            Assert.Contains(ScpDriver.Received(), c => c.Command == (int)CommandType.AccessControlReaderCfg);
        }

        /// <summary>
        /// An access level holding a door group (as the client stores one: Group) gives the group's
        /// member door its time period: the level's record sets the door's ACR slot to the period's number.
        /// </summary>
        [Fact]
        public async Task An_access_levels_door_group_gives_its_member_doors_the_time_period()
        {
            const int level = 61, group = 62, timePeriod = 63, levelNumber = 2, periodNumber = 6;
            await TestDatabase.ExecuteAsync(MercuryJobFixture.Net, "INSERT INTO accesslevelobjects (accesslevelid, objectid, objecttypeid, hardwaretypeid, timeperiodid) VALUES (@p0, @p1, @p2, @p3, @p4)",
                level, group, (int)AccessLevelObjectType.Group, (int)HardwareType.None, timePeriod);
            await TestDatabase.ExecuteAsync(MercuryJobFixture.Net, "INSERT INTO groupobjects (groupid, objectid, hardwaretypeid, objecttypeid) VALUES (@p0, @p1, @p2, @p3)",
                group, MercuryJobFixture.DoorID, (int)HardwareType.MercuryCoreLib, (int)ObjectType.MercuryDoor);
            await TestDatabase.ExecuteAsync(MercuryJobFixture.Net, "INSERT INTO mercurydevicemap (controllerid, objectid, devicetype, devicenumber) VALUES (@p0, @p1, 140, @p2), (@p0, @p3, 170, @p4)",
                MercuryJobFixture.ControllerID, level, levelNumber, timePeriod, periodNumber);

            try
            {
                // The controller's access-level command downloads its access levels.
                await fixture.Send(HardwareCommands.Removed, ObjectType.AccessLevel, 0);

                CC_ALVL? record = null;
                for (var i = 0; i < 200 && record == null; i++)
                {
                    record = ScpDriver.Received().Where(c => c.Command == (int)CommandType.AccessLevelCfg)
                        .Select(c => (CC_ALVL?)MemoryMarshal.Read<CC_ALVL>(c.Record))
                        .FirstOrDefault(l => l.Value.alvl_number == levelNumber);
                    if (record == null)
                        await Task.Delay(100);
                }
                Assert.NotNull(record);
                Assert.Equal(periodNumber, record.Value.tz.FixedElementField);
            }
            finally
            {
                // The period is in no time-period table: a later door download would fail on it.
                await TestDatabase.ExecuteAsync(MercuryJobFixture.Net, "DELETE FROM mercurydevicemap WHERE devicetype IN (140, 170)");
            }
        }

        /// <summary>An occupancy reset of a region (sent to the controllers as ObjectID 0) reaches the driver as its area command.</summary>
        [Fact]
        public async Task A_region_occupancy_reset_reaches_the_driver_as_the_area_command()
        {
            await fixture.Send(HardwareCommands.Region_Reset_Count, ObjectType.AreaInfo, 0);

            await ExTaskJobHost.WaitUntil(() => ScpDriver.Received().Any(c => c.Command == (int)CommandType.AreaCtrl && MemoryMarshal.Read<CC_AREA_CTL>(c.Record).command == AreaCommand.SetOccupancy));
        }

        /// <summary>
        /// A paired door (in and out reader) downloaded when every other reader number of the controller
        /// is taken fails: nothing is sent to reader number -1.
        /// </summary>
        [Fact]
        public async Task A_paired_door_with_no_free_reader_number_sends_nothing_to_reader_minus_one()
        {
            const int door = 33, inReader = 34, outReader = 35;
            var net = MercuryJobFixture.Net;
            await TestDatabase.ExecuteAsync(net, "INSERT INTO mercuryreaders (id, name, controllerid, mrmodelid, channel, sio, number) VALUES (@p0, 'Hall in', @p2, 82, 0, 0, 1), (@p1, 'Hall out', @p2, 82, 0, 0, 2)", inReader, outReader, MercuryJobFixture.ControllerID);
            await TestDatabase.ExecuteAsync(net, "INSERT INTO mercurydoors (id, name, controllerid, mrmodelid, channel, sio, number, unlocktime, inreaderid, outreaderid) VALUES (@p0, 'Hall', @p1, 82, 0, 0, 1, 5, @p2, @p3)", door, MercuryJobFixture.ControllerID, inReader, outReader);
            // The hall door has reader number 1; the numbers 2-511 are held by other doors' spare slots.
            await TestDatabase.ExecuteAsync(net, "INSERT INTO mercurydevicemap (controllerid, objectid, devicetype, devicenumber, mrmodelid, channel, sio, number) VALUES (@p0, @p1, 2, 1, 82, 0, 0, 1);"
                + "INSERT INTO mercurydevicemap (controllerid, objectid, devicetype, devicenumber, mrmodelid, channel, sio, number) SELECT @p0, 10000 + n, 2, n, 0, -1, -1, -1 FROM generate_series(2, 511) n", MercuryJobFixture.ControllerID, door);
            try
            {
                await fixture.Send(HardwareCommands.Download, ObjectType.MercuryDoor, door);

                // The doors' part of the download fails: the hall door's reader pair has no number.
                Assert.NotNull(await fixture.EventAsync(e => e.ObjectID == MercuryJobFixture.ControllerID && e.StateValueID.Value == typeof(DownloadStatus).FullName + "." + DownloadStatus.Failed_Doors));
                var readers = ScpDriver.Received().Where(c => c.Command == (int)CommandType.AccessControlReaderCfg).Select(c => MemoryMarshal.Read<CC_ACR>(c.Record));
                Assert.DoesNotContain(readers, r => r.acr_number < 0 || (r.access_cfg == AccessCfg.Master && r.pair_acr_number < 0));
                Assert.DoesNotContain(ScpDriver.Received(), c => c.Command == (int)CommandType.ACRCmnd && MemoryMarshal.Read<CC_ACR_MODE>(c.Record).acr_number < 0);
            }
            finally
            {
                await TestDatabase.ExecuteAsync(net, "DELETE FROM mercurydevicemap WHERE objectid IN (@p0, @p1, @p2) AND devicetype IN (2, 3) OR objectid >= 10000; DELETE FROM mercurydoors WHERE id = @p0; DELETE FROM mercuryreaders WHERE id IN (@p1, @p2)", door, inReader, outReader);
            }
        }
    }
}
