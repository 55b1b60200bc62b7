/*
 * Runs the camera task inside ExTaskJobHost against a TrafficCamera object from NetSDKCS and
 * checks what comes out of it: routing-manager events, the white list held by the camera, rows in
 * dahuacameracars and temporary list files. InitializeAsync seeds the net database with one camera
 * bound to door 5 and two cardholders whose access levels both point at id 5, then starts the
 * host. Each test starts the task behind the gate, waits for the traffic-junction subscription as
 * the sign of a live login, and then acts on the camera or on its settings.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DahuaNetSDK;
using GalleLin.Common;
using NetSDKCS;
using Npgsql;
using Xunit;

namespace GalleLin.Tests.Dahua
{
    /// <summary>
    /// The Dahua module (GalleLin.ExTasks.Dahua, its helper GalleLin.ExTasks.Dahua.DahuaHelper at extaskmodules/submodules/DahuaHelper.dll) behind the
    /// gate in the external-task manager (ExTaskJobHost), with the company's Dahua camera at the door
    /// of a cardholder's card; the camera is the NetSDK stand-in's TrafficCamera at the address and
    /// with the login of the camera's settings.
    /// </summary>
    public sealed class DahuaJobTests : IAsyncLifetime
    {
        /// <summary>
        /// Shared by the camera row's doorid and both access levels. The two levels differ only in
        /// object type, Door against Floor.
        /// </summary>
        private const int DoorID = 5;
        private readonly ExTaskJobHost host = new ExTaskJobHost("dahuatest ");
        /// <summary>
        /// Address, port and login match the JSON in the camera row's extra column. Changing the
        /// password in that column, as the last test does, makes the login fail.
        /// </summary>
        private readonly TrafficCamera camera = new TrafficCamera("127.0.0.1", 37777, "admin", "secret");

        public async Task InitializeAsync()
        {
            var net = host.Net;
            await host.CreateDatabasesAsync(new[] { "net*.sql" }, Array.Empty<string>());
            // The doorid and doorobjecttypeid columns tie the camera to door 5 as a DCD door. The
            // white list is drawn from cardholders who have access to that door.
            await TestDatabase.ExecuteAsync(net, "INSERT INTO cctvcameras (id, name, cctvtype, extra, doorid, doorobjecttypeid) VALUES (1, 'Gate', @p0, @p1, @p2, @p3)",
                (int)CCTVType.DahuaCamera, "{\"IPAddress\":\"127.0.0.1\",\"Port\":37777,\"LoginName\":\"admin\",\"Password\":\"secret\"}", DoorID, (int)ObjectType.DCDDoor);
            await TestDatabase.ExecuteAsync(net, "INSERT INTO cardholders (id, firstname, lastname, licenseplateno) VALUES (1, 'John', 'Smith', 'AB123CD')");
            // The encoded number 4242 and the expiration come back in the white list as "Card No."
            // and "End Time". The stored minute-precision time is printed there with seconds.
            await TestDatabase.ExecuteAsync(net, "INSERT INTO cards (id, cardholderid, cardnumber, encodedcardnumber, activationdate, expirationdate) VALUES (1, 1, 1, 4242, '2025-01-01 09:30', '2030-01-01 18:30')");
            await TestDatabase.ExecuteAsync(net, "INSERT INTO cardaccesslevels (cardid, accesslevelid, accesslevelnameid) VALUES (1, 7, 7)");
            // Level 7 holds id 5 as a Door of DCD hardware, which makes cardholder 1 a car of the
            // door.
            await TestDatabase.ExecuteAsync(net, "INSERT INTO accesslevelobjects (accesslevelid, objectid, objecttypeid, hardwaretypeid) VALUES (7, @p0, @p1, @p2)", DoorID, (int)AccessLevelObjectType.Door, (int)HardwareType.DCD);
            // A second car whose level holds only the DCD floor of the door's id: not a car of the door.
            await TestDatabase.ExecuteAsync(net, "INSERT INTO cardholders (id, firstname, lastname, licenseplateno) VALUES (2, 'Jane', 'Doe', 'GT700GG')");
            await TestDatabase.ExecuteAsync(net, "INSERT INTO cards (id, cardholderid, cardnumber, encodedcardnumber, activationdate, expirationdate) VALUES (2, 2, 1, 4343, '2025-01-01 09:30', '2030-01-01 18:30')");
            await TestDatabase.ExecuteAsync(net, "INSERT INTO cardaccesslevels (cardid, accesslevelid, accesslevelnameid) VALUES (2, 8, 8)");
            // Level 8 holds the same id as a Floor, so the white list must leave cardholder 2 out.
            // That is why the first test expects a single entry.
            await TestDatabase.ExecuteAsync(net, "INSERT INTO accesslevelobjects (accesslevelid, objectid, objecttypeid, hardwaretypeid) VALUES (8, @p0, @p1, @p2)", DoorID, (int)AccessLevelObjectType.Floor, (int)HardwareType.DCD);
            // The host starts only after all rows are in place.
            await host.StartHostAsync();
        }

        public async Task DisposeAsync()
        {
            // The host goes first, so the job stops before the camera it talks to is disposed.
            await host.DisposeAsync();
            camera.Dispose();
        }

        [Fact]
        public async Task A_plate_read_by_the_camera_reaches_the_routing_manager_and_the_doors_cars_are_uploaded_to_the_camera()
        {
            await host.StartBehindTheGateAsync(ExTaskType.DahuaCamera);
            // A plate detected before this subscription exists would reach no one.
            await ExTaskJobHost.WaitUntil(() => camera.HasSubscription(EM_EVENT_IVS_TYPE.TRAFFICJUNCTION));

            // This plate belongs to no seeded cardholder.
            camera.DetectPlate("XY987ZZ");

            await ExTaskJobHost.WaitUntil(() => host.RoutingManager.Events.Any(e => e.AdditionalInfo == "XY987ZZ"));
            var plate = host.RoutingManager.Events.First(e => e.AdditionalInfo == "XY987ZZ");
            Assert.Equal((int)EventStateIDs.DahuaCameraEvent, plate.StateValueID.StateID);
            Assert.EndsWith(".LicensePlateDetected", plate.StateValueID.Value);
            // The event's ObjectID is the camera row's id, not the door's.
            Assert.Equal(1, plate.ObjectID);

            // The door's cars (not the floor's), sent to the camera as its white list, are then kept as the camera's list.
            await ExTaskJobHost.WaitUntil(() => camera.WhiteList.Count > 0);
            var car = Assert.Single(camera.WhiteList);
            Assert.Equal(("AB123CD", "4242", "John Smith", "2030-01-01 18:30:00"), (car["Plate No."], car["Card No."], car["Owner Name"], car["End Time"]));
            // The list kept for camera 1 holds one row, matching the single white-list entry. The
            // predicate blocks on .Result inside the poll.
            await ExTaskJobHost.WaitUntil(() => host.Query("SELECT licenseplate FROM dahuacameracars WHERE cameraid = 1").Result.Count == 1);
        }

        [Fact]
        public async Task A_camera_that_was_offline_starts_when_an_update_sets_it_online()
        {
            // The string is left open after "IsOnline":, so appending false} or true} completes
            // the JSON.
            const string Settings = "{\"IPAddress\":\"127.0.0.1\",\"Port\":37777,\"LoginName\":\"admin\",\"Password\":\"secret\",\"IsOnline\":";
            await TestDatabase.ExecuteAsync(host.Net, "UPDATE cctvcameras SET extra = @p0 WHERE id = 1", Settings + "false}");
            await host.StartBehindTheGateAsync(ExTaskType.DahuaCamera);
            Assert.NotNull(await host.WaitEvent(e => e.ObjectID == 1 && e.StateValueID.Value.EndsWith(".OffLine"), TimeSpan.FromSeconds(30)));
            // Checked once, right after the OffLine event: an offline camera gets no subscription.
            Assert.False(camera.HasSubscription(EM_EVENT_IVS_TYPE.TRAFFICJUNCTION));

            await TestDatabase.ExecuteAsync(host.Net, "UPDATE cctvcameras SET extra = @p0 WHERE id = 1", Settings + "true}");
            // This audit event is what makes the job act on the changed row. Updating the database
            // alone is not enough.
            await host.Client.Send(new HardwareEventMessage { CompanyID = ExTaskJobHost.CompanyID, ObjectTypeID = ObjectType.CCTVCamera, ObjectID = 1, Time = DateTime.Now,
                StateValueID = new EventStateValue.AuditState(EventStateValue.AuditState.ValueIDs.CctvCameraUpdated), Tenants = new() { 0 } });
            await ExTaskJobHost.WaitUntil(() => camera.HasSubscription(EM_EVENT_IVS_TYPE.TRAFFICJUNCTION));
        }

        [Fact]
        public async Task A_plate_list_for_a_camera_that_is_not_logged_in_is_deleted()
        {
            // The job writes the list to a temp file (TMPDIR here, watched).
            var temp = Directory.CreateTempSubdirectory("dahuatest").FullName;
            var tmpdir = Environment.GetEnvironmentVariable("TMPDIR");
            // On Unix, Path.GetTempPath reads TMPDIR, so the job's temp files land in a folder the
            // test watches.
            Environment.SetEnvironmentVariable("TMPDIR", temp);
            var created = false;
            using var watcher = new FileSystemWatcher(temp, "*.tmp") { EnableRaisingEvents = true };
            // Set by any .tmp file. Together with an empty folder later, it shows a file was
            // written and then removed.
            watcher.Created += (_, _) => created = true;
            try
            {
                await host.StartBehindTheGateAsync(ExTaskType.DahuaCamera);
                await ExTaskJobHost.WaitUntil(() => camera.HasSubscription(EM_EVENT_IVS_TYPE.TRAFFICJUNCTION));
                // The plate read's list comparison waits on the camera's list while the camera restarts with a wrong password.
                using (var db = new NpgsqlConnection(TestDatabase.Connection(host.Net)))
                {
                    await db.OpenAsync();
                    using var lockList = await db.BeginTransactionAsync();
                    // The default lock mode is ACCESS EXCLUSIVE, which blocks even reads of
                    // dahuacameracars. The plate read's list comparison therefore stalls until the
                    // transaction ends.
                    await new NpgsqlCommand("LOCK TABLE dahuacameracars", db, lockList).ExecuteNonQueryAsync();
                    camera.DetectPlate("XY987ZZ");
                    await ExTaskJobHost.WaitUntil(() => host.RoutingManager.Events.Any(e => e.AdditionalInfo == "XY987ZZ"));
                    await TestDatabase.ExecuteAsync(host.Net, "UPDATE cctvcameras SET extra = @p0 WHERE id = 1", "{\"IPAddress\":\"127.0.0.1\",\"Port\":37777,\"LoginName\":\"admin\",\"Password\":\"wrong\"}");
                    await host.Client.Send(new HardwareEventMessage { CompanyID = ExTaskJobHost.CompanyID, ObjectTypeID = ObjectType.CCTVCamera, ObjectID = 1, Time = DateTime.Now,
                        StateValueID = new EventStateValue.AuditState(EventStateValue.AuditState.ValueIDs.CctvCameraUpdated), Tenants = new() { 0 } });
                    // The failed login must be seen while the lock is still held. Leaving the
                    // using block rolls back the transaction and frees the table, so the stalled
                    // upload then targets a camera that is not logged in.
                    Assert.NotNull(await host.WaitEvent(e => e.ObjectID == 1 && e.StateValueID.Value.EndsWith(".LoginFailed"), TimeSpan.FromSeconds(30)));
                }

                // The list goes to the camera that is not logged in, which fails the upload and deletes the list file.
                await ExTaskJobHost.WaitUntil(() => created && Directory.GetFiles(temp).Length == 0);
            }
            finally
            {
                // Restored in finally, so a failed assertion does not leak the changed TMPDIR into
                // other tests.
                Environment.SetEnvironmentVariable("TMPDIR", tmpdir);
                Directory.Delete(temp, true);
            }
        }
    }
}
