using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AssaAbloyDsr;
using GalleLin.Common;
using GalleLin.Tests.ControllerManager;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using GrpcEvent = GalleLin.Grpc.HardwareEventMessageService.HardwareEventMessage;
using Management = GalleLin.AssaAbloyWrapper.Management;
using AccessControl = GalleLin.AssaAbloyWrapper.AccessControl;
using DsrCallback = GalleLin.AssaAbloyWrapper.DsrCallback;
using Communicator = GalleLin.Communicators.AssaAbloyCommunicator.AssaAbloyCommunicator;

namespace GalleLin.Tests.AssaAbloy
{
    /// <summary>
    /// The AssaAbloy communicator (GalleLin.Communicators.AssaAbloyCommunicator) behind the controller manager (CommunicatorJobFixture), with
    /// two stand-in DSRs on loopback (stubs/AssaAbloyDsr) knowing one access point each. The company
    /// database holds a controller at each stand-in's address: controller 1 with its reader on its
    /// DSR's access point and door 5, controller 2 with door 6 and its reader mapped to an access
    /// point its DSR does not know. The communicator's callback host listens on the address its
    /// settings file (beside the module) names.
    /// </summary>
    public sealed class AssaAbloyJobFixture : CommunicatorJobFixture
    {
        /// <summary>
        /// Door 5 and door 6 are what the door commands target; controller 2 is meant to fail,
        /// because its reader and door are mapped to UnknownAccessPointID.
        /// </summary>
        public const int ControllerID = 1, ReaderID = 7, DoorID = 5, OtherControllerID = 2, OtherReaderID = 8, UnknownDoorID = 6;
        /// <summary>
        /// CardNumber goes into smallint columns through a short cast, so it must stay below 32768;
        /// 4711 is also the number the access test expects to read back from the credential
        /// "4711ffff".
        /// </summary>
        public const int TimePeriodID = 20, TimePeriodItemID = 21, AccessLevelID = 30, CardID = 41, CardNumber = 4711;
        /// <summary>
        /// Stored as a Guid in the readers table and the device map, so it must parse as one.
        /// </summary>
        public static readonly string AccessPointID = "5d0c9b3e-7a41-4c2e-9f6b-2b7d1e0a4c11";
        public static readonly string UnknownAccessPointID = "9e1f0a2b-3c4d-4e5f-8a9b-0c1d2e3f4a5b";
        public Dsr Dsr { get; private set; }
        public Dsr OtherDsr { get; private set; }
        /// <summary>
        /// The settings file is written in PrepareAsync and deleted in DisposeAsync.
        /// </summary>
        private static readonly string SettingsFile = Path.Combine(OutputOf("GalleLin.UltraControllerManager"), "communicatordlls", "AssaAbloyCommunicatorSettings.json");

        /// <summary>
        /// NetDatabase appends MillenniumNet to this prefix to name the database the tests write
        /// to.
        /// </summary>
        protected override string Prefix => "assaabloytest ";
        protected override HardwareType HardwareType => HardwareType.AssaAbloy;

