/*
 * Runs three ExTask modules end to end through the shared fixture against company 1's database.
 * Each test seeds rows and writes the settings the module reads, as database rows or files in
 * AppContext.BaseDirectory, then starts the module with StartModule. Each test then polls for the
 * module's background work before asserting: a file moved to the complete folder, a database row,
 * or a request captured by a stub server. Every wait is capped at 30 seconds, so a module that
 * never acts fails the test rather than hanging it.
 */
using System;
using System.IO;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using RaveServer;
using Xunit;
using static GalleLin.Tests.ExTasks.ExTaskModulesFixture;
using static GalleLin.Tests.TestDatabase;

namespace GalleLin.Tests.ExTasks
{
    /// <summary>
    /// The jobs of the ExTask modules GalleLin.ExTasks.CardholdersImport (hot-folder cardholder import), GalleLin.ExTasks.GalneTo (GalneTo: RMS rows and
    /// the dorm file) and GalleLin.ExTasks.RaveNotification (Rave notification), each begun behind the licence gate in the
    /// external-task manager host, against company 1 (t17_net).
    /// </summary>
    [Collection("ExTaskModules")]
    public class ExTaskJobTests
    {
        private readonly ExTaskModulesFixture fixture;

        public ExTaskJobTests(ExTaskModulesFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void CardholderFile_DroppedIntoTheHotFolder_IsImported()
        {
            // A fresh GUID-named root keeps runs apart. The hot, complete and log folders sit
            // under it, and the whole root is deleted at the end once the assertions pass.
            string root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Prefix + "import-" + Guid.NewGuid().ToString("N"))).FullName;
            string hot = Directory.CreateDirectory(Path.Combine(root, "hot")).FullName;
            string complete = Directory.CreateDirectory(Path.Combine(root, "complete")).FullName;
            string log = Directory.CreateDirectory(Path.Combine(root, "log")).FullName;
            // Each setting is one name/value row. FileType is stored as the enum's integer text,
            // and HeaderIncluded true matches the header line written below.
            foreach (var (name, value) in new[] { ("HotFolder", hot), ("CompleteFolder", complete), ("LogFolder", log), ("AllowLogging", "true"),
                ("FileType", ((int)ExportFileFormat.Csv).ToString()), ("FileMask", "*.csv"), ("ImportRules", "UpdateAndInsert"), ("HeaderIncluded", "true"), ("Enabled", "true") })
                Execute(NetDb, "INSERT INTO autoimportconfig(name, value) VALUES (@n, @v)", ("n", name), ("v", value));
            // Maps system fields to the file's columns 0 to 3; each row carries its own display
            // names.
            Execute(NetDb, "INSERT INTO autoimportfieldsconfig(systemcolumnid, systemcolumnname, usercolumnid, usercolumnname) VALUES " +
                "(1, 'First Name', 0, 'First'), (2, 'Last Name', 1, 'Last'), (4, 'Employee ID', 2, 'Badge'), (28, 'Department', 3, 'Dept')");
            // The department column stores the dropdown entry's ID, so the Sales entry's ID is
            // kept for the comparison below.
            int sales = (int)Scalar(NetDb, "INSERT INTO cardholderdropdownentities(fieldid, name) VALUES (28, 'Sales') RETURNING id");
            Execute(NetDb, "INSERT INTO cardholders(firstname, lastname, employeeid) VALUES ('Anne', 'Lee', 'H1')");

            // The module starts before the file exists, so the file arrives while the module is
            // running.
            fixture.StartModule(ExTaskType.CardholdersImport, 1, NetDb);
            string staged = Path.Combine(root, "people.csv");
            File.WriteAllText(staged, "First,Last,Badge,Dept\nAnn,Lee,H1,Sales\nBob,Ray,H2,Unknown\n");
            // Writing elsewhere and then moving means the file shows up in the hot folder already
            // complete, never half written.
            File.Move(staged, Path.Combine(hot, "people.csv"));

            // An imported file leaves the hot folder for the complete folder.
            var until = DateTime.Now.AddSeconds(30);
            while (!File.Exists(Path.Combine(complete, "people.csv")) && DateTime.Now < until)
                Thread.Sleep(200);
            // All log files are joined into the assertion message, so a timeout shows what the
            // module logged.
            string importLog = string.Join("\n", Array.ConvertAll(Directory.GetFiles(log), File.ReadAllText));
            Assert.True(File.Exists(Path.Combine(complete, "people.csv")), importLog);

