using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.Services.ExTaskManager;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using static GalleLin.Tests.TestDatabase;

namespace GalleLin.Tests.ExTasks
{
    /// <summary>
    /// The external-task manager host (GalleLin.GrpcExTaskManager/host BuildHost, ExTaskJobHost) on loopback against PostgreSQL with a master
    /// database of its own (t17_MillenniumMaster): company 1 (t17_net) and company 2 (t17_rules), with no
    /// licence, so the host loads no ExTask. A test's module begins behind the gate: the module and class
    /// the company's extasks row names, loaded from extaskmodules/ of the host's output (ExTaskJobHost.ModuleOf)
    /// through AssemblyLoader and started with what the holder hands it (a copy of the host's services and
    /// the holder itself), then listed in the holder.
    /// </summary>
    [CollectionDefinition("ExTaskModules")]
    public class ExTaskModulesCollection : ICollectionFixture<ExTaskModulesFixture>
    {
    }

    public sealed class ExTaskModulesFixture : IAsyncLifetime
    {
        public const string Prefix = "t17_";
        public const string NetDb = Prefix + "net", RulesDb = Prefix + "rules", RmsDb = Prefix + "rms";
        public const string Admin = "Host=127.0.0.1;Username=ultra;Password=ultra;Database=";

        private readonly ExTaskJobHost host = new ExTaskJobHost(Prefix);
        public IExTaskManagerServer Client => host.Client;
        private readonly List<CompanyExTaskInfo> started = new List<CompanyExTaskInfo>();

        public Task InitializeAsync()
        {
            Create(host.Master, "master.extaskmanager.sql");
            Create(NetDb, "net.cardholdersimport.sql", "net.extaskmanager.sql");
            Create(RulesDb, "net.cardholdersimport.sql", "net.extaskmanager.sql");
            Create(RmsDb);
            Execute(host.Master, "INSERT INTO companies(id, name, databasename, historicallog) VALUES (1, 'Company 1', @net, 'log'), (2, 'Company 2', @rules, 'log')",
                ("net", NetDb), ("rules", RulesDb));
            return host.StartHostAsync();
        }

        /// <summary>
        /// Loads the module as ExTasksHolder.LoadExTasksByCompany does and starts it as InitCustomer does.
        /// </summary>
        public IExTask StartModule(ExTaskType type, int companyID, string databaseName)
        {
            var (dll, className) = ExTaskJobHost.ModuleOf(databaseName, type);
            var context = AssemblyLoader.GetWeakContext(dll);
            var exTask = (context.Target as AssemblyLoader)?.Load(className) as IExTask;
            Assert.NotNull(exTask);

            exTask.StartAsync(companyID, databaseName, HostServices(), ExTasksHolder.Instance).Wait();

            var info = new CompanyExTaskInfo(companyID, type, context, exTask, databaseName);
            ExTasksHolder.Instance.ExTasks.Add(info);
            started.Add(info);
            return exTask;
        }

        /// <summary>
        /// A copy of the host's services, as the holder hands one to each ExTask it starts.
        /// </summary>
        public static IServiceCollection HostServices()
        {
            var hostServices = (IServiceCollection)typeof(ExTasksHolder).GetField("serviceCollection", BindingFlags.NonPublic | BindingFlags.Static)!.GetValue(null);
            IServiceCollection services = new ServiceCollection();
            foreach (ServiceDescriptor serv in hostServices)
                services.Add(serv);
            return services;
        }

        /// <summary>Waits (at most 30 s) until the query answers a non-null value.</summary>
        public static object WaitFor(string db, string sql, params (string Name, object Value)[] parameters)
        {
            var until = DateTime.Now.AddSeconds(30);
            object value;
            while ((value = Scalar(db, sql, parameters)) == null && DateTime.Now < until)
                Thread.Sleep(200);
            return value;
        }

        public Task DisposeAsync()
        {
            foreach (var info in started)
            {
                ExTasksHolder.Instance.ExTasks.Remove(info);
                try { info.Interface.StopAsync().Wait(TimeSpan.FromSeconds(10)); } catch { }
            }
            return host.DisposeAsync().AsTask();
        }
    }
}
