/*
 * Routes command messages for the routing manager: each incoming command is first offered to its
 * company's customer event processor, and only the commands that processor does not handle are
 * queued in batches for a thread-pool worker, which forwards them to every registered controller
 * manager host. Every call to the hosts (commands, versions, company added or deleted) goes
 * through ExecuteControllerManagerActions. That method awaits each host in turn and retries a
 * "service is not available" failure once before raising a software-configuration event. The host
 * list starts with the controller manager server and gains the ExTask manager client once a
 * company has allowed ExTasks. The command queue is also the lock object, and a batch stays at its
 * head until it has been forwarded.
 */
using System.Reflection;
using System.Text;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using GalleLin.Common;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumMaster;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using PublicConst = GalleLin.Common.PublicConst;

namespace GalleLin.Services.RoutingManager
{
    public class CommandProcessor : ICommandProcessor
    {

        /// <summary>
        /// Number of attempts per host in ExecuteControllerManagerActions, so a host that reports
        /// "service is not available" is tried twice in total.
        /// </summary>
        private const int maxRetry = 2;
        private ILogger<CommandProcessor> logger;
        private IConfiguration configuration;
        private IServiceProvider serviceProvider;
        private IMillenniumNet millenniumNet;
        /// <summary>
        /// Held as the concrete EventProcessor because GetCustomerEventProcessor, CompanyAdded and
        /// CompanyDeleted are called on it; the cast in the constructor runs outside the try and
        /// throws if another IEventProcessor implementation is injected.
        /// </summary>
        private EventProcessor eventProcessor;

        public CommandProcessor(ILogger<CommandProcessor> logger, IConfiguration configuration, IServiceProvider serviceProvider, IMillenniumNet millenniumNet, IEventProcessor eventProcessor)
        {
            this.logger = logger;
            this.configuration = configuration;
            this.serviceProvider = serviceProvider;
            this.millenniumNet = millenniumNet;
            this.eventProcessor = (EventProcessor)eventProcessor;
            try
            {

                // If Init throws, the error is only logged and Instance is not assigned, so
                // Instance refers to the last processor whose Init completed.
                Init();
                Instance = this;
            }
            catch (Exception ex)
            {
                this.logger.LogError(ex, Helpers.GetFullName(this, ".ctor") + " Unexpected exeption");
            }
        }

        public static CommandProcessor Instance { get; private set; }
        /// <summary>
        /// Set to true once the ExTask manager client has been added to controllerManagerHosts; it
        /// is never reset, which stops the client from being added a second time.
        /// </summary>
        protected bool enableExTask;
        /// <summary>
        /// Hosts that receive forwarded commands and company notifications, in the order they were
        /// added: the controller manager server first, then the ExTask manager client when
        /// licensed.
        /// </summary>
        private List<IControllerManager> controllerManagerHosts = new List<IControllerManager>();
        /// <summary>
        /// Each entry is one batch from a single SendCommandMessage call. The batch at the head
        /// stays queued while the worker forwards it, so a non-empty queue means a worker is
        /// running.
        /// </summary>
        protected Queue<List<GalleLin.Common.CommandMessage>> commandQueue = new Queue<List<CommandMessage>>();
        /// <summary>
        /// Resolved once in Init; it is queried for versions even when it is not in
        /// controllerManagerHosts.
        /// </summary>
        private IExTaskManagerServer exTaskManagerClient;

        public Task SendCommandMessage(CommandMessage message) => SendCommandMessage(new[] { message });