        protected override async Task PrepareAsync(string net)
        {
            Dsr = await StartDsrOnShortPort(new Management.AccessPoint { id = AccessPointID, serialNumber = "SN-7", online = true, confirmed = true });
            // @p0 is the port as short to match the smallint ipport column; a port above 32767
            // would wrap to a negative value.
            await Execute(net, $"INSERT INTO assaabloycontrollers (id, name, online, ipaddress, ipport, pollperiod) VALUES ({ControllerID}, 'DSR', true, '127.0.0.1', @p0, 30)", (short)Dsr.Port);
            await Execute(net, $"INSERT INTO assaabloyreaders (id, name, controllerid, address, serialnumber) VALUES ({ReaderID}, 'Reader', {ControllerID}, @p0, 'SN-7')", Guid.Parse(AccessPointID));
            await Execute(net, $"INSERT INTO assaabloydoors (id, name, controllerid, readerid) VALUES ({DoorID}, 'Door', {ControllerID}, {ReaderID})");
            // Reader 7 and door 5 map to the same address, so a DSR event at AccessPointID
            // resolves to door 5 and a command on door 5 goes to AccessPointID.
            await Execute(net, $"INSERT INTO assaabloydevicemap (controllerid, id, type, address) VALUES ({ControllerID}, {ReaderID}, {(int)ObjectType.AssaAbloyReader}, @p0), ({ControllerID}, {DoorID}, {(int)ObjectType.AssaAbloyDoor}, @p0)", Guid.Parse(AccessPointID));

            OtherDsr = await StartDsrOnShortPort(new Management.AccessPoint { id = Guid.NewGuid().ToString(), serialNumber = "SN-9", online = true, confirmed = true });
            await Execute(net, $"INSERT INTO assaabloycontrollers (id, name, online, ipaddress, ipport, pollperiod) VALUES ({OtherControllerID}, 'Other DSR', true, '127.0.0.1', @p0, 30)", (short)OtherDsr.Port);
            await Execute(net, $"INSERT INTO assaabloyreaders (id, name, controllerid, address, serialnumber) VALUES ({OtherReaderID}, 'Gone reader', {OtherControllerID}, @p0, 'SN-8')", Guid.Parse(UnknownAccessPointID));
            await Execute(net, $"INSERT INTO assaabloydoors (id, name, controllerid, readerid) VALUES ({UnknownDoorID}, 'Gone', {OtherControllerID}, {OtherReaderID})");
            await Execute(net, $"INSERT INTO assaabloydevicemap (controllerid, id, type, address) VALUES ({OtherControllerID}, {OtherReaderID}, {(int)ObjectType.AssaAbloyReader}, @p0), ({OtherControllerID}, {UnknownDoorID}, {(int)ObjectType.AssaAbloyDoor}, @p0)", Guid.Parse(UnknownAccessPointID));

            // The user's access control: office hours (Monday and Tuesday 08:00-17:00) on the door
            // for the access level Staff, which one cardholder's card holds.
            await Execute(net, $"INSERT INTO timeperiods (id, name, isenabled) VALUES ({TimePeriodID}, 'Office hours', true)");
            await Execute(net, $"INSERT INTO timeperioditems (id, timeperiodid, timefrom, timeto) VALUES ({TimePeriodItemID}, {TimePeriodID}, '2000-01-01 08:00', '2000-01-01 17:00')");
            // Day types 1 and 2 are the days AssertOfficeHours expects to find on the DSR as
            // Monday and Tuesday, in that order.
            await Execute(net, $"INSERT INTO timeperioditemdays (timeperioditemid, daytypeid, daynumber) VALUES ({TimePeriodItemID}, 1, 0), ({TimePeriodItemID}, 2, 0)");
            await AddAccessLevelAsync(net, AccessLevelID, "Staff", TimePeriodID);
            // Card 41 holds Staff only here; AssertAuthorization later looks for the user made
            // from it.
            await AddCardAsync(net, CardID, CardNumber, AccessLevelID);
            // The user's holiday: next New year's day, for every tenant (0), in holiday list 1.
            await Execute(net, "INSERT INTO holidays (id, name, holidaytype, holidaylength, removeafterdate, holidaydate, tenantids, holidaylistids) VALUES (50, 'New year', 1, 1, false, @p0, '{0}', '{1}')", new DateTime(DateTime.Today.Year + 1, 1, 1));

            // The communicator's settings (AssaAbloyCommunicatorSettings.json beside the module):
            // where its callback host listens and the URL it registers with the DSR.
            var callbackPort = TestDatabase.FreePort();
            // Both URLs use the same free port, and the registered one adds the /DsrCallback path;
            // the doubled braces give literal JSON braces in the interpolated string.
            File.WriteAllText(SettingsFile, $"{{ \"CallbackBindingAddress\": \"http://127.0.0.1:{callbackPort}\", \"CallbackHostName\": \"http://127.0.0.1:{callbackPort}/DsrCallback\" }}");
        }

