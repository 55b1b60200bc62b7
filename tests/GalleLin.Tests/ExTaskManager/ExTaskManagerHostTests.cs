using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.Services.ExTaskManager;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace GalleLin.Tests.ExTaskManager
{
    /// <summary>
    /// The external-task manager host (030/host BuildHost, ExTaskJobHost) on loopback against PostgreSQL: a
    /// master database of its own (t16_MillenniumMaster) with the host's schema file and company 1, which
    /// has no licence. Called through the routing manager's client (031).
    /// </summary>
    public sealed class ExTaskManagerHostFixture : IAsyncLifetime
    {
        private readonly ExTaskJobHost host = new ExTaskJobHost("t16_");
        public IExTaskManagerServer Client => host.Client;

        public Task InitializeAsync()
        {
            TestDatabase.Create(host.Master, "master.extaskmanager.sql");
            TestDatabase.Execute(host.Master, "INSERT INTO companies(id, name, databasename, historicallog) VALUES (1, @name, @db, @log)", ("name", "Company 1"), ("db", host.Net), ("log", host.Log));
            return host.StartHostAsync();
        }

        public Task DisposeAsync() => host.DisposeAsync().AsTask();
    }

    internal static class NpgsqlSwitches
    {
        /// <summary>
        /// The services' Npgsql switches (stored-procedure compat mode) hold only if set before Npgsql's
        /// first use in the process, so the test assembly sets them as it loads, as the services' contexts do.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Configure() => GalleLin.DataProvider.ConfigureNpgsql.Configure();
    }

    public class ExTaskManagerHostTests : IClassFixture<ExTaskManagerHostFixture>
    {
        private readonly ExTaskManagerHostFixture fixture;

        public ExTaskManagerHostTests(ExTaskManagerHostFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public async Task GetVersions_AnswersWithTheService()
        {
            var versions = await fixture.Client.GetVersions(1);

            var service = Assert.Single(versions, v => v.Category == ComponentCategories.SERVICE);
            Assert.Equal(GalleLin.Common.PublicConst.Services[GalleLin.Common.Services.RALNERIXExTaskManager].DisplayName, service.ProductName);
        }

        [Fact]
        public async Task SendExTaskCommand_UnlicensedCompany_EndsAtTheLicenceGate()
        {
            // Company 1 was started by the host; with no licence no ExTask was loaded for it.
            var ex = await Assert.ThrowsAsync<ExecutionException>(() => fixture.Client.ExecuteExTaskCommandAsync(
                new ExTaskCommand { CompanyID = 1, ExTaskType = ExTaskType.RaveNotification, CommandID = ExTaskCommandType.CreateClip }));

            Assert.Equal("ExTask not found", ex.Message);
            Assert.DoesNotContain(ExTasksHolder.Instance.ExTasks, x => x.CompanyID == 1);
        }

        [Fact]
        public async Task SendExTaskCommand_BehindTheGate_ReachesTheExTask()
        {
            // Begun behind the gate: the module loaded from extaskmodules/<Name>.dll through
            // AssemblyLoader, as ExTasksHolder.LoadExTasksByCompany loads it, and listed for company 2.
            string modules = Path.Combine(AppContext.BaseDirectory, "extaskmodules");
            Directory.CreateDirectory(modules);
            string dll = Path.Combine(modules, "GalleLin.ExTasks.RaveNotification.dll");
            File.Copy(Path.Combine(AppContext.BaseDirectory, "GalleLin.ExTasks.RaveNotification.dll"), dll, true);
            var context = AssemblyLoader.GetWeakContext(dll);
            var exTask = (context.Target as AssemblyLoader)?.Load("RALNERIX.RaveNotification.ExTask".Replace("RALNERIX.", "GalleLin.ExTasks.")) as IExTask;
            Assert.NotNull(exTask);
            ExTasksHolder.Instance.ExTasks.Add(new CompanyExTaskInfo(2, ExTaskType.RaveNotification, context, exTask, "t16_net"));

            string answer = await fixture.Client.ExecuteExTaskCommandAsync(
                new ExTaskCommand { CompanyID = 2, ExTaskType = ExTaskType.RaveNotification, CommandID = ExTaskCommandType.CreateClip });

            Assert.Equal(string.Empty, answer);
        }

        [Fact]
        public async Task HardwareEvent_FromRoutingManager_ReachesTheCompanysExTasks()
        {
            var probe = new RecordingExTask();
            ExTasksHolder.Instance.ExTasks.Add(new CompanyExTaskInfo(3, ExTaskType.Tableau, new WeakReference(null), probe, "t16_net"));

            await fixture.Client.Send(new HardwareEventMessage { CompanyID = 3, ObjectTypeID = ObjectType.Door, ObjectID = 7, Time = DateTime.Now });
            await fixture.Client.Send(new HardwareEventMessage { CompanyID = 4, ObjectTypeID = ObjectType.Door, ObjectID = 8, Time = DateTime.Now });

            // One batch per forwarded event; each ExTask is handed only its own company's events.
            var until = DateTime.Now.AddSeconds(10);
            while (!(probe.Events.Count >= 2 && probe.Events.SelectMany(x => x).Any(e => e.ObjectID == 7)) && DateTime.Now < until)
                await Task.Delay(50);
            var events = probe.Events.SelectMany(x => x).ToArray();
            Assert.Contains(events, e => e.ObjectID == 7);
            Assert.All(events, e => Assert.Equal(3, e.CompanyID));
        }

        /// <summary>
        /// Records the event batches the holder hands an ExTask.
        /// </summary>
        private sealed class RecordingExTask : IExTask
        {
            public readonly List<HardwareEventMessage[]> Events = new List<HardwareEventMessage[]>();

            public Task SendEventMessageAsync(HardwareEventMessage[] events, CancellationToken cancellation = default)
            {
                lock (Events)
                    Events.Add(events);
                return Task.CompletedTask;
            }

            public Task<ComponentVersion> GetVersion() => Task.FromResult(new ComponentVersion(ComponentCategories.ExTasks));
            public Task SendCommandMessageAsync(CommandMessage[] commands, CancellationToken cancellation = default) => Task.CompletedTask;
            public Task StartAsync(int CustomerID, string DatabaseName, IServiceCollection serviceCollection, IModulesHolder TasksHolder, CancellationToken cancellation = default) => Task.CompletedTask;
            public Task StopAsync(CancellationToken cancellation = default) => Task.CompletedTask;
            public Task<string> ExecuteExTaskCommand(ExTaskCommand command) => Task.FromResult("probe");
        }
    }
}
