/*
 * Tests the data provider's retry helper, ExecutionExceptionHelper, and a few of the contexts'
 * function calls. The first group builds SQL Server contexts that are never opened. ExecuteCode's
 * outcome there turns on the database name and on the type of exception thrown, and
 * IsNeedReRunCommandMsSql and ParseException are fed hand-made exceptions. The second group
 * creates the PostgreSQL database t_dataprovider and a function per test that echoes or records
 * its arguments. It then calls the context method and checks what went in or came back.
 */
using System;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.DataProvider;
using GalleLin.DataProvider.Interfaces;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace GalleLin.Tests.DataProvider
{
    /// <summary>
    /// The retry rule every stored-procedure call of the contexts runs under. The contexts are SQL
    /// Server ones that are never opened, so only the decision is exercised; the procedure calls
    /// at the end run on the test PostgreSQL, against stand-ins of the procedures they call.
    /// </summary>
    public class ExecutionExceptionHelperTests
    {
        /// <summary>
        /// Builds options only. The database name is the one thing the tests vary, and it decides
        /// whether ExecuteCode retries.
        /// </summary>
        private static DbContext SqlServerContext(string database) =>
            new DbContext(new DbContextOptionsBuilder().UseSqlServer($"Server=127.0.0.1;Database={database}").Options);

        [Fact]
        public void IsNeedReRunCommandMsSql_LooksAtTheInnermostErrorOnly()
        {
            // Only the innermost message holds the transport-level error 19 text. The wrappers
            // around it say nothing about the connection.
            var broken = new Exception("wrapper", new InvalidOperationException("outer",
                new Exception("A transport-level error... error: 19 - Physical connection is not usable")));
            // The outer message sounds like a connection fault, but the innermost one is a column
            // error, so no rerun is asked for.
            var otherError = new Exception("Connection is not open", new Exception("Invalid column name 'X'"));

            Assert.True(ExecutionExceptionHelper.IsNeedReRunCommandMsSql(broken));
            Assert.False(ExecutionExceptionHelper.IsNeedReRunCommandMsSql(otherError));
        }

        [Fact]
        public void ExecuteCode_RunsTheWorkOnceMore_AfterAFailureOutsideATransaction()
        {
            using var context = SqlServerContext("MillenniumLog");
            var runs = 0;

            // The first run throws (runs becomes 1) and the second returns 42. The failure is
            // swallowed and the work is run once more.
            var result = context.ExecuteCode(() => ++runs == 1 ? throw new InvalidOperationException("first run fails") : 42);

            Assert.Equal(42, result);
            Assert.Equal(2, runs);
        }

        [Fact]
        public void ExecuteCode_GivesUpAfterTheSecondFailure()
        {
            using var context = SqlServerContext("MillenniumLog");
            var runs = 0;

            // Each run puts its count in the message. "run 2" shows that the error thrown out is
            // the second one and that the first was dropped.
            var error = Assert.Throws<InvalidOperationException>(() =>
                context.ExecuteCode<int>(() => throw new InvalidOperationException($"run {++runs}")));

            Assert.Equal("run 2", error.Message);
        }

        [Fact]
        public void ExecuteCode_DoesNotRetryAnErrorMeantForTheUser()
        {
            using var context = SqlServerContext("MillenniumLog");
            var runs = 0;

            // The true argument marks the error as visible to the user, the same flag
            // ParseException sets. Such errors are rethrown at once, so runs stays at 1.
            Assert.Throws<ExecutionException>(() =>
                context.ExecuteCode<int>(() => { runs++; throw new ExecutionException("Name taken", true); }));

            Assert.Equal(1, runs);
        }

        [Fact]
        public void ExecuteCode_NeverRetriesWorkOnTheMainDatabase()
        {
            // On this database name nothing is retried. The failure comes out as a plain Exception
            // with a fixed message.
            using var context = SqlServerContext("MillenniumNet - Prototype");
            var runs = 0;

            // xUnit's Assert.Throws matches the exact type, so the helper must throw Exception
            // itself, not a subclass.
            var error = Assert.Throws<Exception>(() =>
                context.ExecuteCode(() => { runs++; throw new InvalidOperationException("fails"); }));

            Assert.Equal("Sql Connection was not opened", error.Message);
            Assert.Equal(1, runs);
        }

        [Fact]
        public void ExecuteCode_OnTheMainDatabase_KeepsTheCause()
        {
            using var context = SqlServerContext("MillenniumNet - Prototype");

            var error = Assert.Throws<Exception>(() =>
                context.ExecuteCode<int>(() => throw new InvalidOperationException("function missing")));

            // The fixed message hides the cause, but the original exception stays as
            // InnerException.
            Assert.Equal("function missing", Assert.IsType<InvalidOperationException>(error.InnerException).Message);
        }

        [Fact]
        public void ParseException_TakesCodeAndTextFromTheProcedureMessage_AndShowsCodesFrom60000()
        {
            var logger = new LoggerAdapter<ExecutionExceptionHelperTests>(NullLogger<ExecutionExceptionHelperTests>.Instance);
            // No command is given, so the result is built from the exception message alone.
            IUltraDbCommand noCommand = null;

            // The message follows the form "Error: code::text", and the text after "::" becomes
            // Message. Code 60012 is at least 60000 and so is visible; 50001 is below that and
            // stays hidden.
            var visible = ExecutionExceptionHelper.ParseException(noCommand, new Exception("Error: 60012::Name taken"), logger);
            var hidden = ExecutionExceptionHelper.ParseException(noCommand, new Exception("Error: 50001::Deadlock"), logger);

            Assert.Equal("Name taken", visible.Message);
            Assert.True(visible.IsVisibleToUser);
            Assert.False(hidden.IsVisibleToUser);
        }

        private const string Database = "t_dataprovider";

        /// <summary>
        /// Each call runs Create on the database, runs the test's SQL, and then builds the context
        /// with Npgsql options and a logger that discards output.
        /// </summary>
        private static TContext Context<TContext>(Func<DbContextOptions<TContext>, LoggerAdapter<TContext>, TContext> create, string procedure) where TContext : DbContext
        {
            TestDatabase.Create(Database);
            TestDatabase.Execute(Database, procedure);
            return create(new DbContextOptionsBuilder<TContext>().UseNpgsql(TestDatabase.Connection(Database)).Options,
                new LoggerAdapter<TContext>(NullLogger<TContext>.Instance));
        }

        [Fact]
        public async Task GetMovementData_PassesItsFiltersAndReturnsTheRows()
        {
            // The function returns ObjectID as given, SearchString as ObjectName, and Tenants
            // joined to ToDate minus FromDate. With dates one day apart, that last column reads
            // "1,2 1 day".
            using var log = Context<MillenniumLogContext>((o, l) => new MillenniumLogContext(o, l), @"
                CREATE FUNCTION getmovementdata(""FromDate"" timestamp, ""ToDate"" timestamp, ""SearchString"" text DEFAULT NULL,
                    ""CategoriesFilter"" text DEFAULT NULL, ""Tenants"" text DEFAULT NULL, ""IsAlarm"" boolean DEFAULT NULL,
                    ""ObjectID"" integer DEFAULT NULL, ""ObjectTypeID"" integer DEFAULT NULL)
                RETURNS TABLE (""ObjectID"" integer, ""ObjectName"" text, ""AdditionalInfo"" text)
                LANGUAGE sql AS $$ SELECT ""ObjectID"", ""SearchString"", ""Tenants"" || ' ' || ""ToDate"" - ""FromDate"" $$;");

            // Search "Main door", tenants "1,2" and object id 7 are set; every other filter is
            // null.
            var rows = await log.GetMovementData(new DateTime(2024, 5, 1), new DateTime(2024, 5, 2), "Main door", null, "1,2", null, 7, null, default);

            var row = Assert.Single(rows);
            Assert.Equal((7, "Main door", "1,2 1 day"), (row.ObjectID, row.ObjectName, row.AdditionalInfo));
        }

        [Fact]
        public async Task DCDCardsOnControllers_GetReaderAsync_HandsBackTheRowsUnread()
        {
            using var net = Context<MillenniumNetContext>((o, l) => new MillenniumNetContext(o, l), @"
                CREATE FUNCTION dcdcardsoncontrollers_getlist(""ControllerID"" integer, ""Mode"" smallint DEFAULT NULL, ""CurrentTime"" timestamp DEFAULT NULL,
                    ""ObjectID"" integer DEFAULT NULL, ""ObjectTypeID"" integer DEFAULT NULL, ""CardID"" integer DEFAULT NULL)
                RETURNS TABLE (""CardID"" integer) LANGUAGE sql AS $$ SELECT ""ControllerID"" * 10 $$;");
            // Opened here because the method hands back an open reader without reading it. The
            // first Read yields 5 × 10 = 50.
            net.Database.OpenConnection();

            using var reader = await net.DCDCardsOnControllers_GetReaderAsync(5);

            Assert.True(reader.Read());
            Assert.Equal(50, reader.GetInt32(0));
        }

        /// <summary>
        /// Npgsql keeps a disposed command for the connection's next one, so the command after the
        /// read is the one the read used only when the read disposed it.
        /// </summary>
        [Fact]
        public void GetCurrentThreatLevel_DisposesItsCommand()
        {
            using var net = Context<MillenniumNetContext>((o, l) => new MillenniumNetContext(o, l), @"
                CREATE FUNCTION threatlevels_getcurrent() RETURNS TABLE (""ID"" smallint, ""Name"" text, ""IsCurrent"" boolean)
                LANGUAGE sql AS $$ SELECT 2::smallint, 'Elevated', true $$;");
            net.Database.OpenConnection();
            var connection = net.Database.GetDbConnection();
            // Disposing this command puts it in the connection's slot. GetCurrentThreatLevel then
            // takes it, and only disposing it again makes it the next command.
            var used = connection.CreateCommand();
            used.Dispose();

            Assert.Equal("Elevated", net.GetCurrentThreatLevel().Name);

            using var next = connection.CreateCommand();
            Assert.Same(used, next);
        }

        [Fact]
        public void AddEventBatchFromFile_KeepsTheRowsServerTimeOffset()
        {
            // The got table records exactly what the function received.
            using var log = Context<MillenniumLogContext>((o, l) => new MillenniumLogContext(o, l), @"
                CREATE TABLE got (eventtimeoffset smallint, servertimeoffset smallint);
                CREATE FUNCTION events_addfromfile(""ID"" integer, ""EventCategoryID"" smallint, ""EventID"" smallint, ""EventName"" text DEFAULT NULL,
                    ""OriginTypeID"" smallint DEFAULT NULL, ""OriginID"" integer DEFAULT NULL, ""OriginName"" text DEFAULT NULL, ""ObjectTypeID"" smallint DEFAULT NULL,
                    ""ObjectID"" integer DEFAULT NULL, ""ObjectName"" text DEFAULT NULL, ""EncodedCardNumber"" bigint DEFAULT NULL, ""FacilityCode"" smallint DEFAULT NULL,
                    ""ParentInfo"" text DEFAULT NULL, ""AdditionalInfo"" text DEFAULT NULL, ""HardwareTypeID"" smallint DEFAULT NULL, ""DateAdd"" timestamp DEFAULT NULL,
                    ""TimeOffset"" smallint DEFAULT NULL, ""Tenants"" text DEFAULT NULL, ""ServerTimeOffset"" smallint DEFAULT NULL, ""IsAlarm"" boolean DEFAULT NULL,
                    ""AlarmID"" integer DEFAULT NULL, ""AckCount"" smallint DEFAULT NULL, ""Acknowlegements"" smallint DEFAULT NULL, ""AlarmStateID"" smallint DEFAULT NULL,
                    ""CameraID"" integer DEFAULT NULL, ""MgiClipID"" integer DEFAULT NULL)
                RETURNS void LANGUAGE sql AS $$ INSERT INTO got VALUES (""TimeOffset"", ""ServerTimeOffset"") $$;");
            log.Database.OpenConnection();

            // The two offsets differ, 120 against -60, so a mix-up between the columns would show.
            log.AddEventBatchFromFile(new[] { new GalleLin.Common.HistoricalLog.HistoricalLogRow { ID = 1, DateAdd = new DateTime(2024, 5, 1), EventTimeOffset = 120, ServerTimeOffset = -60 } });

            // The smallint comes back as a short. Getting -60 means the row's ServerTimeOffset
            // reached the function's ServerTimeOffset argument.
            Assert.Equal((short)-60, TestDatabase.Scalar(Database, "SELECT servertimeoffset FROM got"));
        }
    }
}