        /// <summary>A controller is online once it has registered its callback with its DSR.</summary>
        protected override async Task StartedAsync()
        {
            // Both controllers must report a communication status ending in .Online; if EventAsync
            // returns no such event, Assert.NotNull fails the fixture before any test runs.
            foreach (var controllerID in new[] { ControllerID, OtherControllerID })
                Assert.NotNull(await EventAsync(e => e.ObjectID == controllerID && e.ObjectTypeID == (int)ObjectType.AssaAbloyController && e.StateValueID?.StateID == (int)EventStateIDs.AssaAbloyControllerCommunicationStatus && e.StateValueID.Value.EndsWith(".Online")));
        }

        public override async Task DisposeAsync()
        {
            await base.DisposeAsync();
            await Dsr.DisposeAsync();
            await OtherDsr.DisposeAsync();
            // File.Delete does nothing if the file is already gone.
            File.Delete(SettingsFile);
        }

        /// <summary>An access level of type Access on the door, in the time period.</summary>
        public static async Task AddAccessLevelAsync(string net, int accessLevelID, string name, int timePeriodID)
        {
            await Execute(net, "INSERT INTO accesslevels (id, name, assaabloyaccessleveltypeid) VALUES (@p0, @p1, 1)", accessLevelID, name);
            // Whatever the caller passes, the access level always covers door 5 on controller 1;
            // only the time period and the name vary.
            await Execute(net, $"INSERT INTO accesslevelobjects (accesslevelid, objectid, objecttypeid, hardwaretypeid, timeperiodid) VALUES (@p0, {DoorID}, {(int)AccessLevelObjectType.Door}, {(int)HardwareType.AssaAbloy}, @p1)", accessLevelID, timePeriodID);
        }

        /// <summary>A cardholder's card holding the access level.</summary>
        public static async Task AddCardAsync(string net, int cardID, int cardNumber, int accessLevelID)
        {
            // The cardholder and the card share cardID as their id, and the card's cardholderid
            // points back to it.
            await Execute(net, "INSERT INTO cardholders (id, firstname, lastname) VALUES (@p0, 'Ann', 'Lee')", cardID);
            // cardnumber and encodedcardnumber both get the number as short, with facility code 1.
            await Execute(net, "INSERT INTO cards (id, cardholderid, cardnumber, encodedcardnumber, facilitycode) VALUES (@p0, @p0, @p1, @p1, 1)", cardID, (short)cardNumber);
            // accesslevelnameid gets the access level id as well.
            await Execute(net, "INSERT INTO cardaccesslevels (cardid, accesslevelid, accesslevelnameid) VALUES (@p0, @p1, @p1)", cardID, accessLevelID);
        }

        /// <summary>
        /// The tests insert their extra rows into this database and query the device map from it.
        /// </summary>
        public string NetDatabase => Prefix + "MillenniumNet";

        /// <summary>The stand-in on a free port that fits the controller's smallint ipport column.</summary>
        private static async Task<Dsr> StartDsrOnShortPort(params Management.AccessPoint[] accessPoints)
        {
            // Ports are tried upward from a random start between 20000 and 29999; for example, a
            // busy 24512 is followed by 24513.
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

    /// <summary>
    /// xUnit creates the fixture once and passes the same instance to every test in this class.
    /// </summary>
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

            // UnlockCompleted is awaited before Calls is read, so the unlock call has already been
            // made when the next assertion checks it.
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

            // The granted event is matched by its state alone, so the assertions that follow check
            // that it came from door 5, that the padded "4711ffff" became card number 4711, and
            // that the hardware type is right.
            var granted = await fixture.EventAsync(e => e.StateValueID?.StateID == (int)EventStateIDs.AssaAbloyDoorAccessStatus && e.StateValueID.Value.EndsWith(".AccessGranted"));
            Assert.NotNull(granted);
            Assert.Equal(AssaAbloyJobFixture.DoorID, granted.ObjectID);
            Assert.Equal((int)ObjectType.AssaAbloyDoor, granted.ObjectTypeID);
            Assert.Equal(4711, granted.CardNumber);
            Assert.Equal((int)HardwareType.AssaAbloy, granted.HardwareTypeID);
        }