            // H1 matched by EmployeeID and updated, its department name made the entry's ID; H2 added,
            // its unknown department dropped (unknown items are not imported).
            Assert.Equal(1L, Scalar(NetDb, "SELECT count(*) FROM cardholders WHERE employeeid = 'H1'"));
            Assert.Equal("Ann", Scalar(NetDb, "SELECT firstname FROM cardholders WHERE employeeid = 'H1'"));
            Assert.Equal(sales, Scalar(NetDb, "SELECT department FROM cardholders WHERE employeeid = 'H1'"));
            // The query finds the row only if its department is null, so a stored department fails
            // the check.
            Assert.Equal("Ray", Scalar(NetDb, "SELECT lastname FROM cardholders WHERE employeeid = 'H2' AND department IS NULL"));
            Directory.Delete(root, true);
        }

        [Fact]
        public void GalneToResidents_WithTheDormFile_BecomeCardholderChanges()
        {
            int north = (int)Scalar(NetDb, "INSERT INTO accesslevels(name) VALUES ('North Hall') RETURNING id");
            int south = (int)Scalar(NetDb, "INSERT INTO accesslevels(name) VALUES ('South Hall') RETURNING id");
            int lobby = (int)Scalar(NetDb, "INSERT INTO accesslevels(name) VALUES ('Lobby') RETURNING id");
            // G2 lived in North and moves to South.
            int g2 = (int)Scalar(NetDb, "INSERT INTO cardholders(firstname, lastname, employeeid, buildingname, dateupdate) VALUES ('Bob', 'Ray', 'G2', 'North', '2020-01-01') RETURNING id");
            // G2 already has card 2001 in slot 1, the same number its RMS row carries in card1.
            int g2Card = (int)Scalar(NetDb, "INSERT INTO cards(cardholderid, cardnumber, encodedcardnumber, cardformat) VALUES (@h, 1, 2001, 1) RETURNING id", ("h", g2));
            // accesslevelnameid is Card_AccessLevel0's numeric value, which puts North in the
            // card's first level slot.
            Execute(NetDb, "INSERT INTO cardaccesslevels(cardid, accesslevelid, accesslevelnameid) VALUES (@c, @l, @n)",
                ("c", g2Card), ("l", north), ("n", (int)CardholderField.Card_AccessLevel0));
            // Columns are aliased in SelectQuery to the names the module reads: EmployeeID, Card1
            // and so on.
            Execute(RmsDb, "CREATE TABLE residents(employeeid text, firstname text, lastname text, building text, card1 bigint, card2 bigint, card3 bigint)");
            Execute(RmsDb, "INSERT INTO residents VALUES ('G1', 'Ann', 'Lee', 'North', 1001, NULL, NULL), ('G2', 'Bob', 'Ray', 'South', 2001, NULL, NULL)");

            // Each line maps a building name from the residents table to an access level name
            // created above.
            File.WriteAllText(Path.Combine(AppContext.BaseDirectory, Prefix + "dorms.txt"), "North, North Hall, 1\nSouth, South Hall, 2\n");
            // Source and staging connections both point at RmsDb. The card formats (7), the
            // expiration date and the mandatory Lobby level are each checked below.
            File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "GalleLin.ExTasks.GalneTo.config"),
                "<configuration>" +
                $"<SqlConnectionString>{Admin}{RmsDb}</SqlConnectionString>" +
                "<SelectQuery>SELECT employeeid AS \"EmployeeID\", firstname AS \"FirstName\", lastname AS \"LastName\", building AS \"Building\", " +
                "card1 AS \"Card1\", card2 AS \"Card2\", card3 AS \"Card3\" FROM residents ORDER BY employeeid</SelectQuery>" +
                $"<MinutsBetweenCheck>60</MinutsBetweenCheck><DormFile>{Prefix}dorms.txt</DormFile>" +
                $"<SqlConnectionStagingString>{Admin}{RmsDb}</SqlConnectionStagingString>" +
                "<Card1CardFormat>7</Card1CardFormat><Card2CardFormat>7</Card2CardFormat><Card3CardFormat>7</Card3CardFormat>" +
                "<AccessLevelExpirationDate>2099-12-31</AccessLevelExpirationDate>" +
                "<MandatoryAccessLevels><string>Lobby</string></MandatoryAccessLevels><AllowDeleteRecords>true</AllowDeleteRecords>" +
                "</configuration>");

            fixture.StartModule(ExTaskType.GalneTo, 1, NetDb);

            const string levels = "SELECT string_agg(l.accesslevelid::text, ',' ORDER BY l.accesslevelid) FROM cardaccesslevels l " +
                "JOIN cards c ON c.id = l.cardid JOIN cardholders h ON h.id = c.cardholderid WHERE h.employeeid = @e";
            // G2 gaining South is the sign the cycle ran. The rows are read in employee ID order,
            // so G1 has been handled before G2.
            WaitFor(NetDb, "SELECT 1 FROM cardaccesslevels l JOIN cards c ON c.id = l.cardid WHERE c.cardholderid = @h AND l.accesslevelid = @l",
                ("h", g2), ("l", south));
            // G1 is new: its card 1 with its building's level and the mandatory one, until the expiration date.
            Assert.Equal("Lee", Scalar(NetDb, "SELECT lastname FROM cardholders WHERE employeeid = 'G1'"));
            // The cardformat of 7 comes from Card1CardFormat, not from any value in the residents
            // row.
            Assert.Equal(7, Scalar(NetDb, "SELECT c.cardformat FROM cards c JOIN cardholders h ON h.id = c.cardholderid WHERE h.employeeid = 'G1' AND c.cardnumber = 1 AND c.encodedcardnumber = 1001"));
            Assert.Equal($"{north},{lobby}", Scalar(NetDb, levels, ("e", "G1")));
            // Lobby reaches only G1, the new cardholder, so the largest Lobby expiration must
            // equal the configured date.
            Assert.Equal(new DateTime(2099, 12, 31), Scalar(NetDb, "SELECT max(expirationtime) FROM cardaccesslevels WHERE accesslevelid = @l", ("l", lobby)));
            // G2 moved: the old building's level is gone, the new one is there, no mandatory level (not new).
            Assert.Equal($"{south}", Scalar(NetDb, levels, ("e", "G2")));
            // Its names are unchanged and the update stores no building, so its record is not rewritten (nor on the next cycle).
            Assert.Equal(new DateTime(2020, 1, 1), Scalar(NetDb, "SELECT dateupdate FROM cardholders WHERE id = @h", ("h", g2)));
        }

        [Fact]
        public async Task Event_ReachingTheRaveModule_IsPostedToTheRaveServer()
        {
            // The stub captures incoming HTTP requests and is disposed when the test ends.
            using var rave = new RaveServerStub();
            // The value's StateID and ValueID fill EventCategoryID and EventTypeID in the
            // settings, so the message below matches that event entry.
            var value = new EventStateValue.SoftwareConfiguration(EventStateValue.SoftwareConfiguration.ValueIDs.TaskStarted);
            string template = Path.Combine(AppContext.BaseDirectory, Prefix + "rave-alert.xml");
            // The template's identifier of 0 is checked at the end as replaced in the posted body.
            File.WriteAllText(template, "<alert><identifier>0</identifier><sent /><info><event>Door forced</event></info></alert>");
            File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "RaveNotification.json"), JsonSerializer.Serialize(new[]
            {
                new
                {
                    // The stub's Url ends in a slash, which is why the captured path is
                    // "/api/alerts".
                    CustomerID = 1, UserName = "rave", Password = "secret", ServerUrl = rave.Url + "api/alerts",
                    Events = new[] { new { ObjectType = (int)ObjectType.Door, ObjectID = 5, EventCategoryID = (int)value.StateID, EventTypeID = Convert.ToInt32(value.ValueID), FileName = template } },
                },
            }));
            fixture.StartModule(ExTaskType.RaveNotification, 1, NetDb);

            // Sent through the host as the routing manager sends it; the module reads its settings in
            // the background, so the event goes again until the server has it.
            var message = new HardwareEventMessage { CompanyID = 1, ObjectTypeID = ObjectType.Door, ObjectID = 5, Time = DateTime.Now, StateValueID = value, Tenants = new() { 0 } };
            RaveRequest request = null;
            for (var until = DateTime.Now.AddSeconds(30); request == null && DateTime.Now < until;)
            {
                await fixture.Client.Send(message);
                // TryTake waits up to one second for a captured request before the loop sends the
                // message again.
                rave.Requests.TryTake(out request, 1000);
            }

            Assert.NotNull(request);
            Assert.Equal("POST", request.Method);
            Assert.Equal("/api/alerts", request.Path);
            // HTTP Basic: the Base64 of user name and password from the settings, joined by a
            // colon.
            Assert.Equal("Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes("rave:secret")), request.Authorization);
            Assert.Contains("<event>Door forced</event>", request.Body);
            Assert.DoesNotContain("<identifier>0</identifier>", request.Body);
        }
    }
}