        /// <summary>
        /// Always returns a completed task: local handling runs synchronously, forwarding happens
        /// later on the worker, and exceptions are logged rather than surfaced to the caller.
        /// </summary>
        public Task SendCommandMessage(CommandMessage[] messages)
        {
            try
            {
                var message2 = new List<CommandMessage>();
                foreach (var msgCommand in messages)
                {
                    logger.LogInformation("Process {0}", msgCommand);
                    // Commands handled here (acknowledge, delete alarm, threat level and so on)
                    // are not forwarded. Everything else, including name and description changes
                    // that also refresh local caches, goes into the outgoing batch.
                    var processed = ProcessRmCommand(msgCommand);

                    if (!processed)
                        message2.Add(msgCommand);

                    // The schedule is told about emergency-mode changes whether or not the command
                    // was handled locally. A failure there is logged and does not stop the
                    // remaining messages.
                    if (msgCommand.CommandID == HardwareCommands.Disable_Emergency_Mode ||
                        msgCommand.CommandID == HardwareCommands.Enable_Emergency_Mode)
                        try
                        {
                            serviceProvider.GetService<ISchedule>().EmergencyModeChanged(msgCommand.CommandID, msgCommand.CompanyID, msgCommand.ObjectID, msgCommand.ObjectType);
                        }
                        catch (Exception e)
                        {
                            logger.LogError(e, Helpers.GetFullName(this, "SendCommandMessage") + " Send EmergencyModeChanged message failed");
                        }
                }
                // Only non-empty batches are queued, which lets ProcessCommands read Messages[0]
                // safely.
                if (message2.Count > 0)
                    lock (commandQueue)
                    {
                        commandQueue.Enqueue(message2);
                        // A count of 1 after Enqueue means the queue was empty and no worker is
                        // running, so one is started. Example: batch A arrives and a worker
                        // starts; batch B arrives while A is in flight, the count is 2 and no
                        // second worker starts; the worker dequeues A, sees a count of 1 and goes
                        // on to B.
                        if (commandQueue.Count == 1)
                            ThreadPool.QueueUserWorkItem(ProcessQueueCommands);
                    }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, Helpers.GetFullName(this, "SendCommandMessage") + " Unexpected exception for:" + Environment.NewLine + CommandListToString(messages));
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Only logs the batches still queued; the head batch may be the one the worker is
        /// forwarding at this moment, because it is dequeued only after forwarding.
        /// </summary>
        public void Stop()
        {
            lock (commandQueue)
            {
                foreach (var message in commandQueue)
                    logger.LogError("Command not Sended :{1}{0}", CommandListToString(message), Environment.NewLine);
            }
        }

        internal void CustomerReInit(int CustomerID)
        {
        }

        public Task<ComponentVersion> GetVersion()
        {
            return Task.FromResult(new ComponentVersion(GalleLin.Common.ComponentCategories.RoutingManager)
            {
                ProductName =
                    PublicConst.Services[GalleLin.Common.Services.RALNERIXRoutingManager].DisplayName,
                ProductVersion = Assembly.GetExecutingAssembly().GetName().Version
            });
        }

        /// <summary>
        /// Hosts are handled one after another, because each action is awaited before the loop
        /// moves on. A host is retried only for an ExecutionException visible to the user whose
        /// message ends with "service is not available."; any other exception is logged with
        /// argToString() and that host is abandoned.
        /// </summary>
        async private Task ExecuteControllerManagerActions(int CompanyID, IEnumerable<Tuple<IControllerManager, Func<Task>>> actionList, Func<string> argToString)
        {
            // выполняем команду/приказ для всех управляющих процессов (Доступ, Приводы, ..)
            foreach (var action in actionList.AsParallel())
            {
                int retry = maxRetry;
                while (retry > 0)
                {
                    try
                    {
                        await action.Item2();
                        break;
                    }
                    catch (Exception ex)
                    {
                        // Trace with maxRetry 2: the first failure (retry 2) does nothing and
                        // retry drops to 1; the second failure (retry 1) sends the event, retry
                        // drops to 0 and the loop ends. A success on any attempt breaks out at
                        // once.
                        if (ex is ExecutionException && ((ExecutionException)ex).IsVisibleToUser && ex.Message.EndsWith("service is not available."))
                        {
                            if (retry == 1)
                            {
                                BaseEventValue stateValue;
                                // The event names which component was unreachable, the ExTask
                                // manager or a controller manager, so that the two can be told
                                // apart.
                                if (action.Item1 is IExTaskManagerServer)
                                {
                                    stateValue = new EventStateValue.SoftwareConfiguration(EventStateValue.SoftwareConfiguration.ValueIDs.ExternalExTaskManager);
                                }
                                else
                                {
                                    stateValue = new EventStateValue.SoftwareConfiguration(EventStateValue.SoftwareConfiguration.ValueIDs.ControllerManager);
                                }
                                var message = new HardwareEventMessage
                                {
                                    CompanyID = CompanyID,
                                    ObjectTypeID = ObjectType.RoutingManager,
                                    ObjectID = 1,
                                    ObjectName = "Routing Manager",
                                    StateValueID = stateValue,
                                    Tenants = new List<int>() { 0 }
                                };
                                await eventProcessor.Send(message);
                            }
                        }
                        else
                        {
                            logger.LogError(ex, Helpers.GetFullName(this, "ExecuteControllerManagerActions") + "(" + argToString() + "); Unexpected exception");
                            break;
                        }
                    }
                    retry--;
                }
            }
        }
        /// <summary>
        /// Asks every host plus the ExTask manager client for their versions. Union drops the
        /// client when it is already in the host list, so it is queried only once; a host whose
        /// call throws simply adds nothing to the result.
        /// </summary>
        async public Task<IList<ComponentVersion>> GetVersions(int CompanyID)
        {
            List<ComponentVersion> versions = new List<ComponentVersion>();

            // Exceptions are swallowed here, so ExecuteControllerManagerActions never sees a
            // failure from this call and no retry or unavailability event follows.
            Func<IControllerManager, Task> getVersion = async (c) =>
            {
                try
                {
                    var versionList = await c.GetVersions(CompanyID);
                    versions.AddRange(versionList);
                }
                catch
                {
                }
            };

            var actionList = controllerManagerHosts.Union(new IControllerManager[]{exTaskManagerClient}).Select(s => Tuple.Create<IControllerManager, Func<Task>>(s, async () =>
            {
                await getVersion(s);
            }));

            await ExecuteControllerManagerActions(CompanyID, actionList, CompanyID.ToString);
            return versions;
        }

        protected string CommandListToString(IEnumerable<CommandMessage> Messages)
        {
            var result = new StringBuilder();
            foreach (var message in Messages)
                result.Append(message);
            return result.ToString();
        }

        /// <summary>
        /// Returns true only when the command is fully handled by the company's customer event
        /// processor and must not be forwarded. If the company has no processor, the result is
        /// false and the command goes to the hosts unchanged.
        /// </summary>
        protected bool ProcessRmCommand(CommandMessage cmnd)
        {
            var result = false;

            var cep = eventProcessor.GetCustomerEventProcessor(cmnd.CompanyID);

            if (cep != null)
            {
                switch (cmnd.CommandID)
                {
                    case HardwareCommands.AcknowledgeAlarm:
                        cep.GetAlarmProcessor().AlarmAcknowledge(cmnd);
                        result = true;
                        break;
                    case HardwareCommands.Alarm_Delete:
                        cep.GetAlarmProcessor().AlarmDelete(cmnd);
                        result = true;
                        break;
                    case HardwareCommands.SetThreatLevel:
                        // The new level is read from the ThreatLevel entry of
                        // AdditionalParameters, converted to the ThreatLevel enum and recorded
                        // with the sender as an Application-type source.
                        cep.ThreatLevel.Switch(
                            Converter.ToEnum<ThreatLevel>(cmnd.AdditionalParameters[CommandMessage.AdditionalParametersEnum.ThreatLevel])
                            , cmnd.SenderID, ObjectType.Application);
                        result = true;
                        break;
                    // These cases refresh local caches but leave result false, so the hosts still
                    // receive the command.
                    case HardwareCommands.SetObjectName:
                    case HardwareCommands.SetObjectDescription:
                    case HardwareCommands.ObjectDeleted:
                        switch (cmnd.ObjectType)
                        {
                            case ObjectType.TimePeriod:
                            case ObjectType.AlgorithmCommand: // Accept Logic Command = Algorithm Comamnd
                                cep.TimePeriodManager.Init(); // If we have changed name of time period, we have to reflect this changing into timeperiodmanager
                                break;
                            case ObjectType.AlarmType:
                                cep.GetAlarmProcessor().LoadDefinition(); // If we have changed name of alarm type, we have to reflect this changing into all our alarms that are generated by the alarm type
                                break;
                            default:
                                // For other object types only a deletion reloads alarm
                                // definitions; renaming or re-describing them needs no local
                                // reload.
                                if (cmnd.CommandID == HardwareCommands.ObjectDeleted)
                                    cep.GetAlarmProcessor().LoadDefinition(); // If we have deleted alarm type, we have to delete all alarms that are generated by the alarm type

                                break;
                        }
                        break;
                    case HardwareCommands.ConnectEventBuffToControlCommands:
                        cep.GetAlarmProcessor().LoadDefinition(); // Resort alarms by sourceID
                        result = true;
                        break;

                    case HardwareCommands.RoutingManagerToDbDisconnected:
                        cep.TimePeriodManager.Init(); // If we learned that we have again DB connection, we need to reload TimePerods in case of something was changed
                        cep.ResetObjectNamesCache(cmnd.ObjectID, cmnd.ObjectType, true); // and we have to cache for objects Where change was saved into DB
                        cep.GetAlarmProcessor().LoadDefinition(); // And we have to reload Alarms also
                        result = true;
                        break;

                }
            }

            return result;
        }

        protected async Task ProcessCommands(List<CommandMessage> Messages)
        {
            // The try here catches only exceptions thrown synchronously by SendCommandMessage. A
            // faulted task is returned as is, so ExecuteControllerManagerActions applies its retry
            // and event logic to it.
            Func<IControllerManager, Task> sendCommand = (c) =>
            {
                try
                {
                    return c.SendCommandMessage(Messages.ToArray());
                }
                catch
                {
                }
                return Task.CompletedTask;
            };

            var actionList = controllerManagerHosts.Select(s => Tuple.Create<IControllerManager, Func<Task>>(s, () =>
            {
                return sendCommand(s);
            }));

            // Every message in a batch is taken to belong to the company of the first one; that
            // CompanyID goes on any unavailability event.
            await ExecuteControllerManagerActions(Messages[0].CompanyID, actionList, () => { return CommandListToString(Messages); }).ConfigureAwait(false);
        }


        /// <summary>
        /// Runs on a thread-pool thread, one batch at a time. It peeks at the head, forwards it
        /// synchronously, then dequeues it under the lock, and exits only when the queue is found
        /// empty under that same lock, so SendCommandMessage knows when to start a new worker.
        /// </summary>
        protected void ProcessQueueCommands(object? state)
        {
            try
            {
                while (true)
                {
                    List<CommandMessage> message;
                    lock (commandQueue)
                        if (commandQueue.Count == 0)
                            break;
                        else
                            message = commandQueue.First();

                    try
                    {
                        // A failure while forwarding one batch is logged and the batch is still
                        // dequeued, so a bad batch does not block those behind it.
                        ProcessCommands(message).Wait();
                    }
                    catch (Exception ex)
                    {
                        logger.LogError(ex, "Unexpected exception into RealCommandProcessor::ProcessQueueCommands() for commands: {0}", CommandListToString(message));
                    }
                    lock (commandQueue)
                    {
                        commandQueue.Dequeue();
                        if (commandQueue.Count == 0)
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Unexpected exception into RealCommandProcessor::ProcessQueueCommands()");
            }
        }

        /// <summary>
        /// Runs once from the constructor: the controller manager server is always a host, and the
        /// ExTask manager is added only when RegisterExTaskManagerService finds a company with
        /// allowed ExTasks.
        /// </summary>
        protected void Init()
        {
            var controllerManagerServer = serviceProvider.GetService<IControllerManagerServer>();
            controllerManagerHosts.Add(controllerManagerServer);

            enableExTask = false;
            exTaskManagerClient = serviceProvider.GetService<IExTaskManagerServer>();
            // Init passes null; CompanyAdded passes the new company's ID so that only that company
            // is checked.
            RegisterExTaskManagerService(null);
        }

        /// <summary>
        /// Returns at once once ExTasks are enabled. Otherwise it reads the company list through a
        /// scoped master data provider and stops at the first company with at least one allowed
        /// ExTask; .Result blocks the caller until the license check completes.
        /// </summary>
        private void RegisterExTaskManagerService(int? CompanyID)
        {
            if (enableExTask)
                return;
            IExTaskLicenseHelper licenseHelper = serviceProvider.GetService<IExTaskLicenseHelper>();
            IList<GalleLin.DataProvider.Models.MillenniumMaster.Company> companies;
            using (var sp = serviceProvider.CreateScope())
            {
                var master = sp.ServiceProvider.GetRequiredService<IMillenniumMaster>();
                master.Open();
                companies = master.Companies_GetList(CompanyID);
                master.Close();
            }

            foreach (var company in companies)
            {
                if (enableExTask)
                    break;
                enableExTask = licenseHelper.GetAllowedExTasks(company.ID, company.DatabaseName).Result.Count() > 0;
            }
            // The client is added only here, and the early return above means it is added at most
            // once.
            if(enableExTask)
                controllerManagerHosts.Add(exTaskManagerClient);
        }

        /// <summary>
        /// Hosts are told first, and the local event processor drops the company only after they
        /// have all been tried.
        /// </summary>
        async public Task CompanyDeleted(int CompanyID)
        {
            Func<IControllerManager, Task> delete = (c) =>
            {
                try
                {
                    return c.CompanyDeleted(CompanyID);
                }
                catch
                {
                }
                return Task.CompletedTask;
            };
            var actionList = controllerManagerHosts.Select(s => Tuple.Create<IControllerManager, Func<Task>>(s, () =>
            {
                return delete(s);
            }));

            await ExecuteControllerManagerActions(CompanyID, actionList, CompanyID.ToString);
            eventProcessor.CompanyDeleted(CompanyID);
        }

        async public Task CompanyAdded(int CompanyID)
        {
            // Checked before notifying hosts, so a newly licensed ExTask manager is already in
            // controllerManagerHosts and receives this CompanyAdded call.
            RegisterExTaskManagerService(CompanyID);

            // The local event processor learns of the company before any host does.
            eventProcessor.CompanyAdded(CompanyID);
            var actionList = controllerManagerHosts.Select(s => Tuple.Create<IControllerManager, Func<Task>>(s, () =>
            {
                try
                {
                    return s.CompanyAdded(CompanyID);
                }
                catch
                {
                }
                return Task.CompletedTask;
            }));
            await ExecuteControllerManagerActions(CompanyID, actionList, CompanyID.ToString);
        }
    }
}
