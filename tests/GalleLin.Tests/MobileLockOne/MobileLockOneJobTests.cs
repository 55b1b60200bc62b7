using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Tests.ControllerManager;
using MobileLockOneCloud;
using Xunit;
using ControlStatus = GalleLin.Common.EventStateValue.MobileLockOneLock.ControlStatus.ValueIDs;

namespace GalleLin.Tests.MobileLockOne
{
    /// <summary>
    /// The MobileLockOne communicator (GalleLin.Communicators.MobileLockOneCommunicator) behind the controller manager, pointed by its settings
    /// file (MobileLockOneSettings.json beside the module, ApiUrl) at the cloud stand-in
    /// (stubs/MobileLockOneCloud) on loopback. The company database holds the cloud credentials and
    /// two locks: one the cloud reaches through an online gateway, one whose gateway is offline.
    /// The cloud gives tokens that expire within a day, so the communicator refreshes its token
    /// whenever it checks it.
    /// </summary>
    public sealed class MobileLockOneJobFixture : CommunicatorJobFixture
    {
        /// <summary>
        /// LockID hangs off the online gateway 7 and OfflineLockID off the offline gateway 8.
        /// </summary>
        public const int LockID = 101, OfflineLockID = 102;
        public const string Username = "admin1", Password = "pass1";
        /// <summary>
        /// Written into the controller manager's communicatordlls folder, beside the module that
        /// reads it. It is deleted again in DisposeAsync.
        /// </summary>
        private static readonly string SettingsFile = Path.Combine(OutputOf("GalleLin.UltraControllerManager"), "communicatordlls", "MobileLockOneSettings.json");
        /// <summary>
        /// 3600 s is under a day, so every token check counts as near expiry and refreshes.
        /// </summary>
        public Cloud Cloud { get; } = new Cloud("client-1", "secret-1") { TokenLifetime = 3600 };

        protected override string Prefix => "mlotest ";
        protected override HardwareType HardwareType => HardwareType.MobileLockOne;

