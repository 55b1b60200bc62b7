/*
 * Takes command messages from the host, queues them, and runs them one at a time on a thread-pool
 * worker. Each command is routed by object type: lock actions go to the SslTcpServer, lock
 * configuration goes to DeviceMap, and cardholder, card format and time-period changes go to their
 * maps. StartAsync must run first: it loads settings, builds the service provider, sets the static
 * Instance, and creates the SQL access, server, event sender and maps that later commands depend
 * on. StopAsync disposes the server and clears Instance, after which new commands are refused.
 * LanlatoEventSender reads CustomerID and DeviceMap through the same static Instance.
 */
using PelvoMex.EventArgs;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using System.Reflection;
using GalleLin.Common;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.Communicators.LanlatoCommunicator
{
    class LanlatoCommunicator : ICommunicator, IVersion
    {

        public const string Lanlato = "Lanlato";

        /// <summary>
        /// Guarded by locking on the queue itself. The command being processed stays at the head
        /// until it finishes, so a non-zero count also means a worker is running.
        /// </summary>
        Queue<CommandMessage> _CommandQueue = new Queue<CommandMessage>();

        /// <summary>
        /// Set by StartAsync and cleared by StopAsync or by a failed start. SendCommandMessageAsync
        /// uses it as the "initialized" check, and the event sender reaches the communicator's
        /// state through it.
        /// </summary>
        static public LanlatoCommunicator Instance { get; private set; }

        public int CustomerID { get; private set; }

        public SslTcpServer SslTcpServer;

        public LanlatoMillenniumNet SqlAccess { get; private set; } = null;
        public DeviceMap DeviceMap { get; private set; } = null;
        public CardNumberMap CardNumberMap { get; private set; } = null;
        public LanlatoEventSender EventSender { get; private set; } = null;
        public TimePeriodManager TimePeriodManager { get; private set; } = null;


        /// <summary>
        /// Reads the product name from the assembly title attribute and the version from the
        /// assembly name. Both are already known, so the result is returned as a completed task.
        /// </summary>
        public Task<ComponentVersion> GetVersion()
        {
            AssemblyTitleAttribute attribute = (AssemblyTitleAttribute)Assembly.GetAssembly(GetType()).GetCustomAttribute(typeof(AssemblyTitleAttribute));

            string title = attribute.Title;

            return Task.FromResult(new ComponentVersion(ComponentCategories.Communicators)
            {
                ProductName = title,
                ProductVersion = Assembly.GetAssembly(GetType()).GetName().Version
            });
        }

        /// <summary>
        /// Only enqueues and returns at once; the commands run later on the worker. A failure while
        /// logging or enqueuing one command is logged, and the loop goes on with the next one.
        /// </summary>
        public Task SendCommandMessageAsync(CommandMessage[] commands, CancellationToken cancellation = default)
        {
            if (Instance == null)
            {
                Common.CommonLog.Instance.WriteError($"{Lanlato}[CID={CustomerID}] Communicator is not initialized", null);
                return Task.CompletedTask;
            }

            foreach (CommandMessage x in commands)
            {
                try
                {
                    Common.CompanyLog.Instance.Log.Information($"{Lanlato}[CID={CustomerID}] Process command {x}");

                    lock (_CommandQueue)
                    {
                        _CommandQueue.Enqueue(x);
                        // A count of 1 means the queue was empty, so no worker is running and one
                        // must be started; otherwise the running worker will reach this command.
                        // Example: A and B arrive together. A makes the count 1 and starts a
                        // worker; B makes it 2 and starts nothing. The worker finishes A, dequeues
                        // it and then finds B.
                        if (_CommandQueue.Count == 1)
                        {
                            ThreadPool.QueueUserWorkItem(_ProcessCommands);
                        }
                    }
                }
                catch (Exception x1)
                {
                    Common.CommonLog.Instance.WriteError($"{Lanlato}[CID={CustomerID}].SendCommandMessage() unhandled exception. Command: {x}", x1);
                }
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Looks at the head under the lock but runs the command outside it, so new commands can be
        /// enqueued meanwhile. The finished command is removed only at the start of the next pass,
        /// which keeps the count non-zero while work is in progress.
        /// </summary>
        protected void _ProcessCommands(object? state)
        {
            try
            {
                CommandMessage x;
                // False on the first pass because nothing has been processed yet; the first pass
                // must not remove an unprocessed command.
                bool dequeue = false;
                while (true)
                {
                    lock (_CommandQueue)
                    {
                        if (dequeue)
                        {
                            _CommandQueue.Dequeue();
                        }
                        if (_CommandQueue.Count == 0)
                        {
                            // The dequeue and this empty check happen under one lock. An enqueue
                            // after the worker exits therefore sees a count of 1 and starts a
                            // fresh worker, so at most one worker runs at a time.
                            break;
                        }
                        // Enumerable.First on a Queue returns the head without removing it.
                        x = _CommandQueue.First();
                    }

                    try
                    {
                        // An exception from one command is logged here, and the command is still
                        // marked for removal, so a failing command cannot stall the queue.
                        _ProcessCommand(x);
                    }
                    catch (Exception x1)
                    {
                        Common.CommonLog.Instance.WriteError($"{Lanlato}[CID={CustomerID}]._ProcessCommands() unhandled exception. Command {x}", x1);
                    }
                    dequeue = true;
                }
            }
            catch (Exception x1)
            {
                Common.CommonLog.Instance.WriteError($"{Lanlato}[CID={CustomerID}]._ProcessCommands() unhandled exception.", x1);
            }
        }

        /// <summary>
        /// Routes a command by object type. Panel Configure and communicator Configure are accepted
        /// and do nothing beyond logging. Every type not listed goes to _ProcessNonLanlatoCommand.
        /// </summary>
        private void _ProcessCommand(CommandMessage cmd)
        {
            switch(cmd.ObjectType)
            {
                case ObjectType.Communicator:
                    switch(cmd.CommandID)
                    {
                        case HardwareCommands.Configure:
                            {
                                Common.CompanyLog.Instance.Log.Information($"{Lanlato}[CID={CustomerID}] Configuration update command received");
                            }
                            break;

                        // Synchronize asks the server for its device list; _Synchronize logs any
                        // exception from that call itself.
                        case HardwareCommands.Synchronize:
                            {
                                Common.CompanyLog.Instance.Log.Information($"{Lanlato}[CID={CustomerID}] Synchronize command received");
                                _Synchronize();
                            }
                            break;
                    }
                    break;

                // Panel Configure is accepted but has no effect, and other panel commands are
                // ignored without logging.
                case ObjectType.HardwarePanel:
                    switch (cmd.CommandID)
                    {
                        case HardwareCommands.Configure:
                            break;
                    }
                    break;

                case ObjectType.HardwareLock:
                    _ProcessLockCommand(cmd);
                    break;

                default:
                    // Blocks the worker until the handler finishes, so these handlers run in
                    // order and never overlap with later commands.
                    _ProcessNonLanlatoCommand(cmd).Wait();
                    break;
            }
        }

        /// <summary>
        /// Removed and Configure update DeviceMap and finish before the worker moves on.
        /// FullDownload, ClearLock and GetLockState start a server call that is not awaited, so the
        /// next command can run before the device answers. Command IDs not listed here are ignored.
        /// </summary>
        private void _ProcessLockCommand(CommandMessage cmd)
        {
            switch (cmd.CommandID)
            {
                case HardwareCommands.Removed:
                    DeviceMap.RemoveLock(cmd.ObjectID);
                    break;

                case HardwareCommands.Configure:
                    DeviceMap.UpdateLockFromDb(cmd.ObjectID).Wait();
                    break;

                case HardwareCommands.FullDownload:
                    Common.CompanyLog.Instance.Log.Information($"FullDownload command received (lockId: {cmd.ObjectID})");
                    SslTcpServer.FullDownload(cmd.ObjectID, cmd.SenderID).ConfigureAwait(false);
                    break;

                case HardwareCommands.ClearLock:
                    Common.CompanyLog.Instance.Log.Information($"Unlock lock command received (lockId: {cmd.ObjectID})");
                    SslTcpServer.Unlock(cmd.ObjectID, cmd.SenderID).ConfigureAwait(false);
                    break;

                case HardwareCommands.GetLockState:
                    Common.CompanyLog.Instance.Log.Information($"GetStatus command received (lockId: {cmd.ObjectID})");
                    SslTcpServer.GetStatus(cmd.ObjectID, cmd.SenderID).ConfigureAwait(false);
                    break;
            }
        }

        /// <summary>
        /// Because _ProcessCommand waits on this task, each awaited map update finishes before the
        /// next queued command starts.
        /// </summary>
        private async Task _ProcessNonLanlatoCommand(CommandMessage cmd)
        {
            switch (cmd.ObjectType)
            {
                case ObjectType.HardwareCalendar:
                case ObjectType.HardwarePeriod:
                    // Any calendar or period command, whatever its command ID, reloads the whole
                    // TimePeriodManager.
                    await TimePeriodManager.Init();
                    break;

                case ObjectType.Cardholder:
                    switch (cmd.CommandID)
                    {
                        case HardwareCommands.Added:
                            await CardNumberMap.CardholderAdded(cmd.ObjectID);
                            break;

                        case HardwareCommands.Removed:
                            await CardNumberMap.CardholderRemoved(cmd.ObjectID);
                            break;

                        case HardwareCommands.Update:
                            await CardNumberMap.CardholderUpdated(cmd.ObjectID);
                            break;
                    }
                    break;

                case ObjectType.CardFormat:
                    switch (cmd.CommandID)
                    {
                        case HardwareCommands.Added:
                            await CardNumberMap.CardFormatAdded(cmd.ObjectID);
                            break;

                        case HardwareCommands.Removed:
                            await CardNumberMap.CardFormatRemoved(cmd.ObjectID);
                            break;

                        case HardwareCommands.Update:
                            await CardNumberMap.CardFormatUpdated(cmd.ObjectID);
                            break;
                    }
                    break;

                // Biometric credential commands are accepted and do nothing.
                case ObjectType.BiometricCredential:
                    switch (cmd.CommandID)
                    {
                        case HardwareCommands.Added:
                        case HardwareCommands.Removed:
                        case HardwareCommands.Update:
                        default:
                            await Task.CompletedTask;
                            break;
                    }
                    break;

                default:
                    // Unsupported commands are logged only when they are meant for Lanlato
                    // hardware; commands for other hardware types are dropped silently.
                    if (cmd.HardwareType == HardwareType.Lanlato)
                    {
                        Common.CommonLog.Instance.WriteError($"{LanlatoCommunicator.Lanlato}[CID={CustomerID}].ProcessCommand(): Unsupported command {cmd}", null);
                    }
                    break;
            }
        }

        /// <summary>
        /// The order matters: settings and the service provider come first because SqlAccess is
        /// resolved from them. The server, event sender and maps follow, and each map is
        /// initialized before the next is created.
        /// </summary>
        public async Task StartAsync(int CustomerID, string DatabaseName, IServiceCollection serviceCollection, IModulesHolder Communicator, CancellationToken cancellation = default)
        {
            try
            {
                // The JSON settings file is looked up next to the executing assembly. It may be
                // absent, and it is reloaded when it changes.
                LanlatoSettings.Default.Configuration = new ConfigurationBuilder()
                    .SetBasePath(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location))
                    .AddJsonFile($"{LanlatoCommunicator.Lanlato}CommunicatorSettings.json", optional: true, reloadOnChange: true)
                    .Build();


                // AddCommunicator registers the communicator's services before the provider is
                // built; a service registered after BuildServiceProvider would not be resolvable
                // from it.
                serviceCollection.AddCommunicator();
                LanlatoSettings.Default.ServiceProvider = serviceCollection.BuildServiceProvider();

                LanlatoSettings.Default.DatabaseName = DatabaseName;
                Common.CompanyLog.Instance.SetCompanyID(CustomerID);

                Common.CommonLog.Instance.WriteInfo($"{LanlatoCommunicator.Lanlato}[CID={CustomerID}] Communicator is starting...");

                // fields
                LanlatoCommunicator.Instance = this;
                // The parameter has the same name as the property, so "this." is needed to assign
                // the property.
                this.CustomerID = CustomerID;
                SqlAccess = LanlatoSettings.Default.ServiceProvider.GetService<LanlatoMillenniumNet>();
                SqlAccess.ChangeDatabase(DatabaseName);

                // On a repeated start, the previous server is disposed before a new one is
                // created.
                if (SslTcpServer != null)
                {
                    await SslTcpServer.DisposeAsync();
                    SslTcpServer = null;
                }

                SslTcpServer = new SslTcpServer();
                await SslTcpServer.Start();


                EventSender = new LanlatoEventSender(Communicator);

                DeviceMap = new DeviceMap(SqlAccess);
                await DeviceMap.Init();

                CardNumberMap = new CardNumberMap(SqlAccess);
                await CardNumberMap.Init();

                TimePeriodManager = new TimePeriodManager(SqlAccess);
                await TimePeriodManager.Init().ConfigureAwait(false);

                Common.CommonLog.Instance.WriteAlways($"{LanlatoCommunicator.Lanlato}[CID={CustomerID}] Communicator V{Assembly.GetExecutingAssembly().GetName().Version} started");

                await Task.CompletedTask;
            }
            catch (Exception x)
            {
                Common.CommonLog.Instance.WriteError($"{LanlatoCommunicator.Lanlato}[CID={CustomerID}] Communicator.Start(): unhandled exception", x);

                // The exception is logged and not rethrown, so the caller sees a completed start.
                // Clearing Instance makes later SendCommandMessageAsync calls log "not
                // initialized" instead of queuing; the properties assigned before the failure keep
                // their values.
                Instance = null;
            }
        }

        /// <summary>
        /// Disposes the server, closes the company log and clears Instance, in that order. Any
        /// exception is logged and not rethrown.
        /// </summary>
        public async Task StopAsync(CancellationToken cancellation = default)
        {
            try
            {
                Common.CommonLog.Instance.WriteInfo($"{LanlatoCommunicator.Lanlato}[CID={CustomerID}] Communicator is stoping...");

                await SslTcpServer.DisposeAsync();
                SslTcpServer = null;

                Common.CompanyLog.Instance.Close();
                Instance = null;

                Common.CommonLog.Instance.WriteInfo($"{LanlatoCommunicator.Lanlato}[CID={CustomerID}] Communicator stoped");

                await Task.CompletedTask;
            }
            catch (Exception x)
            {
                Common.CommonLog.Instance.WriteError($"{LanlatoCommunicator.Lanlato}[CID={CustomerID}] Communicator.Stop(): unhandled exception", x);
            }
        }

        /// <summary>
        /// Exceptions are written to the company log instead of the common log, and they are not
        /// rethrown to the worker.
        /// </summary>
        private void _Synchronize()
        {
            try
            {
                SslTcpServer.GetDeviceListCommand();
            }
            catch (Exception x)
            {
                Common.CompanyLog.Instance.Log.Error(x, $"{LanlatoCommunicator.Lanlato}[CID={CustomerID}].Synchronize() unhandled exception.");
            }
        }
    }
}