        [Fact]
        public async Task A_dsr_access_event_of_a_known_user_gives_a_cardholder_event_under_the_dsr_and_the_door()
        {
            // Cardholder 43's card is mapped to a DSR user, whom the DSR reports granted at the door.
            var userID = Guid.NewGuid();
            // Card 43 (number 4713) gets no access level; it is linked to the DSR user only
            // through assaabloycardmap on controller 1.
            await TestDatabase.ExecuteAsync(fixture.NetDatabase, "INSERT INTO cardholders (id, firstname, lastname) VALUES (43, 'Bo', 'Yu')");
            await TestDatabase.ExecuteAsync(fixture.NetDatabase, "INSERT INTO cards (id, cardholderid, cardnumber, encodedcardnumber, facilitycode) VALUES (43, 43, 4713, 4713, 1)");
            // The map's address is the user's Guid, which the event below carries as userId in
            // place of a credential.
            await TestDatabase.ExecuteAsync(fixture.NetDatabase, $"INSERT INTO assaabloycardmap (controllerid, id, address) VALUES ({AssaAbloyJobFixture.ControllerID}, 43, @p0)", userID);
            await fixture.Dsr.NewEventAsync(new DsrCallback.LogEntry
            {
                origin = new DsrCallback.LogOrigin { originId = AssaAbloyJobFixture.AccessPointID, logOriginType = AccessControl.LogOriginType.LOGORIGINTYPE_ALARM },
                family = AccessControl.LogFamily.ACCESS,
                code = AccessControl.LogCode.LogCodeAccessGranted,
                timeStamp = DateTime.Now,
                logData = new[] { new DsrCallback.LogData { name = "userId", value = new DsrCallback.LogDataType { stringValue = userID.ToString() } } },
            });

            // The event is picked by cardholder 43 and the Cardholder object type.
            var granted = await fixture.EventAsync(e => e.ObjectID == 43 && e.ObjectTypeID == (int)ObjectType.Cardholder);
            Assert.NotNull(granted);
            // ParentInfo lists type:id pairs separated by commas, the controller first and then
            // the door: the controller type number with id 1, then the door type number with id 5.
            Assert.Equal($"{(int)ObjectType.AssaAbloyController}:{AssaAbloyJobFixture.ControllerID},{(int)ObjectType.AssaAbloyDoor}:{AssaAbloyJobFixture.DoorID}", granted.ParentInfo);
        }

        [Fact]
        public async Task A_start_failing_before_the_logger_is_resolved_returns_with_the_communicator_not_started()
        {
            // A service collection without logging: the communicator's logger cannot be resolved.
            await new Communicator().StartAsync(CommunicatorJobFixture.CompanyID, fixture.NetDatabase, new ServiceCollection(), null);

            // Instance is the static the communicator sets once it has started; StartAsync
            // returned without throwing, and null here means the failed start left no instance
            // behind.
            Assert.Null(Communicator.Instance);
        }

        [Fact]
        public async Task A_dsr_fault_on_a_door_command_is_reported_as_the_commands_error_state()
        {
            await fixture.Send(HardwareCommands.Door_Lock, ObjectType.AssaAbloyDoor, AssaAbloyJobFixture.UnknownDoorID);

            var error = await fixture.EventAsync(e => e.ObjectID == AssaAbloyJobFixture.UnknownDoorID && e.StateValueID?.StateID == (int)EventStateIDs.AssaAbloyDoorControlStatus && e.StateValueID.Value.EndsWith(".LockError"));
            Assert.NotNull(error);
            Assert.Contains("lock " + AssaAbloyJobFixture.UnknownAccessPointID, fixture.OtherDsr.Calls);
            // The DSR's fault text has to come through in the event's AdditionalInfo.
            Assert.Contains("Unknown access point", error.AdditionalInfo);
            // All events so far are checked, not only those after a mark, so door 6 must never
            // have reported LockCompleted.
            Assert.DoesNotContain(fixture.RoutingManager.Events, e => e.ObjectID == AssaAbloyJobFixture.UnknownDoorID && e.StateValueID?.Value?.EndsWith(".LockCompleted") == true);
        }

        /// <summary>
        /// Value-name endings that count as a failed download step; AssertCompleted rejects any
        /// status that starts with one of them followed by a space.
        /// </summary>
        private static readonly string[] Failures = { ".Error", ".DownloadError", ".ErrorItem", ".ReaderStatusAborted", ".ReaderStatusError", ".SendDataFailed", ".DownloadFail" };