        /// <summary>
        /// Lower-case hex of the MD5 of the UTF-8 bytes, always 32 characters.
        /// </summary>
        public static string Md5(string text) => Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));

        protected override async Task PrepareAsync(string net)
        {
            Cloud.AddUser(Username, Password);
            Cloud.AddGateway(7, "Hall gateway", online: true);
            Cloud.AddGateway(8, "Yard gateway", online: false);
            Cloud.AddLock(LockID, "Front", 7);
            Cloud.AddLock(OfflineLockID, "Back", 8);
            await Cloud.StartAsync();
            // Written once the cloud is started, with the URL it then answers on.
            File.WriteAllText(SettingsFile, "{ \"ApiUrl\": \"" + Cloud.Url + "\" }");

            // Rows 1 to 4 hold client id, secret, user name and the password's MD5 in upper case.
            // The sign-in test expects the lower-case form on the wire.
            await Execute(net, "INSERT INTO mobilelockoneconfiguration (name, value) VALUES (1, @p0), (2, @p1), (3, @p2), (4, @p3)", "client-1", "secret-1", Username, Md5(Password).ToUpperInvariant());
            // The database marks both locks online; only the cloud knows gateway 8 is offline. The
            // refusal therefore has to come from the cloud's answer.
            await Execute(net, "INSERT INTO mobilelockonelocks (id, name, hasgateway, featurevalue, online) VALUES (@p0, 'Front door', true, '3', true), (@p1, 'Back door', true, '3', true)", LockID, OfflineLockID);
        }

        public override async Task DisposeAsync()
        {
            // The base fixture stops the communicator before the cloud it calls is closed.
            await base.DisposeAsync();
            await Cloud.DisposeAsync();
            // Removed so a later run does not read an ApiUrl for a port that is gone.
            File.Delete(SettingsFile);
        }
    }

    public class MobileLockOneJobTests : IClassFixture<MobileLockOneJobFixture>
    {
        private readonly MobileLockOneJobFixture fixture;

        public MobileLockOneJobTests(MobileLockOneJobFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public async Task Unlock_over_grpc_reaches_the_cloud_with_the_token_the_communicator_obtained_and_opens_the_lock()
        {
            await fixture.Send(HardwareCommands.Door_Unlock, ObjectType.MobileLockOneLock, MobileLockOneJobFixture.LockID);

            // State values end with "." and the status name, so the match is on that suffix.
            var sent = await fixture.EventAsync(e => e.ObjectID == MobileLockOneJobFixture.LockID && e.StateValueID.Value.EndsWith("." + ControlStatus.OpeningRequestSent));
            Assert.NotNull(sent);
            Assert.Equal("Front door", sent.ObjectName);
            // The cloud records 1 for this lock once the unlock call is made.
            Assert.Equal(1, fixture.Cloud.LockState(MobileLockOneJobFixture.LockID));
            // Signed in with the stored credentials (the password's MD5, lower case as sent).
            var signIn = fixture.Cloud.Requests.First(r => r.Path == "oauth2/token");
            Assert.Equal(MobileLockOneJobFixture.Username, signIn.Query["username"]);
            Assert.Equal(MobileLockOneJobFixture.Md5(MobileLockOneJobFixture.Password), signIn.Query["password"]);
            // The lock id travels as query text, hence "101".
            Assert.Contains(fixture.Cloud.Requests, r => r.Path == "v3/lock/unlock" && r.Query["lockId"] == "101" && r.Query["accessToken"].Length > 0);
        }

        [Fact]
        public async Task An_unlock_the_cloud_refuses_comes_back_as_an_unlock_error_carrying_the_clouds_message()
        {
            await fixture.Send(HardwareCommands.Door_Unlock, ObjectType.MobileLockOneLock, MobileLockOneJobFixture.OfflineLockID);

            var error = await fixture.EventAsync(e => e.ObjectID == MobileLockOneJobFixture.OfflineLockID && e.StateValueID.Value.EndsWith("." + ControlStatus.Failed_Unlock));
            Assert.NotNull(error);
            // The cloud's error text is expected verbatim in AdditionalInfo.
            Assert.Equal("the gateway is offline. Please check and try again", error.AdditionalInfo);
            // A refused unlock must not also report the opening request as sent.
            Assert.DoesNotContain(fixture.RoutingManager.Events, e => e.ObjectID == MobileLockOneJobFixture.OfflineLockID && e.StateValueID.Value.EndsWith("." + ControlStatus.OpeningRequestSent));
        }

        [Fact]
        public async Task A_token_within_a_day_of_expiry_is_refreshed_before_a_rename_which_the_cloud_takes_with_the_new_token()
        {
            await fixture.Send(HardwareCommands.Update, ObjectType.MobileLockOneLock, MobileLockOneJobFixture.LockID);

            // Polls for up to 200 × 100 ms = 20 s until the database name "Front door" replaces
            // the cloud's "Front".
            for (var i = 0; i < 200 && fixture.Cloud.LockAlias(MobileLockOneJobFixture.LockID) != "Front door"; i++)
                await Task.Delay(100);
            // The cloud takes a refresh token once and drops the old access token with it: the
            // rename went through only with the pair the refresh gave.
            Assert.Equal("Front door", fixture.Cloud.LockAlias(MobileLockOneJobFixture.LockID));
            var requests = fixture.Cloud.Requests.ToList();
            // The sign-in request carries no grant_type, so GetValueOrDefault is needed to skip it
            // without a lookup failure.
            var refresh = requests.FindIndex(r => r.Path == "oauth2/token" && r.Query.GetValueOrDefault("grant_type") == "refresh_token");
            var rename = requests.FindIndex(r => r.Path == "v3/lock/rename");
            // Fails if the refresh is missing (-1), if the rename is missing, or if the refresh
            // came after the rename.
            Assert.InRange(refresh, 0, rename - 1);
        }

        [Fact]
        public async Task A_changed_time_period_downloads_the_locks_an_access_level_has_it_on()
        {
            // Access level 5 holds lock 101 as a MobileLockOne door in time period 5, so a change
            // to time period 5 reaches this lock.
            await TestDatabase.ExecuteAsync("mlotest MillenniumNet", "INSERT INTO timeperiods (id, name) VALUES (5, 'Office'); INSERT INTO accesslevels (id, name) VALUES (5, 'Front staff'); "
                + "INSERT INTO accesslevelobjects (accesslevelid, objectid, objecttypeid, hardwaretypeid, timeperiodid) VALUES (5, @p0, @p1, @p2, 5)",
                MobileLockOneJobFixture.LockID, (int)AccessLevelObjectType.Door, (int)HardwareType.MobileLockOne);

            await fixture.Send(HardwareCommands.Update, ObjectType.TimePeriod, 5);

            Assert.NotNull(await fixture.EventAsync(e => e.ObjectID == MobileLockOneJobFixture.LockID && e.StateValueID.Value.EndsWith(".EKeysDownloading")));
        }

        [Fact]
        public async Task Synchronize_stores_the_clouds_gateways_and_locks_adding_updating_and_deleting_rows()
        {
            // A lock the cloud has and the company database not yet, and one the database has and
            // the cloud no longer.
            fixture.Cloud.AddLock(103, "Garage", 7);
            var net = "mlotest MillenniumNet";
            await TestDatabase.ExecuteAsync(net, "INSERT INTO mobilelockonelocks (id, name) VALUES (104, 'Old shed')");

            await fixture.Send(HardwareCommands.Synchronize, ObjectType.MobileLockOneConfig, 0);

            // count(*) comes back as a bigint, so it is compared with 0L; an int 0 would never
            // match. Waits up to 20 s for row 104 to be deleted.
            for (var i = 0; i < 200 && TestDatabase.Scalar(net, "SELECT count(*) FROM mobilelockonelocks WHERE id = 104") is not 0L; i++)
                await Task.Delay(100);
            // Both gateways are stored, the offline one included, in id order.
            Assert.Equal("Hall gateway,Yard gateway", TestDatabase.Scalar(net, "SELECT string_agg(name, ',' ORDER BY id) FROM mobilelockonegateways"));
            Assert.Equal("101,102,103", TestDatabase.Scalar(net, "SELECT string_agg(id::text, ',' ORDER BY id) FROM mobilelockonelocks"));
            Assert.Equal("Garage|L103|data103", TestDatabase.Scalar(net, "SELECT name || '|' || locknumber || '|' || lockdata FROM mobilelockonelocks WHERE id = 103"));
            // The known lock keeps its name and gets the cloud's lock number and data.
            Assert.Equal("Front door|L101|data101", TestDatabase.Scalar(net, "SELECT name || '|' || locknumber || '|' || lockdata FROM mobilelockonelocks WHERE id = 101"));
        }
    }
}
