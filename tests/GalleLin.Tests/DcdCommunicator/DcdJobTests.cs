using System;
using System.Linq;
using System.Numerics;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using DcdDevice;
using GalleLin.Common;
using GalleLin.DataProvider.Interfaces;
using GalleLin.Tests.ControllerManager;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace GalleLin.Tests.DcdCommunicator
{
    /// <summary>
    /// The DCD communicator (GalleLin.Communicators.DcdCommunicator) behind the controller manager (CommunicatorJobFixture), with a
    /// stand-in DCD site on loopback (stubs/DcdDevice). The company database holds one online site
    /// at the stand-in's port and one door mapped to it, whose Wiegand reader takes the site's card
    /// format (34 bits: 8 of facility, 24 of card) in its first slot; a door just added (configured
    /// and mapped, not yet downloaded), a door just changed (the same) and a door just removed (its
    /// map row offline, not yet downloaded); a floor removed from the site (its map row deleted, on
    /// relay 2 of the first elevator board).
    /// </summary>
    public sealed class DcdJobFixture : CommunicatorJobFixture
    {
        public const int SiteID = 1, DoorID = 5, AddedDoorID = 6, ChangedDoorID = 7, RemovedDoorID = 8, RemovedFloorID = 21, CardFormatID = 2;
        public const ushort SiteAddress = 7;
        public const byte DoorAddress = 3, AddedDoorAddress = 4, ChangedDoorAddress = 5, RemovedDoorAddress = 9, RemovedFloorRelay = 2;
        public const int SiteBoard = 127;
        public DcdDeviceStub Device { get; } = DeviceOnShortPort();

        protected override string Prefix => "dcdtest ";
        protected override HardwareType HardwareType => HardwareType.DCD;

        protected override async Task PrepareAsync(string net)
        {
            await Execute(net, $"INSERT INTO dcdsites (id, address, sortid, name, hwoptions, timeout, controllertohost, ipaddress, ipport, online, timezoneid, daylightsavingenabled, useencryption) VALUES ({SiteID}, {SiteAddress}, 1, 'Site', 0, 5000, false, '127.0.0.1', @p0, true, 'UTC', false, false)", (short)Device.Port);
            // The door (its own owner) and the site itself, which the site reports as board 127.
            await Execute(net, $"INSERT INTO dcddevicemap (objectid, deviceaddr, controllerid, controlleraddr, objecttypeid, stateid, name) VALUES ({DoorID}, {DoorAddress}, {SiteID}, {SiteAddress}, {(int)ObjectType.DCDDoor}, 0, @p0), ({SiteID}, {SiteBoard}, {SiteID}, {SiteAddress}, {(int)ObjectType.DCDSite}, 0, 'Site')", "Door");
            await Execute(net, $"INSERT INTO dcddoors (id, name, controllerid, address, readertype) VALUES ({DoorID}, 'Door', {SiteID}, {DoorAddress}, {(int)GalleLin.Common.DCD.ReaderType.Wiegand}), ({AddedDoorID}, 'Added door', {SiteID}, {AddedDoorAddress}, 0), ({ChangedDoorID}, 'Changed door', {SiteID}, {ChangedDoorAddress}, 0)");
            await Execute(net, $"INSERT INTO cardformats (id, name, cardtypeid) VALUES ({CardFormatID}, 'DCD 34', {(int)CardFormatType.Wiegand}); SELECT dcdcardformats_modify({CardFormatID}, 8::smallint, 24::smallint, @p0); INSERT INTO dcddoorcardformats VALUES ({DoorID}, {CardFormatID}, 1)", "e" + new string('E', 16) + new string('O', 16) + "o");
            await Execute(net, $"INSERT INTO dcddevicemap (objectid, deviceaddr, controllerid, controlleraddr, objecttypeid, stateid, dateupdate, name) VALUES ({AddedDoorID}, {AddedDoorAddress}, {SiteID}, {SiteAddress}, {(int)ObjectType.DCDDoor}, 0, now(), 'Added door'), ({ChangedDoorID}, {ChangedDoorAddress}, {SiteID}, {SiteAddress}, {(int)ObjectType.DCDDoor}, 0, now(), 'Changed door'), ({RemovedDoorID}, {RemovedDoorAddress}, {SiteID}, {SiteAddress}, {(int)ObjectType.DCDDoor}, 2, now(), 'Removed door')");
            await Execute(net, $"INSERT INTO dcddevicemap (objectid, deviceaddr, controllerid, controlleraddr, owneraddr, objecttypeid, stateid, dateupdate, name) VALUES ({RemovedFloorID}, {RemovedFloorRelay}, {SiteID}, {SiteAddress}, 0, {(int)ObjectType.DCDFloor}, 3, now(), 'Removed floor')");
        }

        /// <summary>Commands go only to an online site: waits for the driver to report the stand-in online.</summary>
        protected override async Task StartedAsync()
        {
            var online = typeof(EventStateValue.DCDSite.CommunicationStatus.ValueIDs).FullName + "." + EventStateValue.DCDSite.CommunicationStatus.ValueIDs.Online;
            await EventAsync(e => e.StateValueID?.Value == online);
        }

        public override async Task DisposeAsync()
        {
            await base.DisposeAsync();
            Device.Dispose();
        }

        /// <summary>The stand-in on a free port that fits the site's smallint ipport column.</summary>
        private static DcdDeviceStub DeviceOnShortPort()
        {
            for (var port = 20000 + Random.Shared.Next(10000); ; port++)
            {
                try { return new DcdDeviceStub(port); }
                catch (SocketException) { }
            }
        }
    }

    public class DcdJobTests : IClassFixture<DcdJobFixture>
    {
        private static readonly Assembly Driver = typeof(GalleLin.Communicators.DcdCommunicator.DcdCommunicator).Assembly;
        private readonly DcdJobFixture fixture;

        public DcdJobTests(DcdJobFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// The frame GalleLin.Communicators.DcdCommunicator's driver builds with the named packet for the door: a primary-relay unlock
        /// (OVERRIDE, 24 hours), a remote unlock pulse (REMOTEUNLOCK) or an antipassback forgive (FORGIVE).
        /// </summary>
        private static byte[] DoorFrame(string name)
        {
            var type = Driver.GetType("GalleLin.Communicators.DcdCommunicator.Driver." + name);
            var cmd = Activator.CreateInstance(type, true);
            type.GetField("wSiteNumber").SetValue(cmd, DcdJobFixture.SiteAddress);
            type.GetField("bDeviceNumber").SetValue(cmd, DcdJobFixture.DoorAddress);
            if (name == "OVERRIDE")
            {
                type.GetField("bMode").SetValue(cmd, Enum.Parse(type.GetNestedType("OverrideMode"), "Unlocked"));
                type.GetField("bHours").SetValue(cmd, (byte)24);
            }
            return Buffer(cmd);
        }

        private static byte[] Buffer(object cmd)
        {
            var packet = cmd.GetType().GetMethod("GetRequestPacket").Invoke(cmd, null);
            return (byte[])packet.GetType().GetProperty("Buffer").GetValue(packet);
        }

        /// <summary>
        /// The frame GalleLin.Communicators.DcdCommunicator's driver builds to give the site a card for the door at all times (SITEDUPDATEUSER,
        /// time zone 0): its full number in the reader's first Wiegand format.
        /// </summary>
        private static byte[] CardFrame(long fullCardNumber)
        {
            var type = Driver.GetType("GalleLin.Communicators.DcdCommunicator.Driver.SITEDUPDATEUSER");
            var cmd = Activator.CreateInstance(type, true);
            type.GetField("wSiteNumber").SetValue(cmd, DcdJobFixture.SiteAddress);
            ((bool[])type.GetField("DoorMap").GetValue(cmd))[DcdJobFixture.DoorAddress] = true;
            var suc = type.GetField("suc").GetValue(cmd);
            var signifier = suc.GetType().GetField("bSignifier");
            signifier.SetValue(suc, Enum.Parse(signifier.FieldType, "Wiegand1"));
            suc.GetType().GetField("FullCardNumber").SetValue(suc, new BigInteger(fullCardNumber));
            type.GetField("suc").SetValue(cmd, suc);
            return Buffer(cmd);
        }

        /// <summary>Whether the site gets the frame: the driver polls it all the time, so the frame is looked for among the others, up to a deadline.</summary>
        private bool SiteGets(byte[] expected)
        {
            for (var until = DateTime.UtcNow.AddSeconds(20); DateTime.UtcNow < until;)
                if (fixture.Device.Requests.TryTake(out var frame, 500) && frame.SequenceEqual(expected))
                    return true;
            return false;
        }

        [Fact]
        public async Task Door_unlock_over_grpc_reaches_the_site_as_the_drivers_override_frame_and_a_site_event_comes_back()
        {
            await fixture.Send(HardwareCommands.Door_Unlock, ObjectType.DCDDoor, DcdJobFixture.DoorID);

            Assert.True(SiteGets(DoorFrame("OVERRIDE")));

            // The site's tamper goes into its history; the driver's next history poll reads it.
            fixture.Device.QueueHistory(DcdJobFixture.SiteAddress, 0 /* H_TAMPER */, DateTime.UtcNow, DcdJobFixture.SiteBoard);
            var tamper = typeof(EventStateValue.DCDSite.TamperStatus.ValueIDs).FullName + "." + EventStateValue.DCDSite.TamperStatus.ValueIDs.Alarm;
            var received = await fixture.EventAsync(e => e.StateValueID?.Value == tamper);
            Assert.NotNull(received);
            Assert.Equal((int)ObjectType.DCDSite, received.ObjectTypeID);
            Assert.Equal(DcdJobFixture.SiteID, received.ObjectID);
            Assert.Equal(DcdJobFixture.CompanyID, received.CompanyID);
        }

        /// <summary>
        /// The door screen's Momentary and Forgive Antipassback buttons, as GalleLin.Ultra sends them (aliases of
        /// the door's Door_Momentary and Door_Forgive_APB): the site gets the pulse and the forgive.
        /// </summary>
        [Fact]
        public async Task The_door_screens_momentary_and_forgive_antipassback_reach_the_site_as_the_pulse_and_forgive_frames()
        {
            await fixture.Send(HardwareCommands.Momentary, ObjectType.DCDDoor, DcdJobFixture.DoorID);
            Assert.True(SiteGets(DoorFrame("REMOTEUNLOCK")));
            await fixture.Send(HardwareCommands.ForgiveAntipassback, ObjectType.DCDDoor, DcdJobFixture.DoorID);
            Assert.True(SiteGets(DoorFrame("FORGIVE")));
        }

        [Fact]
        public async Task A_tamper_and_a_request_to_exit_of_a_door_board_reach_the_routing_manager_as_the_doors_events()
        {
            // Boards 0-99 of a site are its door-controller boards; the door stands on board 3.
            fixture.Device.QueueHistory(DcdJobFixture.SiteAddress, 0 /* H_TAMPER */, DateTime.UtcNow, DcdJobFixture.DoorAddress);
            var tamper = typeof(EventStateValue.DCDDoor.TamperStatus.ValueIDs).FullName + "." + EventStateValue.DCDDoor.TamperStatus.ValueIDs.Alarm;
            var received = await fixture.EventAsync(e => e.StateValueID?.Value == tamper);

            Assert.NotNull(received);
            Assert.Equal((int)ObjectType.DCDDoor, received.ObjectTypeID);
            Assert.Equal(DcdJobFixture.DoorID, received.ObjectID);
            Assert.Equal(DcdJobFixture.CompanyID, received.CompanyID);
            Assert.Equal((int)HardwareType.DCD, received.HardwareTypeID);

            // A request-to-exit on the same board, read by the next history poll.
            fixture.Device.QueueHistory(DcdJobFixture.SiteAddress, 0xE /* H_REQUESTTOEXIT */, DateTime.UtcNow, DcdJobFixture.DoorAddress);
            var rex = typeof(EventStateValue.DCDDoor.DoorStatus.ValueIDs).FullName + "." + EventStateValue.DCDDoor.DoorStatus.ValueIDs.REXisActive;
            received = await fixture.EventAsync(e => e.StateValueID?.Value == rex);

            Assert.NotNull(received);
            Assert.Equal((int)ObjectType.DCDDoor, received.ObjectTypeID);
            Assert.Equal(DcdJobFixture.DoorID, received.ObjectID);
        }

        /// <summary>
        /// A FENRIVEX open-door for the door, as the scheduler's FENRIVEXActions builds it and sends it
        /// over gRPC, for a card whose access level holds the door at all times: the site gets the
        /// door's remote unlock and the routing manager the cardholder's access at the door.
        /// </summary>
        [Fact]
        public async Task A_fenrivex_open_door_for_a_card_with_access_unlocks_the_door_and_reports_the_access()
        {
            var (cardholder, card) = fixture.CardWithAccessTo(DcdJobFixture.DoorID);

            var command = new CommandMessage { CommandID = HardwareCommands.OpenDoorFENRIVEX, HardwareType = ObjectType.DCDDoor.ObjectType2HardwareType(), ObjectID = DcdJobFixture.DoorID, ObjectType = ObjectType.DCDDoor, CompanyID = DcdJobFixture.CompanyID };
            command.AdditionalParameters.Add(CommandMessage.AdditionalParametersEnum.CardsWithAccessIDs, new int[] { card });
            command.AdditionalParameters.Add(CommandMessage.AdditionalParametersEnum.CardholderID3, cardholder);
            await fixture.Client.SendCommandMessage(new[] { command });

            Assert.True(SiteGets(DoorFrame("REMOTEUNLOCK")));
            var access = typeof(EventStateValue.Cardholder.AccessStatus.ValueIDs).FullName + "." + EventStateValue.Cardholder.AccessStatus.ValueIDs.DCAA_Access;
            var received = await fixture.EventAsync(e => e.StateValueID?.Value == access && e.ObjectID == cardholder);
            Assert.NotNull(received);
            Assert.Equal((int)ObjectType.Cardholder, received.ObjectTypeID);
            Assert.Equal(DcdJobFixture.DoorID, received.OriginID);
        }

        /// <summary>
        /// The site's event is named as the routing manager names it (GalleLin.Services.RoutingManager RMMillenniumNet.GetObjectName,
        /// from DCDSites_GetList), and of the commands the site's start queues (UpdateAll), whose
        /// handlers set no state value, no event reaches the routing manager without one (GalleLin.Services.RoutingManager reads
        /// each event's state).
        /// </summary>
        [Fact]
        public async Task The_sites_event_is_named_from_the_site_list_and_its_start_sends_no_event_without_a_state()
        {
            var online = typeof(EventStateValue.DCDSite.CommunicationStatus.ValueIDs).FullName + "." + EventStateValue.DCDSite.CommunicationStatus.ValueIDs.Online;
            var received = await fixture.EventAsync(e => e.StateValueID?.Value == online);
            using var scope = fixture.Services.CreateScope();
            var net = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
            net.ChangeDatabase("dcdtest MillenniumNet");
            var names = Activator.CreateInstance(typeof(GalleLin.Services.RoutingManager.EventProcessor).Assembly.GetType("GalleLin.Services.RoutingManager.RMMillenniumNet"), net);
            Assert.Equal("Site", names.GetType().GetMethod("GetObjectName").Invoke(names, new object[] { received.ObjectID, (ObjectType)received.ObjectTypeID }));

            Assert.Null(await fixture.EventAsync(e => e.StateValueID == null));
        }

        /// <summary>
        /// A card of the site's format whose access level holds the door as the client stores it
        /// (Door of DCD): the door's download (GalleLin.Communicators.DcdCommunicator's older card download, as unlicensed) gives the
        /// site the card for the door.
        /// </summary>
        [Fact]
        public async Task A_door_download_gives_the_site_a_card_whose_access_level_holds_the_door()
        {
            var (_, card) = fixture.CardWithAccessTo(DcdJobFixture.DoorID);
            TestDatabase.Execute("dcdtest MillenniumNet", "UPDATE cards SET cardformat = @f WHERE id = @c", ("f", DcdJobFixture.CardFormatID), ("c", card));

            await fixture.Send(HardwareCommands.FullDownload, ObjectType.DCDDoor, DcdJobFixture.DoorID);

            // Facility 1 above the 24 bits of card 930001.
            Assert.True(SiteGets(CardFrame((1L << 24) + 930001)));
        }

        [Fact]
        public async Task A_door_download_over_grpc_stores_the_added_door_as_downloaded_and_drops_the_removed_door_from_the_map()
        {
            await fixture.Send(HardwareCommands.FullDownload, ObjectType.DCDDoor, DcdJobFixture.AddedDoorID);

            var net = "dcdtest MillenniumNet";
            object downloaded = null, removed = 1L;
            for (var until = DateTime.UtcNow.AddSeconds(30); DateTime.UtcNow < until && (downloaded is null or DBNull || !Equals(removed, 0L)); await Task.Delay(200))
            {
                downloaded = TestDatabase.Scalar(net, $"SELECT datedownload FROM dcddevicemap WHERE objectid = {DcdJobFixture.AddedDoorID} AND objecttypeid = {(int)ObjectType.DCDDoor}");
                removed = TestDatabase.Scalar(net, $"SELECT count(*) FROM dcddevicemap WHERE objectid = {DcdJobFixture.RemovedDoorID}");
            }
            Assert.IsType<DateTime>(downloaded);
            Assert.Equal(0L, removed);
        }

        /// <summary>A door's DownloadDoor for a changed door sends the door and stores it as downloaded.</summary>
        [Fact]
        public async Task A_door_download_command_for_a_changed_door_sends_it_and_stores_it_as_downloaded()
        {
            await fixture.Send(HardwareCommands.DownloadDoor, ObjectType.DCDDoor, DcdJobFixture.ChangedDoorID);

            object downloaded = null;
            for (var until = DateTime.UtcNow.AddSeconds(30); DateTime.UtcNow < until && downloaded is null or DBNull; await Task.Delay(200))
                downloaded = TestDatabase.Scalar("dcdtest MillenniumNet", $"SELECT datedownload FROM dcddevicemap WHERE objectid = {DcdJobFixture.ChangedDoorID} AND objecttypeid = {(int)ObjectType.DCDDoor}");
            Assert.IsType<DateTime>(downloaded);
        }

        /// <summary>
        /// A floor download clears the removed floor's own relay (ECU 0, relay 2: access point 86)
        /// to no time zone, not another access point's.
        /// </summary>
        [Fact]
        public async Task A_floor_download_clears_the_relay_of_the_removed_floor()
        {
            var type = Driver.GetType("GalleLin.Communicators.DcdCommunicator.Driver.SENDACCESSPOINTRELAYS");
            var cmd = Activator.CreateInstance(type, new object[] { null });
            type.GetField("wSiteNumber").SetValue(cmd, DcdJobFixture.SiteAddress);
            type.GetField("bAccessPointNumber").SetValue(cmd, (byte)(99 - 16 + 1 + DcdJobFixture.RemovedFloorRelay));
            type.GetField("bTimezone1").SetValue(cmd, (byte)0xff);
            type.GetField("bTimezone2").SetValue(cmd, (byte)0xff);
            type.GetField("bElevatorRelay").SetValue(cmd, true);

            await fixture.Send(HardwareCommands.FULL_DOWNLOAD_DATA, ObjectType.DCDFloor, 0);

            Assert.True(SiteGets(Buffer(cmd)));
        }
    }
}