        /// <summary>
        /// The controller's download statuses (their value names) the routing manager got after the
        /// mark, once each of the awaited ones has come (up to 30 s).
        /// </summary>
        private async Task<string[]> DownloadStatusesAsync(int mark, params string[] awaited)
        {
            string[] statuses = null;
            // Polls up to 300 times at 100 ms, about 30 s, and returns whatever it has even if an
            // awaited status never came, leaving the caller's assertions to fail.
            for (var i = 0; i < 300; i++)
            {
                // Skip(mark) drops the events that came before the command, so statuses from
                // earlier tests are not counted.
                statuses = fixture.RoutingManager.Events.Skip(mark)
                    .Where(e => e.ObjectID == AssaAbloyJobFixture.ControllerID && e.StateValueID?.StateID == (int)EventStateIDs.AssaAbloyControllerDownloadStatus)
                    .Select(e => e.StateValueID.Value.Substring(e.StateValueID.Value.LastIndexOf('.')) + " " + e.AdditionalInfo).ToArray();
                // Matching a + " " keeps similar names apart: ".DownloadStart " does not match
                // ".DownloadStarted x".
                if (awaited.All(a => statuses.Any(v => v.StartsWith(a + " "))))
                    break;
                await Task.Delay(100);
            }
            return statuses;
        }

        private static void AssertCompleted(string[] statuses, params string[] completed)
        {
            foreach (var status in completed)
                Assert.Contains(statuses, v => v.StartsWith(status + " "));
            // Every listed status must appear and no failure ending may appear; statuses of other
            // controllers were already filtered out.
            Assert.DoesNotContain(statuses, v => Failures.Any(f => v.StartsWith(f + " ")));
        }

        /// <summary>The access level Staff on the DSR: its authorization with the door's access point and the card's user.</summary>
        private void AssertAuthorization()
        {
            var users = fixture.Dsr.Entities<AccessControl.User>().Select(u => u.id).ToArray();
            // Null id lists count as no match through the == true comparison.
            Assert.Contains(fixture.Dsr.Entities<AccessControl.Authorization>(), a =>
                a.accessPointId?.Contains(AssaAbloyJobFixture.AccessPointID) == true && a.userId?.Any(users.Contains) == true);
        }

        /// <summary>Office hours on the DSR: a schedule whose day period is Monday and Tuesday.</summary>
        private void AssertOfficeHours()
        {
            // Assert.Single requires exactly one day period whose days are Monday then Tuesday in
            // that order; a second such period on the DSR would fail it.
            var period = Assert.Single(fixture.Dsr.Entities<AccessControl.DayPeriod>(), p => p.days?.SequenceEqual(new[] { AccessControl.WeekDay.MONDAY, AccessControl.WeekDay.TUESDAY }) == true);
            Assert.Contains(fixture.Dsr.Entities<AccessControl.Schedule>(), sc => sc.dayPeriodIds?.Contains(period.id) == true);
        }

        [Fact]
        public async Task Synchronize_on_the_controller_downloads_holidays_time_periods_readers_doors_cards_and_access_levels()
        {
            // The mark is the event count before the command, so only this synchronize's statuses
            // are collected.
            var mark = fixture.RoutingManager.Events.Count;
            await fixture.Send(HardwareCommands.Synchronize, ObjectType.AssaAbloyController, AssaAbloyJobFixture.ControllerID);

            // Holidays end Ok, time periods and doors DownloadCompleted, readers ReaderStatusDone,
            // cards SendDataSucceeded, access levels DownloadSuccess.
            var statuses = await DownloadStatusesAsync(mark, ".Ok", ".DownloadCompleted", ".ReaderStatusDone", ".SendDataSucceeded", ".DownloadSuccess");
            AssertCompleted(statuses, ".Ok", ".DownloadCompleted", ".ReaderStatusDone", ".SendDataSucceeded", ".DownloadSuccess");
            // Exactly two DownloadCompleted statuses: one for the time periods and one for the
            // doors.
            Assert.Equal(2, statuses.Count(v => v.StartsWith(".DownloadCompleted ")));
            AssertOfficeHours();
            AssertAuthorization();
        }

