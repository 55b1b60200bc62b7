using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.Common;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GalleLin.Tests.Tableau
{
    /// <summary>
    /// GalleLin.ExTasks.Tableau Tableau loaded behind the licence gate in the external-task manager host, its account in the
    /// company's options pointing at the Tableau stand-in, the DoorsSwipes report (GalleLin.ExTasks.Tableau.DoorsSwipes.Server plugin) listed, and
    /// in the company's log database an access-control event of the day, one of the day before and a system
    /// event of the day. The host runs as from its own output folder (GalleLin.GrpcExTaskManager/host, its base directory there):
    /// the module from its extaskmodules/, the workbook plugin and template from its Tableau/, binding to
    /// what the host ships; this test process references neither GalleLin.ExTasks.Tableau nor the plugin.
    /// </summary>
    public sealed class TableauJobFixture : IAsyncLifetime
    {
        public TableauServer.TableauServer Server { get; } = new("reports", "tableau-secret", "ultra", "Access Control");
        public ExTaskJobHost Host { get; } = new("t18t_", TableauServer.TableauServer.Root);

        private readonly object baseDirectory = AppContext.GetData("APP_CONTEXT_BASE_DIRECTORY");

        public async Task InitializeAsync()
        {
            AppContext.SetData("APP_CONTEXT_BASE_DIRECTORY", GalleLin.Tests.ControllerManager.CommunicatorJobFixture.OutputOf(Path.Combine("GalleLin.GrpcExTaskManager", "host")) + Path.DirectorySeparatorChar);
            await Server.StartAsync();
            await Host.CreateDatabasesAsync(new[] { "net*.sql" }, new[] { "log.routingmanager.sql", "log.tableau.sql" });
            await TestDatabase.ExecuteAsync(Host.Net, @"INSERT INTO customeroptions (name, value) VALUES ('TableauLogin', 'reports'), ('TableauPassword', 'tableau-secret'),
                ('TableauSiteName', 'ultra'), ('TableauServerAddress', @p0), ('TableauProjectName', 'access control')", Server.Address);
            await TestDatabase.ExecuteAsync(Host.Net, "INSERT INTO tableaureports (id, name, filename, workbookname) VALUES (1, 'Doors swipes', 'DoorsSwipes', 'DoorsSwipes')");
            await TestDatabase.ExecuteAsync(Host.Log, @"INSERT INTO eventcategories (id, name) VALUES (5, 'Access Control'), (2, 'System');
                INSERT INTO eventtypes (eventcategoryid, eventid, eventtext) VALUES (5, 1, 'Access granted'), (2, 1, 'Service started');
                INSERT INTO events (eventcategoryid, eventid, origintypeid, originid, originname, objecttypeid, objectid, objectname, encodedcardnumber, facilitycode, hardwaretypeid, dateadd, timeoffset, servertimeoffset) VALUES
                (5, 1, 3, 4, 'Front door', 17, 9, 'Smith, Anna', 1234, 12, 1, '2025-01-10 12:00', 120, 60),
                (5, 1, 3, 4, 'Front door', 17, 9, 'Smith, Anna', 1234, 12, 1, '2025-01-09 12:00', 120, 60),
                (2, 1, 0, 0, '', 0, 0, 'Service', NULL, NULL, 1, '2025-01-10 12:30', 120, 60)");
            await Host.StartHostAsync();
            await Host.StartBehindTheGateAsync(ExTaskType.Tableau);
            // The module's start signs in, finds the project and signs out.
            for (int i = 0; i < 300 && Server.SignOuts == 0; i++)
                await Task.Delay(100);
            // A collection now finalizes whatever only weak references hold, as the host's own may at any time.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        public async Task DisposeAsync()
        {
            await Host.DisposeAsync();
            await Server.DisposeAsync();
            AppContext.SetData("APP_CONTEXT_BASE_DIRECTORY", baseDirectory);
        }
    }

    public class TableauJobTests : IClassFixture<TableauJobFixture>
    {
        private readonly TableauJobFixture fixture;

        public TableauJobTests(TableauJobFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public async Task DoorsSwipesExports_WriteTheirDaysSwipesIntoTheWorkbook_AndPublishIt_EachRequestWithItsOwnResult()
        {
            // Two overlapping requests (the 10th and the 9th), each polled by the id it was given.
            var tenth = await Start("2025-01-10T00:00:00", "2025-01-11T00:00:00");
            var ninth = await Start("2025-01-09T00:00:00", "2025-01-10T00:00:00");
            Assert.False((bool)tenth["IsFinished"], (string)tenth["Message"]);
            Assert.False((bool)ninth["IsFinished"], (string)ninth["Message"]);
            Assert.NotEqual((string)tenth["RequestID"], (string)ninth["RequestID"]);

            foreach (var started in new[] { tenth, ninth })
            {
                JObject result = started;
                for (int i = 0; i < 300 && !(bool)result["IsFinished"]; i++)
                {
                    await Task.Delay(100);
                    result = JObject.Parse(await Command(ExTaskCommandType.TableauCheckExecutionResult, (string)started["RequestID"]));
                }
                Assert.True((bool)result["IsSuccess"], (string)result["Message"]);
                Assert.Equal((string)started["RequestID"], (string)result["RequestID"]);
            }

            // Each workbook with its day's access-control event only, its time as the event's own (12:00 - 60 + 120 min).
            var days = new[] { Workbook(), Workbook() }.OrderBy(x => x).ToArray();
            Assert.Equal(new[]
            {
                "Access Control;Access granted;;DCD Door;4;Front door;Cardholder;9;Smith, Anna (12-1234);1234;12;2025-01-09 13:00:00",
                "Access Control;Access granted;;DCD Door;4;Front door;Cardholder;9;Smith, Anna (12-1234);1234;12;2025-01-10 13:00:00",
            }, days);
        }

        /// <summary>The swipe row of the next workbook published, checking its name, project and header.</summary>
        private string Workbook()
        {
            Assert.True(fixture.Server.Workbooks.TryTake(out var workbook, TimeSpan.FromSeconds(5)));
            Assert.Equal("DoorsSwipes", workbook.Name);
            Assert.Equal(fixture.Server.ProjectID, workbook.ProjectID);
            using var twbx = new ZipArchive(new MemoryStream(workbook.File));
            Assert.NotNull(twbx.GetEntry("DoorsSwipes.twb"));
            using var csv = new StreamReader(twbx.GetEntry("Data/DoorsSwipes/DoorsSwipes.csv").Open());
            var lines = csv.ReadToEnd().Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(2, lines.Length);
            Assert.Equal("EventCategory;EventName;CustomText;OriginTypeName;OriginID;OriginName;ObjectType;ObjectID;ObjectName;EncodedCardNumber;FacilityCode;EventTime", lines[0]);
            return lines[1];
        }

        private async Task<JObject> Start(string from, string to) => JObject.Parse(await Command(ExTaskCommandType.TableauStartReportGeneration,
            new JObject { ["ReportID"] = 1, ["Parameters"] = new JObject { ["StartTime"] = from, ["EndTime"] = to } }.ToString()));

        private Task<string> Command(ExTaskCommandType command, string json) => fixture.Host.Client.ExecuteExTaskCommandAsync(
            new ExTaskCommand { CompanyID = ExTaskJobHost.CompanyID, ExTaskType = ExTaskType.Tableau, CommandID = command, JsonParams = json });
    }
}
