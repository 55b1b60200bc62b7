/*
 * Checks the cardholder import and delete background tasks against company 2's database. Each test
 * sets the EmployeeIdMustBeUnique option and seeds cardholders with SQL. It then writes a CSV to a
 * temp file and awaits a task resolved from a provider built over a copy of the host's services.
 * The Status recorder is that provider's ILongOperation, so after the awaited run a test can read
 * the last error the task reported. The tests use distinct employee IDs.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.ServerCommon.Models;
using GalleLin.ServerCommon.Services.CardholdersImport;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using static GalleLin.Tests.ExTasks.ExTaskModulesFixture;
using static GalleLin.Tests.TestDatabase;

namespace GalleLin.Tests.ExTasks
{
    /// <summary>
    /// The rules the cardholder import rests on (GalleLin.ServerCommon CardholderImport/CardholdersDelete with the import
    /// engine), run with the host's services against company 2 (t17_rules).
    /// </summary>
    [Collection("ExTaskModules")]
    public class CardholderImportRulesTests
    {
        /// <summary>
        /// The fixture's companies row 2 points at RulesDb, so every SQL check here reads the same
        /// database the tasks write to.
        /// </summary>
        private const int Company = 2;
        private readonly Status status = new Status();
        private readonly ServiceProvider provider;

        public CardholderImportRulesTests()
        {
            var services = HostServices();
            // The import engine's interfaces are registered on the copy first; the two task
            // classes are then added as scoped services on top of them.
            services.CardholderImportRegisterInterfaces();
            services.AddScoped<ICardholderImportBackgroundTask, GalleLin.ServerCommon.Services.CardholdersImport.CardholderImport>();
            services.AddScoped<ICardholdersDeleteBackgroundTask, CardholdersDelete>();
            // Registering this instance means every progress report from either task lands in this
            // test's recorder.
            services.AddSingleton<ILongOperation>(status);
            provider = services.BuildServiceProvider();
        }

        /// <summary>
        /// Column is the zero-based CSV position. SystemColumnID is the enum's numeric value and
        /// SystemColumnName its text. The card test passes 1 here for its card fields and then
        /// checks cards.cardnumber = 1.
        /// </summary>
        private static CardholderFieldMap Field(CardholderField field, int column, int card = 0) =>
            new CardholderFieldMap { SystemColumnID = (int)field, SystemColumnName = field.ToString(), UserColumnID = column, Card = card };

        /// <summary>
        /// Columns 0, 1 and 2 take first name, last name and employee ID, the layout of every
        /// import row in this file.
        /// </summary>
        private static readonly List<CardholderFieldMap> Names = new()
        {
            Field(CardholderField.FirstName, 0), Field(CardholderField.LastName, 1), Field(CardholderField.EmployeeID, 2),
        };

        /// <summary>
        /// The delete leaves no old row, so the option exists exactly once; its value is
        /// bool.ToString(), "True" or "False".
        /// </summary>
        private static void EmployeeIDMustBeUnique(bool unique)
        {
            Execute(RulesDb, "DELETE FROM customeroptions WHERE name = 'EmployeeIdMustBeUnique'");
            Execute(RulesDb, "INSERT INTO customeroptions(name, value) VALUES ('EmployeeIdMustBeUnique', @v)", ("v", unique.ToString()));
        }

        /// <summary>
        /// GetTempFileName creates an empty file that the CSV then overwrites. The rows carry no
        /// header line. Returning the task lets the caller await the whole import before querying.
        /// </summary>
        private Task Import(string csv, ImportRules rules, List<CardholderFieldMap> fields, bool importNew = false)
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, csv);
            return provider.GetRequiredService<ICardholderImportBackgroundTask>()
                .CardholderImportStart(Company, 1, ExportFileFormat.Csv, rules, false, file, fields, importNew, false);
        }

        [Fact]
        public async Task OnlyUpdate_UpdatesTheMatchedCardholder_AndAddsNone()
        {
            EmployeeIDMustBeUnique(true);
            Execute(RulesDb, "INSERT INTO cardholders(firstname, lastname, employeeid) VALUES ('Old', 'Name', 'R1')");

            // R1 matches the seeded row and gets first name New; R2 has no match and, under
            // OnlyUpdate, must not be inserted.
            await Import("New,Name,R1\nOther,One,R2\n", ImportRules.OnlyUpdate, Names);

            Assert.Equal("New", Scalar(RulesDb, "SELECT firstname FROM cardholders WHERE employeeid = 'R1'"));
            Assert.Equal(0L, Scalar(RulesDb, "SELECT count(*) FROM cardholders WHERE employeeid = 'R2'"));
        }

        [Fact]
        public async Task EmployeeIDNotUnique_MatchesByName()
        {
            EmployeeIDMustBeUnique(false);
            Execute(RulesDb, "INSERT INTO cardholders(firstname, lastname, employeeid) VALUES ('Cy', 'Doe', 'N1')");

            // The row differs from the seeded Cy Doe only in letter case. string_agg returning
            // just "N9" shows the match updated that row's employee ID and added no second Doe.
            await Import("cy,DOE,N9\n", ImportRules.UpdateAndInsert, Names);

            Assert.Equal("N9", Scalar(RulesDb, "SELECT string_agg(employeeid, ',') FROM cardholders WHERE lastname ILIKE 'doe'"));
        }

        [Fact]
        public async Task FileWithoutTheNames_FailsAndSaysWhichFieldIsMissing()
        {
            EmployeeIDMustBeUnique(false);

            // With the option off, a mapping of only EmployeeID is expected to stop the import
            // with an error naming FirstName and to add no M1 row.
            await Import("M1\n", ImportRules.UpdateAndInsert, new() { Field(CardholderField.EmployeeID, 0) });

            Assert.Contains("FirstName", status.Error);
            Assert.Equal(0L, Scalar(RulesDb, "SELECT count(*) FROM cardholders WHERE employeeid = 'M1'"));
        }

        [Fact]
        public async Task CardWithAnUnknownAccessLevelName_IsAddedWithTheNewLevel()
        {
            EmployeeIDMustBeUnique(true);
            // Copying Names keeps the shared static list unchanged when the card columns are
            // added.
            var fields = new List<CardholderFieldMap>(Names)
            {
                Field(CardholderField.Card_EncodedCardNumber, 3, 1), Field(CardholderField.Card_FacilityCode, 4, 1), Field(CardholderField.Card_AccessLevel0, 5, 1),
            };

            // No accesslevels row named Gym is inserted here; importNew true goes with the
            // expectation that the level is created. The K2 row's number holds a letter O.
            await Import("Kim,Park,K1,5005,12,Gym\nLou,Park,K2,50O5,12,Gym\n", ImportRules.UpdateAndInsert, fields, importNew: true);

            // The join proves K1's card in slot 1, with number 5005 and facility code 12, is
            // linked to an access level named Gym.
            Assert.Equal("Gym", Scalar(RulesDb, "SELECT a.name FROM cardholders h JOIN cards c ON c.cardholderid = h.id AND c.cardnumber = 1 " +
                "AND c.encodedcardnumber = 5005 AND c.facilitycode = 12 JOIN cardaccesslevels l ON l.cardid = c.id JOIN accesslevels a ON a.id = l.accesslevelid " +
                "WHERE h.employeeid = 'K1'"));
            // A card number that does not parse adds no card.
            Assert.Equal(0L, Scalar(RulesDb, "SELECT count(*) FROM cardholders h JOIN cards c ON c.cardholderid = h.id WHERE h.employeeid = 'K2'"));
        }

        [Fact]
        public async Task Delete_RemovesTheMatchedCardholder()
        {
            EmployeeIDMustBeUnique(true);
            Execute(RulesDb, "INSERT INTO cardholders(firstname, lastname, employeeid) VALUES ('Del', 'Me', 'D1'), ('Keep', 'Me', 'D2')");
            string file = Path.GetTempFileName();
            // The file holds only employee IDs. D9 matches no cardholder, D1 should be deleted and
            // D2 kept, so the check expects "D2" alone.
            File.WriteAllText(file, "D1\nD9\n");

            await provider.GetRequiredService<ICardholdersDeleteBackgroundTask>()
                .CardholdersDeleteStart(Company, 1, ExportFileFormat.Csv, false, file, new() { Field(CardholderField.EmployeeID, 0) });

            Assert.Equal("D2", Scalar(RulesDb, "SELECT string_agg(employeeid, ',') FROM cardholders WHERE employeeid LIKE 'D%'"));
        }

        /// <summary>Keeps the last status the import reports.</summary>
        private sealed class Status : ILongOperation
        {
            /// <summary>
            /// Null until the first report arrives.
            /// </summary>
            public string Error;

            public Task UpdateStatusInfo(LongOperationInfo.LongOperationType OperationType, int CompanyID, int OperatorID, int Percent, string Error, string context = null)
            {
                // Each call overwrites the field, so only the last report's error remains. The
                // missing-field test relies on that final report carrying the message.
                this.Error = Error;
                return Task.CompletedTask;
            }

            public Task<LongOperationInfo> GetStatusInfo(LongOperationInfo.LongOperationType OperationType, int CompanyID, int OperatorID) => Task.FromResult<LongOperationInfo>(null);
            public Task AddStatusInfo(LongOperationInfo.LongOperationType OperationType, int CompanyID, int OperatorID) => Task.CompletedTask;
            public Task RemoveInfo(LongOperationInfo.LongOperationType OperationType, int CompanyID, int OperatorID) => Task.CompletedTask;
        }
    }
}
