/*
 * Runs a MellaTor module as an external task. StartAsync builds the service provider, resolves the
 * logger and the IExTaskModule held in dornemex, starts the module and reports it On through the
 * modules holder. Incoming events go to the module one by one, except configuration-updated audit
 * events for one CCTV type, which restart the module and report Off then On. Command messages are
 * only logged, while ExTaskCommand calls are handed to the module. StopAsync stops the module,
 * reports Off and drops the holder. The logger is set only in StartAsync, so every other method
 * expects StartAsync to have run first.
 */
using Grpc.Net.ClientFactory;
// using LPRCommon.Setting; -- namespace in no part of the tree and nothing in this file uses it
using Microsoft.Extensions.DependencyInjection;
using RALNERIX.FaceRecognitionCommon.Cameras;
using RALNERIX.FaceRecognitionCommon.Collections;
using RALNERIX.FaceRecognitionCommon.Faces;
using RALNERIX.FaceRecognitionCommon.Notification;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using Ultra.LPRRecognitionCommon.Notification;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ExTasks.MellaTor;
using GalleLin.ExTasks.MellaTor.Interfaces;
using GalleLin.ExTasks.MellaTor.Services;
using GalleLin.ExTasks.SoltaVo;
using GalleLin.ExTasks.SoltaVo.Interfaces;
using GalleLin.ExTasks.SoltaVo.Models;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.ExTasks.MellaTor
{
    public class ExTask : IExTask, IVersion
    {
        /// <summary>
        /// Built from the caller's service collection in StartAsync and kept for the task's
        /// lifetime.
        /// </summary>
        IServiceProvider serviceProvider;

        ILoggerAdapter<ExTask> logger;

        /// <summary>
        /// The module that does the work; resolved in StartAsync and null before it.
        /// </summary>
        IExTaskModule dornemex;

        /// <summary>
        /// Receives the On/Off status events; set in StartAsync and set back to null in StopAsync.
        /// </summary>
        IModulesHolder TasksHolder;

        /// <summary>
        /// Kept from StartAsync, as is DatabaseName, so a configuration update can start the module
        /// again with the same customer and database.
        /// </summary>
        int CustomerID;

        string DatabaseName;

        public ExTask() {
            // Stays empty until StartAsync stores the real name.
            DatabaseName = string.Empty;
        }

        public Task<ComponentVersion> GetVersion()
        {
            // The logger exists only after StartAsync, so this call needs StartAsync to have run.
            logger.LogInformation($"{Helpers.GetFullName(this, "GetVersion")}");

            var version = new ComponentVersion(ComponentCategories.ExTask);

            // Reads the title and version of the assembly that defines the runtime type. If the
            // assembly has no AssemblyTitleAttribute, the cast yields null and reading Title
            // throws.
            var assembly = Assembly.GetAssembly(GetType());
            version.ProductName = ((AssemblyTitleAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyTitleAttribute))).Title;
            version.ProductVersion = assembly.GetName().Version;

            return Task.FromResult(version);
        }

        public Task SendCommandMessageAsync(
            CommandMessage[] commands, 
            CancellationToken cancellation = default)
        {
            // The commands are logged as JSON, and nothing else is done with them.
            logger.LogInformation($"{Helpers.GetFullName(this, "SendCommandMessageAsync")} {commands.ToJson()}");

            return Task.CompletedTask;
        }

        public async Task SendEventMessageAsync(
            HardwareEventMessage[] events, 
            CancellationToken cancellation = default)
        {
            logger.LogInformation($"{Helpers.GetFullName(this, "SendEventMessageAsync")} {events.ToJson()}");

            // Events are handled in array order, and each one is awaited before the next starts.
            foreach (var eventData in events)
			{
                if (eventData.StateValueID.StateID == EventStateIDs.AuditState)
                {
                    // The is test makes sure ValueID holds this enum type before the cast, so
                    // value IDs of other state types never reach the comparison.
                    if (eventData.StateValueID.ValueID is EventStateValue.AuditState.ValueIDs
                        && (EventStateValue.AuditState.ValueIDs)eventData.StateValueID.ValueID == EventStateValue.AuditState.ValueIDs.ConfigurationUpdated)
                    {
                        // Only a configuration update whose ObjectName equals the string form of
                        // CCTVType.Milestone restarts the module. Other audit events fall through
                        // to ProcessEventMessage.
                        if (eventData.ObjectName == CCTVType.Milestone.ToString())
                        {
                            // The restart, the module's Stop included, is awaited, so later
                            // events reach the module only after it has restarted.
                            // Exceptions inside this task propagate to the caller.
                            await Task.Run(async () =>
                                {
                                    // Off is reported only after Stop completes, so the status
                                    // follows the real stop.
                                    await dornemex.Stop();

                                    TasksHolder.SendEvent(new HardwareEventMessage
                                    {
                                        ObjectTypeID = ObjectType.ExTask,
                                        ObjectID = 0,
                                        Time = DateTime.Now,
                                        StateValueID = new EventStateValue.SoftwareConfiguration(EventStateValue.SoftwareConfiguration.ValueIDs.Off),
                                        ObjectName = ExTaskType.MellaTor.GetDescriptionAttribute(),
                                        Tenants = new List<int> { 0 },
                                        CompanyID = CustomerID,
                                        FormatArgs = new[] { ExTaskType.MellaTor.GetDescriptionAttribute()},
                                    });

                                    // Starts the module with the customer, database and holder
                                    // that StartAsync saved.
                                    dornemex.Start(CustomerID, DatabaseName, TasksHolder);

                                    TasksHolder.SendEvent(new HardwareEventMessage
                                    {
                                        ObjectTypeID = ObjectType.ExTask,
                                        ObjectID = 0,
                                        Time = DateTime.Now,
                                        StateValueID = new EventStateValue.SoftwareConfiguration(EventStateValue.SoftwareConfiguration.ValueIDs.On),
                                        ObjectName = ExTaskType.MellaTor.GetDescriptionAttribute(),
                                        Tenants = new List<int> { 0 },
                                        CompanyID = CustomerID,
                                        FormatArgs = new[] { ExTaskType.MellaTor.GetDescriptionAttribute()},
                                    });
                                }
                            );

                            // The restart handles this event, so the module never receives it.
                            continue;
                        }
                    }
                }

                // Every event not consumed by a restart reaches the module here, awaited in turn.
                await dornemex.ProcessEventMessage(eventData);
            }
        }

        public Task StartAsync(
            int CustomerID, 
            string DatabaseName, 
            IServiceCollection serviceCollection, 
            IModulesHolder TasksHolder, 
            CancellationToken cancellation =  default)
        {
            // The arguments are stored first, because the restart in SendEventMessageAsync reuses
            // these three values.
            this.TasksHolder = TasksHolder;

            this.CustomerID = CustomerID;

            this.DatabaseName = DatabaseName;

            // Adds this task's registrations to the caller's collection and builds a new provider,
            // so each StartAsync gets its own module instance.
            serviceProvider = serviceCollection.GetServiceProvider();

            // GetService returns null when no logger adapter is registered. The ! only silences
            // the nullable warning and checks nothing.
            logger = serviceProvider.GetService<ILoggerAdapter<ExTask>>()!;

            // GetRequiredService throws InvalidOperationException if IExTaskModule is not
            // registered. AddExTask registers it.
            dornemex = serviceProvider.GetRequiredService<IExTaskModule>();

            dornemex.Start(CustomerID, DatabaseName, TasksHolder);

            // Status events use ObjectID 0, a tenant list holding only 0, and the customer as
            // CompanyID. Every On/Off event in this class has this shape.
            TasksHolder.SendEvent(new HardwareEventMessage
            {
                ObjectTypeID = ObjectType.ExTask,
                ObjectID = 0,
                Time = DateTime.Now,
                StateValueID = new EventStateValue.SoftwareConfiguration(EventStateValue.SoftwareConfiguration.ValueIDs.On),
                ObjectName = ExTaskType.MellaTor.GetDescriptionAttribute(),
                Tenants = new List<int> { 0 },
                CompanyID = CustomerID,
                FormatArgs = new[] { ExTaskType.MellaTor.GetDescriptionAttribute() },
            });

            return Task.CompletedTask;
        }

        public Task StopAsync(CancellationToken cancellation = default)
        {
            logger.LogInformation($"{Helpers.GetFullName(this, "StopAsync")}");

            // The ?. skips Stop when dornemex was never set. The result of Stop is not awaited
            // here, unlike the restart path.
            dornemex?.Stop();

            TasksHolder.SendEvent(new HardwareEventMessage
            {
                ObjectTypeID = ObjectType.ExTask,
                ObjectID = 0,
                Time = DateTime.Now,
                StateValueID = new EventStateValue.SoftwareConfiguration(EventStateValue.SoftwareConfiguration.ValueIDs.Off),
                ObjectName = ExTaskType.MellaTor.GetDescriptionAttribute(),
                Tenants = new List<int> { 0 },
                CompanyID = CustomerID,
                FormatArgs = new[] { ExTaskType.MellaTor.GetDescriptionAttribute() }
            });

            // After this, a new StartAsync must supply a holder before any further status event
            // can be sent.
            TasksHolder = null;

            return Task.CompletedTask;
        }

        public async Task<string> ExecuteExTaskCommand(ExTaskCommand command)
        {
            logger.LogInformation($"{Helpers.GetFullName(this, "ExecuteExTaskCommand")}({command.ToJson()})");

            // Returns an empty string rather than throwing when the module was never resolved.
            if (dornemex == null)
            {
                return string.Empty;
            }


            // ConfigureAwait(false) lets the continuation run without returning to the caller's
            // synchronization context.
            return  await dornemex.ExecuteExTaskCommand(command).ConfigureAwait(false);
        }
    }
}