        [Fact]
        public async Task Synchronize_on_the_holiday_groups_downloads_the_holidays()
        {
            var mark = fixture.RoutingManager.Events.Count;
            // Object id 0 with HolidayGroup targets the holiday groups rather than one record.
            await fixture.Send(HardwareCommands.Synchronize, ObjectType.HolidayGroup, 0);

            // RefreshHoliday must be present as well, though only Ok is awaited.
            AssertCompleted(await DownloadStatusesAsync(mark, ".Ok"), ".RefreshHoliday", ".Ok");
            Assert.Contains("getDayExceptionIds", fixture.Dsr.Calls);
            Assert.NotEmpty(fixture.Dsr.Entities<AccessControl.DayException>());
            // The other DSR gets them too.
            Assert.NotNull(await fixture.EventAsync(e => e.ObjectID == AssaAbloyJobFixture.OtherControllerID && e.StateValueID?.StateID == (int)EventStateIDs.AssaAbloyControllerDownloadStatus && e.StateValueID.Value.EndsWith(".Ok")));
            Assert.NotEmpty(fixture.OtherDsr.Entities<AccessControl.DayException>());
        }

        [Fact]
        public async Task Synchronize_on_the_time_periods_downloads_the_office_hours_as_a_schedule()
        {
            var mark = fixture.RoutingManager.Events.Count;
            await fixture.Send(HardwareCommands.Synchronize, ObjectType.DayPeriod, 0);

            // DownloadStarted must be present too, though only DownloadCompleted is awaited.
            AssertCompleted(await DownloadStatusesAsync(mark, ".DownloadCompleted"), ".DownloadStarted", ".DownloadCompleted");
            AssertOfficeHours();
        }

        [Fact]
        public async Task Synchronize_on_the_door_downloads_the_door_a_new_card_and_its_access_level()
        {
            // A new cardholder's card with a new access level on the door (office hours).
            await AssaAbloyJobFixture.AddAccessLevelAsync(fixture.NetDatabase, 31, "Visitors", AssaAbloyJobFixture.TimePeriodID);
            // Card 42, number 4712, holds the new access level 31, which covers the same door and
            // time period as Staff.
            await AssaAbloyJobFixture.AddCardAsync(fixture.NetDatabase, 42, 4712, 31);
            var mark = fixture.RoutingManager.Events.Count;
            await fixture.Send(HardwareCommands.Synchronize, ObjectType.AssaAbloyDoor, AssaAbloyJobFixture.DoorID);

            var statuses = await DownloadStatusesAsync(mark, ".DownloadCompleted", ".SendDataSucceeded", ".DownloadSuccess");
            // Five statuses are required and three are awaited; DownloadStart and SendDataStarted
            // must be there as well.
            AssertCompleted(statuses, ".DownloadCompleted", ".SendDataStarted", ".SendDataSucceeded", ".DownloadStart", ".DownloadSuccess");
            // Matched by prefix, so any arguments after the access point id are accepted.
            Assert.Contains(fixture.Dsr.Calls, c => c.StartsWith("deviceSpecificCommand " + AssaAbloyJobFixture.AccessPointID));
            Assert.Equal(2, fixture.Dsr.Entities<AccessControl.User>().Length);
            AssertAuthorization();

            // It ends reloading the access point's provisioning data.
            var reload = await fixture.EventAsync(e => e.ObjectID == AssaAbloyJobFixture.DoorID && e.StateValueID?.StateID == (int)EventStateIDs.AssaAbloyDoorControlStatus && (e.StateValueID.Value.EndsWith(".ReloadDataCompleted") || e.StateValueID.Value.EndsWith(".ReloadDataError")));
            // If no reload event came, reload is null and ?. passes null to Assert.EndsWith, which
            // then fails.
            Assert.EndsWith(".ReloadDataCompleted", reload?.StateValueID.Value);
            Assert.Contains("reloadAccessPointProvisioningData " + AssaAbloyJobFixture.AccessPointID, fixture.Dsr.Calls);
        }

