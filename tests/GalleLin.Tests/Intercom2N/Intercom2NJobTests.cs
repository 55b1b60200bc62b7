using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using _2NPBX.Common;
using GalleLin.Common;
using GalleLin.ExTasks.Intercom2N;
using GalleLin.ExTasks.Intercom2N.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace GalleLin.Tests.Intercom2N
{
    /// <summary>
    /// GalleLin.ExTasks.Intercom2N Intercom2N loaded behind the licence gate in the external-task manager host, with one unit (the
    /// 2N stand-in, over HTTPS with its login) whose directory holds Anna Smith, a cardholder of the unit.
    /// </summary>
    public sealed class Intercom2NJobFixture : IAsyncLifetime
    {
        public static readonly Guid AnnaUuid = Guid.Parse("5b0e2a4c-7d38-4b6e-9a57-2f1c0d3e8a61");
        public Intercom2NUnit.Intercom2NUnit Unit { get; } = new("admin", "2n-secret", new Dictionary<Guid, string> { [AnnaUuid] = "Smith, Anna" });
        public ExTaskJobHost Host { get; } = new("t18i_", Intercom2NUnit.Intercom2NUnit.Root);

        public async Task InitializeAsync()
        {
            await Unit.StartAsync();
            await Host.CreateDatabasesAsync(new[] { "net*.sql" }, Array.Empty<string>());
            await TestDatabase.ExecuteAsync(Host.Net, "INSERT INTO intercom2n (id, name, address, login, password) VALUES (1, 'Lobby', @p0, 'admin', '2n-secret')", "localhost:" + Unit.Port);
            await TestDatabase.ExecuteAsync(Host.Net, "INSERT INTO intercom2ncardholders (intercom2nid, cardholderid, firstname, lastname, groupid, pin, phone, licenseplateno, followmelist) VALUES (1, 7, 'Anna', 'Smith', 3, '1234', '+420111222', '205', '')");
            await Host.StartHostAsync();
            await Host.StartBehindTheGateAsync(ExTaskType.Intercom2N);
        }

        public async Task DisposeAsync()
        {
            await Host.DisposeAsync();
            await Unit.DisposeAsync();
        }
    }

    public class Intercom2NJobTests : IClassFixture<Intercom2NJobFixture>
    {
        private readonly Intercom2NJobFixture fixture;

        public Intercom2NJobTests(Intercom2NJobFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public async Task Synchronisation_ReadsTheUnitsLogIntoEvents_AndPushesTheDirectoryWithinTheLicence()
        {
            // Card reads at the unit (five back to back) come back as events, each once, naming the cardholder
            // the unit's user is.
            for (int i = 0; i < 5; i++)
                fixture.Unit.AddLogEvent("RFIDAccess", new Dictionary<string, string> { ["ap"] = "0", ["direction"] = "in", ["reader"] = "internal", ["uid"] = "00A1", ["uuid"] = Intercom2NJobFixture.AnnaUuid.ToString(), ["valid"] = "true" });
            var swipe = await fixture.Host.WaitEvent(e => e.StateValueID.Value.EndsWith(".RFIDAccess"), TimeSpan.FromSeconds(30));
            Assert.NotNull(swipe);
            await ExTaskJobHost.WaitUntil(() => fixture.Host.RoutingManager.Events.Count(e => e.StateValueID.Value.EndsWith(".RFIDAccess")) >= 5);
            await Task.Delay(1000);
            Assert.Equal(5, fixture.Host.RoutingManager.Events.Count(e => e.StateValueID.Value.EndsWith(".RFIDAccess")));
            Assert.Equal(1, swipe.ObjectID);
            Assert.Equal(new[] { "Entry", "Arrival", "Internal", "161", "Smith, Anna", "Valid" }, swipe.FormatArgs);

            string answer = await fixture.Host.Client.ExecuteExTaskCommandAsync(new ExTaskCommand { CompanyID = ExTaskJobHost.CompanyID, ExTaskType = ExTaskType.Intercom2N, CommandID = ExTaskCommandType.DownloadCardholders, JsonParams = "[1]" });
            Assert.Equal(string.Empty, answer);

            // After the 20 s quiet period the directory goes to the unit. Unlicensed, the company may have no
            // intercom users (Intercom2NMaxUser 0): the directory goes empty and the licence violation is told.
            Assert.True(fixture.Unit.Configurations.TryTake(out string configuration, TimeSpan.FromSeconds(30)));
            Assert.Empty(XDocument.Parse(configuration).Descendants("User"));
            Assert.NotNull(await fixture.Host.WaitEvent(e => e.StateValueID.Value.EndsWith("DownloadStatus+ValueIDs.TooManyUsers"), TimeSpan.FromSeconds(10)));
            Assert.NotNull(await fixture.Host.WaitEvent(e => e.StateValueID.Value.EndsWith("DownloadStatus+ValueIDs.Ok"), TimeSpan.FromSeconds(10)));
        }

        [Fact]
        public async Task PbxSynchronize_GoesWithTheClientCertificate()
        {
            // What a licensed synchronisation sends the PBX (the step the unlicensed job above can not reach):
            // the module's own ISendDataToPBX, built as the module builds its services.
            var services = new ServiceCollection().AddLogging();
            services.AddSingleton(typeof(GalleLin.Common.Interfaces.ILoggerAdapter<>), typeof(GalleLin.Common.LoggerAdapter<>));
            var pbx = services.GetServiceProvider().GetRequiredService<ISendDataToPBX>();

            int updated = await pbx.Send("https://localhost:" + fixture.Unit.Port, new SynchronizeRequest
            {
                CompanyName = "Company 1",
                Extentions = { new ExtentionData { Extension = 205, Name = "Smith, Anna", Secret = "AnnaSmith_205" } },
            });

            Assert.Equal(1, updated);
            Assert.True(fixture.Unit.PbxSynchronizations.TryTake(out var sync, TimeSpan.FromSeconds(5)));
            Assert.Equal("CN=GalleLin Intercom2N client", sync.ClientCertificate);
            Assert.Equal(205, sync.Request.Extentions.Single().Extension);
        }
    }
}
