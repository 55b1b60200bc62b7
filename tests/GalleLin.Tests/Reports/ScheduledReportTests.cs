/*
 * Runs the scheduler host end to end on its own t30_ databases, with a local SMTP server and a
 * temporary folder standing in for the company's report and archive folders. The main test seeds
 * options, tenants, access data, DCD devices and log events. It then runs a historical-log archive
 * job and waits for it to finish. Only after that does it create the report schedules, so the
 * user-history report reads archived rows. Each report's row in reportscheduled gives its file,
 * mail result and error, which the test checks along with the mail received. Two reports are also
 * run directly through ReportRunner, and a second test checks one AutoMapper mapping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ClosedXML.Excel;
using GalleLin.ClientCommon.WebServiceModels.Reports;
using GalleLin.Common;
using GalleLin.ReportCommon;
using GalleLin.ReportCommon.Models;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.Tests.Scheduler;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using netDumbster.smtp;
using Xunit;
using static GalleLin.Tests.TestDatabase;

namespace GalleLin.Tests.Reports
{
    /// <summary>
    /// The scheduler host (started as SchedulerHostFixture starts it, on its own databases t30_*) runs
    /// the report schedules the client's report-schedule screen saves (task type Reports).
    /// </summary>
    public class ScheduledReportTests
    {
        /// <summary>
        /// Log events and schedules written here stay apart from the shared fixture's t14_
        /// databases.
        /// </summary>
        private const string Prefix = "t30_", Net = Prefix + "net", Log = Prefix + "log";

        /// <summary>
        /// At their time, a tenants report (csv) and an events report of the previous day (xlsx) are
        /// written into the company's reports folder, mailed and recorded; a report type without a
        /// data source is recorded with its message; a users-by-access-point report (csv, not mailed) lists a card's access levels;
        /// the DCD door and RCD status (each device named), schedule, device map and doors-by-tenant reports list their rows, the DCD
        /// doors' configuration (7) lists each door's settings and time period names, narrowed by its door or controller filter
        /// (so too on the client's report path), a
        /// user's history over part of an archive (written by the archiving job) lists the archived rows inside its range only, and a door's access
        /// history (its filters stored as the schedule screen stores them) lists that door's DCD events only (DCD in their hardware column), as do the
        /// event monitor's report of the door and the Doors screen's access history.
        /// </summary>
        [Fact]
        public async Task ScheduledReports_AreWrittenMailedAndRecorded()
        {
            // Creates the master, net and log databases, with company 1 pointing at the net and
            // log ones.
            SchedulerHostFixture.CreateDatabases(Prefix);
            // The server takes whatever the scheduler mails, and its received mail is checked at
            // the end of the test.
            using var smtp = SimpleSmtpServer.Start(FreePort());
            // This folder holds every report file and the archive zip, and the finally block
            // deletes it with its contents.
            var folder = Directory.CreateTempSubdirectory("t30_reports").FullName;
            // ReportsPath, UltraFoldersPath and HistoricalLog all point at the same folder. That
            // is why each recorded report result can be combined with folder to find its file.
            foreach (var (name, value) in new[] { ("SmtpServer", "127.0.0.1"), ("SmtpServerPort", smtp.Configuration.Port.ToString()), ("SmtpEmail", "system@example.com"), ("ReportsPath", folder), ("UltraFoldersPath", folder), ("HistoricalLog", folder) })
                Execute(Net, "INSERT INTO customeroptions(name, value) VALUES (@name, @value)", ("name", name), ("value", value));
            // The comma in "South, Annex" forces the CSV writer to quote the name, which is
            // checked after the tenants report runs.
            Execute(Net, "INSERT INTO tenants(id, name) VALUES (1, 'North Tower'), (2, 'South, Annex')");
            // Door 7 sits on controller 2 with no card-only time period, while door 8 sits on
            // controller 1 with period 1 ("Office hours"). The doors-configuration checks below
            // rely on this difference.
            Execute(Net, "INSERT INTO timeperiods(id, name) VALUES (1, 'Office hours'); INSERT INTO accesslevels(id, name) VALUES (1, 'Staff'); "
                + "INSERT INTO accesslevelobjects(accesslevelid, objectid, objecttypeid, hardwaretypeid, timeperiodid) VALUES (1, 1, 1, 1, 1); "
                + "INSERT INTO cardholders(id, firstname, lastname) VALUES (1, 'Ann', 'Lee'); INSERT INTO cards(id, cardholderid, cardnumber, encodedcardnumber) VALUES (1, 1, 1, 1001); "
                + "INSERT INTO cardaccesslevels(cardid, accesslevelid, accesslevelnameid) VALUES (1, 1, 1); "
                + "INSERT INTO dcdsites(id, name, tenantid) VALUES (1, 'Lobby site', 1), (2, 'Garage site', 1); "
                + "INSERT INTO dcddoors(id, name, tenantid, controllerid, address, cardonlytimeperiod) VALUES (7, 'Door seven', 1, 2, 1, 0), (8, 'Door eight', 1, 1, 2, 1); "
                + "INSERT INTO dcdrcds(id, name, tenantid, controllerid) VALUES (1, 'Gate RCD', 1, 1)");
            // Only door 8 and the RCD get a status row, so the DCD status reports have something
            // to list for them.
            foreach (var (id, type, category) in new[] { (8, ObjectType.DCDDoor, EventStateIDs.DCDDoorStatus), (1, ObjectType.DCDRcd, EventStateIDs.DCDRcdStatus) })
                Execute(Net, "SELECT objectstatus_update(@id, @category, @type, 1)", ("id", id), ("category", (int)category), ("type", (int)type));
            // Both door events fall at 22:00 yesterday, which is inside every history range below
            // and newer than the two-day archive cut-off.
            foreach (var door in new[] { 7, 8 })
                Execute(Log, "INSERT INTO events(eventcategoryid, eventid, objecttypeid, objectid, objectname, encodedcardnumber, facilitycode, hardwaretypeid, dateadd) "
                    + "VALUES (5, 1, @type, @door, @name, 0, 0, 1, @at)", ("type", (int)ObjectType.DCDDoor), ("door", door), ("name", "Event at door " + door), ("at", DateTime.Today.AddHours(-2)));
            // The three cardholder events sit at noon yesterday, 3 days back and 5 days back. The
            // archive (older than 2 days) takes the last two. The user-history range (-4 to -2
            // days) then keeps "Old door" but not "Older door".
            foreach (var (at, objectName) in new[] { (DateTime.Today.AddHours(-12), "Yesterday door"), (DateTime.Today.AddDays(-3), "Old door"), (DateTime.Today.AddDays(-5), "Older door") })
                Execute(Log, "INSERT INTO events(eventcategoryid, eventid, objecttypeid, objectid, objectname, encodedcardnumber, facilitycode, hardwaretypeid, dateadd) "
                    + "VALUES (1, 1, @type, 1, @name, 0, 1, 1, @at)", ("type", (int)ObjectType.Cardholder), ("name", objectName), ("at", at));

            // RecordingControllerManager is bound on the port the host uses as its routing
            // manager. The returned provider is the scheduler's gRPC client.
            var (host, routingManager, client) = SchedulerHostFixture.Start(Prefix, new[] { GalleLin.Grpc.ControllerManager.ControllerManager.BindService(new RecordingControllerManager()) });
            try
            {
                // Stores a run-once Reports schedule due three seconds after this call, plus its
                // parameter rows. It does not announce the schedule; that happens in the loop
                // after all schedules exist.
                int Schedule(params (string Name, string Value)[] parameters)
                {
                    var id = Convert.ToInt32(Scalar(Net, "INSERT INTO schedules(scheduletypeid, runonce, runonceon) VALUES (@type, true, @at) RETURNING id",
                        ("type", (int)ScheduleTaskType.Reports), ("at", DateTime.Now.AddSeconds(3))));
                    foreach (var (name, value) in parameters)
                        Execute(Net, "INSERT INTO scheduleparameters(scheduleid, paramname, paramvalue) VALUES (@id, @name, @value)", ("id", id), ("name", name), ("value", value));
                    return id;
                }
                // Months 0 and Days 2 make the archive take events older than two days.
                var archive = Convert.ToInt32(Scalar(Net, "INSERT INTO schedules(scheduletypeid, runonce, runonceon) VALUES (@type, true, @at) RETURNING id",
                    ("type", (int)ScheduleTaskType.HistoricalLogArchiving), ("at", DateTime.Now.AddSeconds(2))));
                Execute(Net, "INSERT INTO scheduleparameters(scheduleid, paramname, paramvalue) VALUES (@id, 'Months', '0'), (@id, 'Days', '2')", ("id", archive));
                await client.GetRequiredService<ISchedule>().ScheduleChanged(1, archive);
                // Waiting for the one logfiles row ensures the archive is written before any
                // report schedule is created or due.
                Assert.True(await SchedulerHostFixture.WaitFor(() => Task.FromResult(Convert.ToInt64(Scalar(Log, "SELECT count(*) FROM logfiles")) == 1)));
                // EmailFileType 3 yields a CSV file (read line by line below), and 2 yields an
                // .xlsx file.
                int tenants = Schedule(("ReportID", "33"), ("ReportName", "Tenants"), ("Email", "ops@example.com"), ("EmailFileType", "3"));
                // The "c" format turns one day back into "-1.00:00:00". The events report then
                // covers the previous day: it includes noon yesterday but not 3 days back.
                int events = Schedule(("ReportID", "11"), ("ReportName", "Events Report"), ("Email", "ops@example.com"), ("EmailFileType", "2"),
                    ("DateTimeRangeOffset", TimeSpan.FromDays(-1).ToString("c")));
                // Report 105 has no data source, so its run records an error instead of a file.
                int eventLog = Schedule(("ReportID", "105"), ("ReportName", "EventLog"), ("EmailFileType", "0"));
                // With no Email parameter this report is written but not mailed, so its email
                // result stays empty.
                int users = Schedule(("ReportID", "38"), ("ReportName", "Users by Access Point"), ("EmailFileType", "3"));
                // DoorID 8 narrows the configuration report to door 8, so "Door seven" must not
                // appear in its file.
                int doorsConfig = Schedule(("ReportID", "7"), ("ReportName", "Doors Configuration"), ("EmailFileType", "3"), ("DoorID", "8"));
                // Maps each schedule id to a substring that one line of its report file must
                // contain. Each key is created as the dictionary is built.
                var listed = new Dictionary<int, string>
                {
                    [Schedule(("ReportID", "29"), ("ReportName", "DCD Door Status"), ("EmailFileType", "3"))] = "8,Door eight,",
                    [Schedule(("ReportID", "31"), ("ReportName", "DCD RCD Status"), ("EmailFileType", "3"))] = "1,Gate RCD,",
                    [doorsConfig] = "Door eight,,True,2,Undefined,Undefined,None,None,False,0,,Office hours,",
                    [Schedule(("ReportID", "34"), ("ReportName", "Schedule"), ("EmailFileType", "3"), ("ScheduleTaskTypes", ((int)ScheduleTaskType.Reports).ToString()))] = ",Reports,0,True,Reports,OnceAt,",
                    [Schedule(("ReportID", "39"), ("ReportName", "Device Map"), ("EmailFileType", "3"))] = "Gate RCD",
                    [Schedule(("ReportID", "40"), ("ReportName", "Door by Tenants"), ("EmailFileType", "3"))] = "Door eight",
                    [Schedule(("ReportID", "42"), ("ReportName", "DCD Door History"), ("EmailFileType", "3"), ("DateTimeRangeFrom", DateTime.Today.AddDays(-3).ToString("u")),
                        ("DateTimeRangeTo", DateTime.Today.AddDays(1).AddSeconds(-1).ToString("u")), ("DateTimeRangeIsInclusive", "False"), ("DoorIDs", "8"), ("DoorNames", "Door eight"))] = "Event at door 8,0,0,,,DCD,",
                    [Schedule(("ReportID", "41"), ("ReportName", "User History"), ("EmailFileType", "3"), ("DateTimeRangeFrom", DateTime.Today.AddDays(-4).ToString("u")),
                        ("DateTimeRangeTo", DateTime.Today.AddDays(-2).ToString("u")), ("ObjectIDs", "1"))] = "Old door",
                };
                // Announcing each schedule for company 1 lets the host load it and run it at its
                // time.
                foreach (var id in new[] { tenants, events, eventLog, users }.Concat(listed.Keys))
                    await client.GetRequiredService<ISchedule>().ScheduleChanged(1, id);

                // Expects one reportscheduled row per schedule: 4 plus the 8 listed, so 12.
                Assert.True(await SchedulerHostFixture.WaitFor(() => Task.FromResult(Convert.ToInt64(Scalar(Net, "SELECT count(*) FROM reportscheduled")) == 4 + listed.Count)));
                (string File, string Email, string Error) Run(int id)
                {
                    // coalesce and concat_ws make the row always split into three parts. For
                    // example, "file.csv|Sent|" becomes file, "Sent" and an empty error.
                    var row = Scalar(Net, "SELECT concat_ws('|', coalesce(reportresult, ''), coalesce(emailresult, ''), coalesce(error, '')) FROM reportscheduled WHERE scheduledtaskid = @id", ("id", id)).ToString().Split('|');
                    return (row[0], row[1], row[2]);
                }

                var tenantsRun = Run(tenants);
                Assert.Equal(("Sent", ""), (tenantsRun.Email, tenantsRun.Error));
                var csv = File.ReadAllLines(Path.Combine(folder, tenantsRun.File));
                // The header row must have a Name column.
                Assert.Contains("Name", csv[0].Split(','));
                // The leading comma shows a column comes before the tenant id.
                Assert.Contains(csv, x => x.Contains(",1,North Tower,"));
                Assert.Contains(csv, x => x.Contains(",2,\"South, Annex\","));

                var eventsRun = Run(events);
                Assert.Equal(("Sent", ""), (eventsRun.Email, eventsRun.Error));
                Assert.EndsWith(".xlsx", eventsRun.File);
                using (var workbook = new XLWorkbook(Path.Combine(folder, eventsRun.File)))
                {
                    // The first used cell is the report's title, and the cells that follow carry
                    // the event rows.
                    var cells = workbook.Worksheet(1).CellsUsed().Select(x => x.GetString()).ToList();
                    Assert.Equal("Events Report", cells[0]);
                    Assert.Contains("Yesterday door", cells);
                    Assert.DoesNotContain("Old door", cells);
                }

                // The error must name the missing data source rather than leave a file.
                Assert.Contains("has no data source", Run(eventLog).Error);

                var usersRun = Run(users);
                Assert.Equal(("", ""), (usersRun.Email, usersRun.Error));
                // The cardholder's row starts with last then first name and carries the seeded
                // access level, time period and encoded card 1001.
                Assert.Contains(File.ReadAllLines(Path.Combine(folder, usersRun.File)), x => x.StartsWith("Lee,Ann,") && x.Contains(",Staff,Office hours,1,0,1001,"));

                foreach (var (id, row) in listed)
                {
                    var run = Run(id);
                    Assert.Equal("", run.Error);
                    var lines = File.ReadAllLines(Path.Combine(folder, run.File));
                    Assert.Contains(lines, x => x.Contains(row));
                    // No file may show door 7's event or the event 5 days back. The
                    // doors-configuration file must also leave out door seven.
                    Assert.DoesNotContain(lines, x => x.Contains("door 7") || x.Contains("Older door") || (id == doorsConfig && x.Contains("Door seven")));
                }

                // The event monitor's report of door 8 and the Doors screen's access history of door 8, with the filters they pass.
                using (var scope = host.Services.CreateScope())
                {
                    // The runner resolved from this scope reads through this configuration, which
                    // points it at this test's databases and company 1.
                    scope.ServiceProvider.GetRequiredService<IReportData>().Configuration = new ReportConfiguration { DatabaseName = Net, LogDatabaseName = Log, CompanyID = 1 };
                    var runner = scope.ServiceProvider.GetRequiredService<ReportRunner>();
                    // Type 11 is filtered by device as the event monitor passes it, and type 42 by
                    // door ids, with typed values instead of stored strings. Both must yield only
                    // door 8's event.
                    foreach (var (type, filters) in new[]
                    {
                        (11, new Dictionary<string, object> { { "DateRangeFrom", DateTime.Now.AddDays(-7) }, { "DateRangeTo", DateTime.Now }, { "DeviceId", 8 }, { "DeviceType", ObjectType.DCDDoor } }),
                        (42, new Dictionary<string, object> { { "DateTimeRangeFrom", DateTime.Today.AddDays(-3) }, { "DateTimeRangeTo", DateTime.Today.AddDays(1).AddSeconds(-1) },
                            { "DateTimeRangeIsInclusive", false }, { "DoorIDs", new[] { 8 } }, { "DoorNames", "Door eight" } }),
                    })
                    {
                        using var report = await runner.GetReport(new ReportType { ID = type, Name = "History" }, filters);
                        Assert.Equal("Event at door 8", Assert.Single(((IEnumerable)report.DataSource).Cast<HistoricalLogRowReport>()).ObjectName);
                    }
                    // The doors' configuration with the report screen's tenant, controller and door filters (-1 is all).
                    foreach (var (filter, value, doors) in new[] { ("TenantID", -1, "Door eight:Office hours,Door seven:"), ("ControllerID", 2, "Door seven:"), ("DoorID", 8, "Door eight:Office hours") })
                    {
                        using var report = await runner.GetReport(new ReportType { ID = 7, Name = "Doors Configuration" },
                            new Dictionary<string, object> { ["TenantID"] = -1, ["ControllerID"] = -1, ["DoorID"] = -1, [filter] = value });
                        Assert.Equal(doors, string.Join(",", ((IEnumerable)report.DataSource).Cast<DCDDoorConfig>().Select(x => x.Name + ":" + x.CardOnlyTimePeriod)));
                    }
                }

                // Only the tenants and events schedules carry an Email parameter, so exactly two
                // mails arrive.
                Assert.Equal(2, smtp.ReceivedEmailCount);
                Assert.All(smtp.ReceivedEmail, mail => Assert.Equal("ops@example.com", mail.ToAddresses.Single().Address));
                // The tenants mail must carry a part whose headers name the written file.
                Assert.Contains(smtp.ReceivedEmail, mail => mail.Subject == "Tenants" && mail.MessageParts.Any(p => p.HeaderData.Contains(tenantsRun.File)));
            }
            finally
            {
                // Each shutdown waits at most 10 seconds. The t30_ databases are left in place.
                host.StopAsync().Wait(TimeSpan.FromSeconds(10));
                host.Dispose();
                routingManager.ShutdownAsync().Wait(TimeSpan.FromSeconds(10));
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// The report server's profile maps a client routing template target back to the record with its
        /// routing level in RoutingLevelID, the member the record's map to the client and the routing manager read.
        /// </summary>
        [Fact]
        public void RoutingTemplateTarget_MapsBackWithItsRoutingLevelID()
        {
            // The mapper is built from the report server's profile alone.
            var mapper = new AutoMapper.MapperConfiguration(c => c.AddProfile<GalleLin.ReportServerCommon.Infrastructure.AutoMapperProfile>()).CreateMapper();
            var target = mapper.Map<GalleLin.DataProvider.Models.MillenniumNet.RoutingTemplatesTarget>(
                new GalleLin.ClientCommon.WebServiceModels.AlarmEventDefinition.RoutingTemplateTarget { RoutingLevel = RoutingLevel.Secondary });
            // The client's RoutingLevel must come back in RoutingLevelID.
            Assert.Equal(RoutingLevel.Secondary, target.RoutingLevelID);
        }
    }
}