        [Fact]
        public async Task An_updated_time_period_downloads_a_new_access_level_on_it()
        {
            // Cleaners (32) uses the same time period and is given to card 41 as a second access
            // level.
            await AssaAbloyJobFixture.AddAccessLevelAsync(fixture.NetDatabase, 32, "Cleaners", AssaAbloyJobFixture.TimePeriodID);
            await TestDatabase.ExecuteAsync(fixture.NetDatabase, "INSERT INTO cardaccesslevels (cardid, accesslevelid, accesslevelnameid) VALUES (@p0, 32, 32)", AssaAbloyJobFixture.CardID);
            var mark = fixture.RoutingManager.Events.Count;
            // Updated on the time period, not Synchronize, has to carry the change on to the
            // access levels that use it.
            await fixture.Send(HardwareCommands.Updated, ObjectType.DayPeriod, AssaAbloyJobFixture.TimePeriodID);

            AssertCompleted(await DownloadStatusesAsync(mark, ".DownloadSuccess"), ".DownloadStart", ".DownloadSuccess");
            Assert.Contains(fixture.Dsr.Calls, c => c.StartsWith("addAuthorization ") || c.StartsWith("modifyAuthorization "));
            AssertAuthorization();
        }

        [Fact]
        public async Task A_card_added_to_an_access_level_reaches_its_authorization_though_another_authorization_holds_that_content()
        {
            // Guards on the door in office hours, first with no card; then the card gets Guards too,
            // so Guards wants what Staff's authorization already holds.
            await AssaAbloyJobFixture.AddAccessLevelAsync(fixture.NetDatabase, 33, "Guards", AssaAbloyJobFixture.TimePeriodID);
            // The first synchronize downloads Guards while no card holds it.
            var mark = fixture.RoutingManager.Events.Count;
            await fixture.Send(HardwareCommands.Synchronize, ObjectType.AssaAbloyDoor, AssaAbloyJobFixture.DoorID);
            AssertCompleted(await DownloadStatusesAsync(mark, ".DownloadSuccess"), ".DownloadSuccess");

            // Now card 41 holds Guards as well as Staff, for the same door and time period.
            await TestDatabase.ExecuteAsync(fixture.NetDatabase, "INSERT INTO cardaccesslevels (cardid, accesslevelid, accesslevelnameid) VALUES (@p0, 33, 33)", AssaAbloyJobFixture.CardID);
            mark = fixture.RoutingManager.Events.Count;
            await fixture.Send(HardwareCommands.Synchronize, ObjectType.AssaAbloyDoor, AssaAbloyJobFixture.DoorID);

            AssertCompleted(await DownloadStatusesAsync(mark, ".DownloadSuccess"), ".DownloadSuccess");
            var guards = (string)TestDatabase.Scalar(fixture.NetDatabase, $"SELECT address::text FROM assaabloydevicemap WHERE controllerid = {AssaAbloyJobFixture.ControllerID} AND id = 33 AND type = {(int)ObjectType.AccessLevel}");
            // Both Single calls must succeed: exactly one authorization with Guards' id, and that
            // authorization lists exactly one user.
            Assert.Single(fixture.Dsr.Entities<AccessControl.Authorization>().Single(a => a.id == guards).userId);
        }

