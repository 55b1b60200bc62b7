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
    /// The external-task manager host (GalleLin.GrpcExTaskManager/host BuildHost, ExTaskJobHost) on loopback against PostgreSQL: a
    /// master database of its own (t16_MillenniumMaster) with the host's schema file and company 1, which
    /// has no licence, and its company database (t16_net) with the ExTask manager's schema file. Called
    /// through the routing manager's client (GalleLin.GrpcExTaskManagerClient); the routing manager's end is ExTaskJobHost's.
    /// </summary>
    public sealed class ExTaskManagerHostFixture : IAsyncLifetime
    {
        public ExTaskJobHost Host { get; } = new ExTaskJobHost("t16_");
        public IExTaskManagerServer Client => Host.Client;

        public async Task InitializeAsync()
        {
            await Host.CreateDatabasesAsync(new[] { "net.extaskmanager.sql" }, Array.Empty<string>());
            await Host.StartHostAsync();
        }

        public Task DisposeAsync() => Host.DisposeAsync().AsTask();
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
            // Begun behind the gate: the module the extasks row names, loaded from the host's
            // extaskmodules/ through AssemblyLoader, as ExTasksHolder.LoadExTasksByCompany loads it,
            // and listed for company 2.
            var (dll, className) = ExTaskJobHost.ModuleOf(fixture.Host.Net, ExTaskType.RaveNotification);
            var context = AssemblyLoader.GetWeakContext(dll);
            var exTask = (context.Target as AssemblyLoader)?.Load(className) as IExTask;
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

        [Fact]
        public async Task Events_a_module_sends_through_the_holder_reach_the_routing_manager_once_each()
        {
            // Each event is its own batch in the holder's queue, as a module's SendEvent makes it.
            for (var i = 1; i <= 20; i++)
                ((IModulesHolder)ExTasksHolder.Instance).SendEvent(new HardwareEventMessage
                {
                    CompanyID = 5,
                    ObjectTypeID = ObjectType.SoftwareProduct,
                    ObjectID = i,
                    Time = DateTime.Now,
                    StateValueID = new EventStateValue.SoftwareConfiguration(EventStateValue.SoftwareConfiguration.ValueIDs.CommunicatorStarted),
                    ObjectName = "Module " + i,
                    Tenants = new List<int> { 0 },
                });
            IEnumerable<int> Sent() => fixture.Host.RoutingManager.Events.Where(e => e.CompanyID == 5).Select(e => e.ObjectID);
            await ExTaskJobHost.WaitUntil(() => Sent().Count() >= 20);
            // Time enough for a second copy of any of them to come.
            await Task.Delay(2000);

            Assert.Equal(Enumerable.Range(1, 20), Sent().OrderBy(id => id));
        }

        [Fact]
        public async Task ExTasksStart_after_an_ExTasksStop_passes_on_the_commands_held_meanwhile()
        {
            var probe = new RecordingExTask();
            var info = new CompanyExTaskInfo(ExTaskJobHost.CompanyID, ExTaskType.Tableau, new WeakReference(null), probe, "t16_net");
            lock (ExTasksHolder.Instance.ExTasks)
                ExTasksHolder.Instance.ExTasks.Add(info);
            try
            {
                // The stop names no task type, so it unloads nothing and only holds incoming commands.
                await fixture.Client.SendCommandMessage(new[]
                {
                    new CommandMessage { CompanyID = ExTaskJobHost.CompanyID, CommandID = HardwareCommands.ExtTasksStop, Time = DateTime.Now },
                    new CommandMessage { CompanyID = ExTaskJobHost.CompanyID, CommandID = HardwareCommands.Door_Unlock, ObjectType = ObjectType.Door, ObjectID = 9, Time = DateTime.Now },
                });
                await Task.Delay(1000);
                Assert.DoesNotContain(probe.Commands(), c => c.ObjectID == 9);

                await fixture.Client.SendCommandMessage(new[] { new CommandMessage { CompanyID = ExTaskJobHost.CompanyID, CommandID = HardwareCommands.ExtTasksStart, Time = DateTime.Now } });

                await ExTaskJobHost.WaitUntil(() => probe.Commands().Any(c => c.ObjectID == 9));
            }
            finally
            {
                lock (ExTasksHolder.Instance.ExTasks)
                    ExTasksHolder.Instance.ExTasks.Remove(info);
            }
        }

        /// <summary>
        /// Records the event and command batches the holder hands an ExTask.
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
            private readonly List<CommandMessage> commands = new List<CommandMessage>();

            public CommandMessage[] Commands()
            {
                lock (commands)
                    return commands.ToArray();
            }

            public Task SendCommandMessageAsync(CommandMessage[] commands, CancellationToken cancellation = default)
            {
                lock (this.commands)
                    this.commands.AddRange(commands);
                return Task.CompletedTask;
            }
            public Task StartAsync(int CustomerID, string DatabaseName, IServiceCollection serviceCollection, IModulesHolder TasksHolder, CancellationToken cancellation = default) => Task.CompletedTask;
            public Task StopAsync(CancellationToken cancellation = default) => Task.CompletedTask;
            public Task<string> ExecuteExTaskCommand(ExTaskCommand command) => Task.FromResult("probe");
        }
    }
}
