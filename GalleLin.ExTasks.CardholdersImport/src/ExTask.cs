/*
 * Hosts the cardholder-import task module behind the host's IExTask contract and reports its
 * lifecycle to the host as engine events. StartAsync must run first. It stores the customer,
 * database and modules holder, builds a service provider from the supplied collection, and
 * resolves the logger and the IExTaskModule that does the work. StopAsync and the license-update
 * command reuse those stored values, so the module can be stopped and started again without the
 * host passing them anew. Command and event messages from the host are only logged, while task
 * commands are forwarded to the module.
 */
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.ExTasks.CardholdersImport
{
    public class ExTask : IExTask, IVersion
    {
        /// <summary>
        /// All five fields stay null or zero until StartAsync assigns them. Every method other than
        /// StartAsync and SendEventMessageAsync uses logger directly, so StartAsync has to run
        /// before them.
        /// </summary>
        private ILoggerAdapter<ExTask> logger;
        private IExTaskModule module;
        private int CustomerID;
        private string DatabaseName;
        private IModulesHolder TasksHolder;

        public async Task<string> ExecuteExTaskCommand(ExTaskCommand command)
        {
            logger.LogInformation($"{Helpers.GetFullName(this, "ExecuteExTaskCommand")}({command.ToJson()})");
            // An UpdateLicenses command restarts the module. StopAsync stops it and announces
            // ServiceStateChanged, then Start runs again with the values kept from StartAsync. A
            // ThirdPartyServiceStateChanged event follows, the same event StartAsync sends.
            if (command.CommandID == ExTaskCommandType.UpdateLicenses)
            {
                await StopAsync().ConfigureAwait(false);
                await module.Start(CustomerID, DatabaseName, TasksHolder);
                TasksHolder.SendEvent(
                        new HardwareEventMessage
                            {
                                ObjectTypeID = ObjectType.Engine,
                                ObjectID = 0,
                                Time = DateTime.Now,
                                StateValueID = new EventStateValue.SoftwareConfiguration(EventStateValue.SoftwareConfiguration.ValueIDs.ThirdPartyServiceStateChanged),
                                ObjectName = ExTaskType.CardholdersImport.GetDescriptionAttribute(),
                                Tenants = new(){ 0 },
                                CompanyID = CustomerID,
                                FormatArgs = new[] { ExTaskType.CardholdersImport.GetDescriptionAttribute() },
                            });
            }
            // Every command, including UpdateLicenses after the restart, is passed on to the
            // module, and the module's reply becomes the result. The CardholdersImport module
            // registered for IExTaskModule always answers with an empty string.
            return await module.ExecuteExTaskCommand(command);
        }
        public Task<ComponentVersion> GetVersion()
        {
            logger.LogInformation($"{Helpers.GetFullName(this, "GetVersion")}");
            var version = new ComponentVersion(ComponentCategories.ExTask);

            // The title comes from the AssemblyTitleAttribute, and the version from the assembly
            // name, of the assembly that defines the runtime type of this instance.
            var ass = Assembly.GetAssembly(this.GetType());
            version.ProductName = ((AssemblyTitleAttribute)ass.GetCustomAttribute(typeof(AssemblyTitleAttribute))).Title;
            version.ProductVersion = ass.GetName().Version;

            return Task.FromResult(version);
        }
        public Task SendCommandMessageAsync(CommandMessage[] commands, CancellationToken cancellation = default)
        {
            logger.LogInformation($"{Helpers.GetFullName(this, "SendCommandMessageAsync")} " + commands.ToJson());
            return Task.CompletedTask;
        }
        public Task SendEventMessageAsync(HardwareEventMessage[] events, CancellationToken cancellation = default)
        {
            // Null-conditional access lets this run before StartAsync has set the logger, and with
            // a null events array.
            logger?.LogInformation($"{Helpers.GetFullName(this, "SendEventMessageAsync")} " + events?.ToJson());
            return Task.CompletedTask;
        }
        public Task StartAsync(int CustomerID, string DatabaseName, IServiceCollection serviceCollection, IModulesHolder TasksHolder, CancellationToken cancellation = default)
        {
            // The context is stored first because module.Start and the event below both read it,
            // as do later StopAsync calls and UpdateLicenses restarts.
            this.CustomerID = CustomerID;
            this.DatabaseName = DatabaseName;
            this.TasksHolder = TasksHolder;
            var serviceProvider = serviceCollection.GetServiceProvider();
            // GetService yields null when no logger is registered, whereas GetRequiredService
            // throws if IExTaskModule cannot be resolved.
            logger = serviceProvider.GetService<ILoggerAdapter<ExTask>>();

            module = serviceProvider.GetRequiredService<IExTaskModule>();
            // The returned task is not awaited. With the registered module, Start only schedules
            // its background run and returns at once, so StartAsync completes before the hot
            // folder is read.
            module.Start(CustomerID, DatabaseName, TasksHolder);
            // The event carries the task's description as both object name and format argument,
            // with object 0 and tenant 0, telling the host the service changed state.
            TasksHolder.SendEvent(
                        new HardwareEventMessage
                            {
                                ObjectTypeID = ObjectType.Engine,
                                ObjectID = 0,
                                Time = DateTime.Now,
                                StateValueID = new EventStateValue.SoftwareConfiguration(EventStateValue.SoftwareConfiguration.ValueIDs.ThirdPartyServiceStateChanged),
                                ObjectName = ExTaskType.CardholdersImport.GetDescriptionAttribute(),
                                Tenants = new() { 0 },
                                CompanyID = CustomerID,
                                FormatArgs = new[] { ExTaskType.CardholdersImport.GetDescriptionAttribute() },
                            });
            return Task.CompletedTask;
        }
        public Task StopAsync(CancellationToken cancellation = default)
        {
            logger.LogInformation($"{Helpers.GetFullName(this, "StopAsync")}");
            module?.Stop();
            // ServiceStateChanged marks the stop, where start and restart send
            // ThirdPartyServiceStateChanged.
            TasksHolder.SendEvent(
                        new HardwareEventMessage
                        {
                            ObjectTypeID = ObjectType.Engine,
                            ObjectID = 0,
                            Time = DateTime.Now,
                            StateValueID = new EventStateValue.SoftwareConfiguration(EventStateValue.SoftwareConfiguration.ValueIDs.ServiceStateChanged),
                            ObjectName = ExTaskType.CardholdersImport.GetDescriptionAttribute(),
                            Tenants = new() { 0 },
                            CompanyID = CustomerID,
                            FormatArgs = new[] { ExTaskType.CardholdersImport.GetDescriptionAttribute() },
                        });
            return Task.CompletedTask;
        }
    }
}