        [Fact]
        public async Task A_deleted_reader_the_dsr_fails_to_remove_stays_in_the_device_map_and_the_reader_download_ends_aborted()
        {
            // Reader 99, gone from the database, is mapped to the access point the DSR lists; the DSR
            // fails its removal (the stand-in answers no removeAccessPoint).
            var map = $"FROM assaabloydevicemap WHERE controllerid = {AssaAbloyJobFixture.ControllerID} AND id = 99 AND type = {(int)ObjectType.AssaAbloyReader}";
            // Maps a reader 99 with no database row to the access point the DSR lists, so the
            // synchronize tries to delete it there.
            await TestDatabase.ExecuteAsync(fixture.NetDatabase, $"INSERT INTO assaabloydevicemap (controllerid, id, type, address) VALUES ({AssaAbloyJobFixture.ControllerID}, 99, {(int)ObjectType.AssaAbloyReader}, @p0)", Guid.Parse(AssaAbloyJobFixture.AccessPointID));
            try
            {
                var mark = fixture.RoutingManager.Events.Count;
                // The synchronize on reader 7 reaches the stale row for reader 99, as the
                // Reader.Delete message checked below shows.
                await fixture.Send(HardwareCommands.Synchronize, ObjectType.AssaAbloyReader, AssaAbloyJobFixture.ReaderID);

                var statuses = await DownloadStatusesAsync(mark, ".ReaderStatusAborted");
                // The row must still exist; count(*) comes back as a long, hence 1L.
                Assert.Equal(1L, TestDatabase.Scalar(fixture.NetDatabase, "SELECT count(*) " + map));
                // The aborted status's info must name the failed delete of reader 99 on controller
                // 1.
                Assert.Contains(statuses, v => v.StartsWith(".ReaderStatusAborted ") && v.Contains($"Reader.Delete(): Controller {AssaAbloyJobFixture.ControllerID}, Reader 99, Error "));
            }
            finally
            {
                // Row 99 is removed whatever the outcome, so later tests do not find the stale
                // reader.
                await TestDatabase.ExecuteAsync(fixture.NetDatabase, "DELETE " + map);
            }
        }

        [Fact]
        public async Task A_door_download_whose_access_point_the_dsr_lacks_ends_in_DownloadError_with_the_doors_error_not_DownloadCompleted()
        {
            // The door (changed since its last download) is on a reader whose access point its DSR
            // does not list.
            await fixture.Send(HardwareCommands.Updated, ObjectType.AssaAbloyDoor, AssaAbloyJobFixture.UnknownDoorID);

            bool IsDownloadStatus(GrpcEvent e, string value) =>
                e.ObjectID == AssaAbloyJobFixture.OtherControllerID && e.StateValueID?.StateID == (int)EventStateIDs.AssaAbloyControllerDownloadStatus && e.StateValueID.Value.EndsWith(value);
            // The expected text names controller 2, door 6 with its name Gone, and the failed
            // address lookup for the door.
            var doorError = $"Door.Modify(): Controller {AssaAbloyJobFixture.OtherControllerID}, Door {AssaAbloyJobFixture.UnknownDoorID}, Name Gone, Error Cannot find address for door {AssaAbloyJobFixture.UnknownDoorID} on Controller {AssaAbloyJobFixture.OtherControllerID}";
            // Either ending ends the wait, so an unwanted DownloadCompleted is returned at once
            // instead of waiting out the timeout; the next assertion tells the two apart.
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
            // Waits for Locked, the state NORMAL gives, before reading all of the door's lock
            // states.
            Assert.NotNull(await fixture.EventAsync(e => IsLockState(e) && e.StateValueID.Value.EndsWith(".Locked")));
            // Keeps the part of each value after its last dot.
            var states = fixture.RoutingManager.Events.Where(IsLockState).Select(e => e.StateValueID.Value.Substring(e.StateValueID.Value.LastIndexOf('.') + 1));
            // PASSAGE, LOCKDOWN and NORMAL must give Unlocked, Lockdown and Locked in that order;
            // with no mark, door 5 may have no other lock-state event among all the events so far.
            Assert.Equal(new[] { "Unlocked", "Lockdown", "Locked" }, states);
        }

        [Fact]
        public async Task A_closed_door_contact_the_dsr_notifies_becomes_a_closed_door_state()
        {
            await fixture.Dsr.NotifyUpdatedAsync(new DsrCallback.AccessPoint
            {
                id = AssaAbloyJobFixture.AccessPointID,
                online = true,
                accessPointAttributes = new[] { new DsrCallback.AccessPointAttributeValue { name = DsrCallback.AccessPointAttribute.CONTACT_STATUS, Value = "CLOSED" } },
            });

            // Any contact-status value for door 5 ends the wait; the next assertion requires it to
            // be Closed.
            var contact = await fixture.EventAsync(e => e.ObjectID == AssaAbloyJobFixture.DoorID && e.StateValueID?.StateID == (int)EventStateIDs.AssaAbloyDoorContactStatus);
            Assert.NotNull(contact);
            Assert.EndsWith(".Closed", contact.StateValueID.Value);
        }
    }
}
