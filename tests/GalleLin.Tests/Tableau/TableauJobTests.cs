using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.ExTasks.Tableau.Common;
using Newtonsoft.Json;
using Xunit;

namespace GalleLin.Tests.Tableau
{
    /// <summary>
    /// 050 Tableau loaded behind the licence gate in the external-task manager host, its account in the
    /// company's options pointing at the Tableau stand-in, the DoorsSwipes report (054 plugin) listed, and
    /// in the company's log database an access-control event of the day, one of the day before and a system
    /// event of the day.
    /// </summary>
    public sealed class TableauJobFixture : IAsyncLifetime
    {
        public TableauServer.TableauServer Server { get; } = new("reports", "tableau-secret", "ultra", "Access Control");
        public ExTaskJobHost Host { get; } = new("t18t_", TableauServer.TableauServer.Root);

        public async Task InitializeAsync()
        {
            await Server.StartAsync();
            await Host.CreateDatabasesAsync(new[] { "net*.sql" }, new[] { "log.routingmanager.sql", "log.tableau.sql" });
            await TestDatabase.ExecuteAsync(Host.Net, @"INSERT INTO customeroptions (name, value) VALUES ('TableauLogin', 'reports'), ('TableauPassword', 'tableau-secret'),
                ('TableauSiteName', 'ultra'), ('TableauServerAddress', @p0), ('TableauProjectName', 'access control')", Server.Address);
            await TestDatabase.ExecuteAsync(Host.Net, "INSERT INTO tableaureports (id, name, filename, workbookname) VALUES (1, 'Doors swipes', 'DoorsSwipes', 'DoorsSwipes')");
            await TestDatabase.ExecuteAsync(Host.Log, @"INSERT INTO eventcategories (id, name) VALUES (5, 'Access Control'), (2, 'System');
                INSERT INTO eventtypes (eventcategoryid, eventid, eventtext) VALUES (5, 1, 'Access granted'), (2, 1, 'Service started');
                INSERT INTO objecttypes (id, name) VALUES (17, 'Card'), (3, 'Door'), (0, 'None');
                INSERT INTO hardwaretypes (id, name) VALUES (1, 'Mercury');
                INSERT INTO events (eventcategoryid, eventid, origintypeid, originid, originname, objecttypeid, objectid, objectname, encodedcardnumber, facilitycode, hardwaretypeid, dateadd, timeoffset, servertimeoffset) VALUES
                (5, 1, 3, 4, 'Front door', 17, 9, 'Smith, Anna', 1234, 12, 1, '2025-01-10 12:00', 120, 60),
                (5, 1, 3, 4, 'Front door', 17, 9, 'Smith, Anna', 1234, 12, 1, '2025-01-09 12:00', 120, 60),
                (2, 1, 0, 0, '', 0, 0, 'Service', NULL, NULL, 1, '2025-01-10 12:30', 120, 60)");
            await Host.StartHostAsync();
            await Host.StartBehindTheGateAsync(ExTaskType.Tableau);
            // The module's start signs in, finds the project and signs out.
            for (int i = 0; i < 300 && Server.SignOuts == 0; i++)
                await Task.Delay(100);
        }

        public async Task DisposeAsync()
        {
            await Host.DisposeAsync();
            await Server.DisposeAsync();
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
        public async Task DoorsSwipesExport_WritesTheDaysSwipesIntoTheWorkbook_AndPublishesIt()
        {
            var request = new TableauRequest { ReportID = 1 };
            request.Parameters["StartTime"] = "2025-01-10T00:00:00";
            request.Parameters["EndTime"] = "2025-01-11T00:00:00";
            var started = JsonConvert.DeserializeObject<TableauResponse>(await Command(ExTaskCommandType.TableauStartReportGeneration, JsonConvert.SerializeObject(request)));
            Assert.False(started.IsFinished, started.Message);

            TableauResponse result = started;
            for (int i = 0; i < 300 && !result.IsFinished; i++)
            {
                await Task.Delay(100);
                result = JsonConvert.DeserializeObject<TableauResponse>(await Command(ExTaskCommandType.TableauCheckExecutionResult, started.RequestID.ToString()));
            }
            Assert.True(result.IsSuccess, result.Message);

            Assert.True(fixture.Server.Workbooks.TryTake(out var workbook, TimeSpan.FromSeconds(5)));
            Assert.Equal("DoorsSwipes", workbook.Name);
            Assert.Equal(fixture.Server.ProjectID, workbook.ProjectID);
            using var twbx = new ZipArchive(new MemoryStream(workbook.File));
            Assert.NotNull(twbx.GetEntry("DoorsSwipes.twb"));
            using var csv = new StreamReader(twbx.GetEntry("Data/DoorsSwipes/DoorsSwipes.csv").Open());
            // The day's access-control event only, its time as the event's own (12:00 - 60 + 120 min).
            Assert.Equal(new[]
            {
                "EventCategory;EventName;CustomText;OriginTypeName;OriginID;OriginName;ObjectType;ObjectID;ObjectName;EncodedCardNumber;FacilityCode;EventTime",
                "Access Control;Access granted;;Door;4;Front door;Card;9;Smith, Anna (12-1234);1234;12;2025-01-10 13:00:00",
            }, csv.ReadToEnd().Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries));
        }

        private Task<string> Command(ExTaskCommandType command, string json) => fixture.Host.Client.ExecuteExTaskCommandAsync(
            new ExTaskCommand { CompanyID = ExTaskJobHost.CompanyID, ExTaskType = ExTaskType.Tableau, CommandID = command, JsonParams = json });
    }
}
