/*
 * Carries command messages from the host to controllers, each held as a Dsr by a Dsr.Manager, in
 * two queued stages. SendCommandMessageAsync puts commands on a FIFO that one thread-pool worker
 * drains in order. ProcessCommand then routes each one to controller-level handling, to a single
 * Dsr, or to every online Dsr. Per-Dsr work goes into a private priority CommandQueue, which one
 * background thread drains by running the first command whose Dsr is not busy. StartAsync must run
 * first: it sets up configuration, services, logging, Settings.Default and Instance, and starts
 * that thread before initialising the manager; StopAsync takes it down.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Serilog;
using Serilog.Core;
using Serilog.Formatting.Json;
using GalleLin.AssaAbloyWrapper.DsrCallback;
using GalleLin.Common;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.ServerCommon.Messages;
using GalleLin.ServerCommon.Services;
using StringBuilder = System.Text.StringBuilder;
using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace GalleLin.Communicators.AssaAbloyCommunicator;

public class AssaAbloyCommunicator : MarshalByRefObject, ICommunicator, IVersion
{
    /// <summary>
    /// Assigned by StartAsync once its setup steps have succeeded, and set back to null if any step
    /// throws; SendCommandMessageAsync refuses commands while it is null.
    /// </summary>
    public static AssaAbloyCommunicator Instance { get; private set; }

    public int CustomerID { get; private set; }

    public AssaAbloyDb SqlAccess { get; private set; }
    public IModulesHolder ModulesHolder { get; private set; }

    /// <summary>
    /// Holds the live Dsr objects; it is enumerated for broadcasts and searched by ID for targeted
    /// commands.
    /// </summary>
    private Dsr.Manager _dsrManager = new Dsr.Manager();
    /// <summary>
    /// First-stage FIFO shared by SendCommandMessageAsync and ProcessCommands under a lock on
    /// itself; the command being processed stays at the head until it is finished.
    /// </summary>
    private Queue<CommandMessage> _commandQueue = new Queue<CommandMessage>();
    private ILogger logger;

    //lock sync
    private volatile object _syncEvent = new object();

    #region ICommunicator Members

    /// <summary>
    /// Enqueues each command and returns; a worker is started only when the queue goes from empty
    /// to one item, so at most one ProcessCommands loop runs at a time.
    /// </summary>
    public async Task SendCommandMessageAsync(
        CommandMessage[] commands,
        CancellationToken cancellation = default(CancellationToken)
    )
    {
        // Makes the caller's await complete before any queuing is done, so the rest of the method
        // runs as a continuation.
        await Task.Yield();


        // Checks the static Instance, which StartAsync sets, rather than this object's own fields.
        if (AssaAbloyCommunicator.Instance != null)
            foreach (var command in commands)
            {
                try
                {
                    logger.LogInformation("Process command {0}", command);

                    lock (_commandQueue)
                    {
                        _commandQueue.Enqueue(command);

                        // Example: the queue holds A while a worker processes it; B is enqueued,
                        // Count becomes 2, and no second worker starts because the running loop
                        // will reach B.
                        if (_commandQueue.Count == 1)
                        {
                            ThreadPool.QueueUserWorkItem(ProcessCommands);
                        }
                    }
                }
                catch (Exception ex)
                {
                    logger.LogError(
                        ex,
                        "AssaAbloy.SendCommandMessage() unhandled exception. Command {0}",
                        command
                    );
                }
            }
        else
            logger.LogError("AssaAbloyCommunicator is not initialized");
    }

    /// <summary>
    /// Worker loop: it peeks at the head under the lock, processes it outside the lock, and removes
    /// it on the next pass. It exits when the queue is empty, which lets the next enqueue start a
    /// fresh worker.
    /// </summary>
    protected void ProcessCommands(object state)
    {
        try
        {
            bool dequeue = false;
            CommandMessage command;
            while (true) 
            {
                lock (_commandQueue)
                {
                    // Removal is deferred to the next pass so the queue never looks empty while a
                    // command is in progress; on the first pass nothing has been processed yet, so
                    // nothing is removed.
                    if (dequeue)
                        _commandQueue.Dequeue();

                    if (_commandQueue.Count == 0)
                        break;

                    command = _commandQueue.First();
                }

                try
                {
                    // Runs outside the lock so callers can keep enqueuing during a long command; a
                    // failure is logged and the loop still moves past that command.
                    ProcessCommand(command);
                }
                catch (Exception ex)
                {
                    logger.LogError(
                        ex,
                        "AssaAbloy.SendCommandMessage() unhandled exception. Command {0}",
                        command
                    );
                }

                dequeue = true;
            }
        }
        catch (Exception ex)
        {
            logger.LogError(
                ex,
                "Unexpected exception into AssaAbloy.SendCommandMessage():"
            );
        }
    }

    /// <summary>
    /// Order matters: Settings.Default is filled before any service is resolved, logging is set up
    /// before Instance is set, and the command thread is started before the Dsr manager is
    /// initialised. Any exception leaves Instance null and is logged rather than rethrown; the
    /// returned task always completes successfully.
    /// </summary>
    public Task StartAsync(
        int CustomerID,
        string DatabaseName,
        IServiceCollection serviceCollection,
        IModulesHolder Communicator,
        CancellationToken cancellation = default(CancellationToken)
    )
    {
        try
        {
            string dir = Path.GetDirectoryName(
                System.Reflection.Assembly.GetExecutingAssembly().Location
            );
            string settingsPath = "AssaAbloyCommunicatorSettings.json";
            // The settings file is optional (true) and reloaded on change (true), so a missing
            // file gives empty configuration rather than an exception.
            IConfigurationRoot configuration = new ConfigurationBuilder()
                .SetBasePath(dir)
                .AddJsonFile(settingsPath, true, true)
                .Build();

            // Registration has to come before BuildServiceProvider; the provider is built once,
            // and anything registered afterwards is not in it.
            serviceCollection.AddCommunicator();


            Settings.Default.Configuration = configuration;
            Settings.Default.ServiceProvider = serviceCollection.BuildServiceProvider();
            Settings.Default.DatabaseName = DatabaseName;

            LoggerConfiguration loggerConfiguration = new LoggerConfiguration();

            // Any problem found while configuring log files is returned as text, and that text is
            // logged only after the Serilog logger has been created.
            string RException = ConfigureLogFilesHelper.ConfigureLogFiles(
                loggerConfiguration,
                configuration,
                CustomerID
            );

            Log.Logger = loggerConfiguration.CreateLogger();

            if (!String.IsNullOrEmpty(RException))
                Log.Logger.Error(RException);

            Instance = this;

            this.CustomerID = CustomerID;
            SqlAccess = Settings.Default.ServiceProvider.GetRequiredService<AssaAbloyDb>();
            logger = Settings.Default.ServiceProvider.GetRequiredService<
                ILogger<AssaAbloyCommunicator>
            >();
            Settings.Default.Logger = logger;

            // Switches the database access object to the database named by the host.
            SqlAccess.ChangeDatabase(DatabaseName);

            ModulesHolder = Communicator;

            // Stops any earlier command thread and starts a new one, so calling StartAsync again
            // leaves only one consumer of _queueCommand.
            _StartCommandThread();

            _dsrManager.Init();

            logger.LogInformation(
                "AssaAbloyCommunicator V{0} started.",
                System.Reflection.Assembly.GetExecutingAssembly().GetName().Version
            );
        }
        catch (Exception ex)
        {
            // If the failure happened before logger was assigned, logger is null here and the
            // failure goes to the Serilog logger instead.
            logger?.LogInformation("Communicator starting failed");
            logger?.LogError(ex, "AssaAbloyCommunicator.Start(): unhandled exception");
            if (logger == null)
                Log.Logger.Error(ex, "AssaAbloyCommunicator.Start(): unhandled exception");

            AssaAbloyCommunicator.Instance = null;
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Stops the consumer thread, then drops pending per-Dsr commands, clears the Dsr manager and
    /// closes database access; failures are logged and the task still completes.
    /// </summary>
    public Task StopAsync(CancellationToken cancellation = default(CancellationToken))
    {
        try
        {
            logger.LogInformation("Communicator stoping");

            _StopCommandThread();

            // Empties the queue even when no thread was alive, since _StopCommandThread clears it
            // only when it has to join a running thread.
            _queueCommand.Clear();

            _dsrManager.Clear();

            if (this.SqlAccess != null)
                this.SqlAccess.Close();

            logger.LogInformation("Communicator stoped");
        }
        catch (Exception ex)
        {
            logger.LogInformation("Communicator stoping failed");
            logger.LogError(ex, "AssaAbloyCommunicator.Stop(): unhandled exception");
        }

        return Task.CompletedTask;
    }

    #endregion

    #region IVersion Members

    /// <summary>
    /// Builds the version from the title attribute and assembly version of the assembly that
    /// defines the runtime type.
    /// </summary>
    public Task<ComponentVersion> GetVersion()
    {
        object info = Attribute.GetCustomAttribute(
            System.Reflection.Assembly.GetAssembly(this.GetType()),
            typeof(System.Reflection.AssemblyTitleAttribute)
        );

        return Task.FromResult(new ComponentVersion(ComponentCategories.C2K)
        {
            ProductName = ( ( System.Reflection.AssemblyTitleAttribute ) info ).Title,
            ProductVersion = System.Reflection.Assembly.GetAssembly(this.GetType()).GetName().Version,
        });
    }

    #endregion

    /// <summary>
    /// Passes an incoming event to the Dsr manager under _syncEvent, so events and notifications
    /// are handled one at a time. Any exception is discarded, so the caller never sees it.
    /// </summary>
    public void ProcessEvent(newEvent request)
    {
        lock (this._syncEvent)
        {
            try
            {
                this._dsrManager.ProcessEvent(request);
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Same serialisation and exception handling as ProcessEvent, applied to notifications.
    /// </summary>
    public void ProcessNotify(notifyUpdated request)
    {
        lock (this._syncEvent)
        {
            try
            {
                this._dsrManager.ProcessNotify(request);
            }
            catch
            {
            }
        }
    }

    #region Command queue

    //!!! Command queue
    private volatile bool _finishedCommand = true;
    /// <summary>
    /// The single background consumer of _queueCommand; it is replaced on each start and set to
    /// null after a successful join.
    /// </summary>
    private Thread _threadCommand = null;

    private void _StartCommandThread()
    {
        _StopCommandThread();
        _finishedCommand = false;
        // The method takes an object, so this is a parameterised thread start; Start() with no
        // argument passes null.
        _threadCommand = new Thread(this._ThreadCommandProc);
        // As a background thread, it does not keep the process alive if StopAsync is never called.
        _threadCommand.IsBackground = true;
        _threadCommand.Start();
    }

    /// <summary>
    /// Raises the finish flag first so the loop stops taking new work, then clears the queue and
    /// waits for any command already running on a Dsr to finish.
    /// </summary>
    private void _StopCommandThread()
    {
        _finishedCommand = true;
        if (_threadCommand != null && _threadCommand.IsAlive)
        {
            _queueCommand.Clear();
            _threadCommand.Join();
            _threadCommand = null;
        }
    }

    /// <summary>
    /// Polls _queueCommand until the finish flag is set; it sleeps 100 ms when nothing can run yet,
    /// so an empty queue or all-busy Dsrs do not cause a busy spin.
    /// </summary>
    private void _ThreadCommandProc(object data)
    {
        CommandQueue.Command qCommand = null;

        while (!_finishedCommand)
        {
            try
            {
                qCommand = _queueCommand.Dequeue();
                // A command taken just as the flag was raised is dropped, not run, so no new Dsr
                // work starts once shutdown has begun.
                if (qCommand == null || _finishedCommand)
                {
                    if (!_finishedCommand)
                        Thread.Sleep(100);

                    continue;
                }

                qCommand.Dsr.ProcessCommand(qCommand.Cmd);
            }
            catch (Exception err)
            {
                // Errors are logged with the customer ID and the loop keeps going, so one failing
                // command does not stop the thread.
                logger.LogError(
                    err,
                    "Communicator._ThreadCommandProc(): CustomerID:{0}",
                    CustomerID
                );
            }
        }
    }

    /// <summary>
    /// Second-stage queue that holds per-Dsr work by priority, filled by _SendCommand and drained
    /// by _ThreadCommandProc.
    /// </summary>
    private CommandQueue _queueCommand = new CommandQueue();

    #region ProcessCommand

    /// <summary>
    /// Routes by object type. Controller commands go to _ProcessDsrCommand. Reader or door commands
    /// with a non-zero ObjectID go to the one Dsr that owns the object. Anything else, including a
    /// reader or door with ObjectID 0, is sent to every online Dsr.
    /// </summary>
    private void ProcessCommand(CommandMessage cmd)
    {
        if (cmd.ObjectType == ObjectType.AssaAbloyController)
        {
            _ProcessDsrCommand(cmd);
        }
        else if (cmd.ObjectID != 0 && (cmd.ObjectType == ObjectType.AssaAbloyReader || cmd.ObjectType == ObjectType.AssaAbloyDoor))
        {
            Dsr dsr = null;
            if (cmd.CommandID == HardwareCommands.EmergencyStatus)
            {
                foreach (Dsr item in _dsrManager)
                {
                    if (item.mapDevice.FindAddress(cmd.ObjectType, cmd.ObjectID) != null)
                    {
                        dsr = item;
                        break;
                    }
                }
                if (dsr == null)
                    return;
            }
            else
            {
                // Other reader and door commands get the owning Dsr ID from the database, and a
                // miss in the manager is logged below.
                int DsrID = Util.DB.GetDsrID(cmd);
                dsr = _dsrManager.FindByID(DsrID);
            }

            if (dsr != null)
                _SendCommand(dsr, cmd);
            else
                logger.LogError("CommunicatorCommand.ProcessCommand(): Cannot find Dsr for command: {0}", cmd);
        }
        else
        {
            // All with a lambda that always returns true is used as a loop that visits every
            // online Dsr; offline ones are skipped without an offline event.
            _dsrManager
                .Where(val => (val.Online == true))
                .All(val =>
                {
                    _SendCommand(val, cmd);
                    return true;
                });
        }
    }

    /// <summary>
    /// Handles controller-level commands: configuration-type downloads reconcile the Dsr set with
    /// the map list, control commands go to one controller or to all online ones, and an import
    /// asks one controller to synchronise its readers.
    /// </summary>
    private void _ProcessDsrCommand(CommandMessage cmd)
    {
        switch (cmd.CommandID)
        {
            case HardwareCommands.DownloadConfiguration:
            case HardwareCommands.SyncTime:
            case HardwareCommands.FirmwareDownload:
                // The map list is handled in three passes over the same result: removals, then
                // additions, then updates. Each item has its own try block, so one bad controller
                // does not stop the others.
                IEnumerable<Dsr.Map.Item> listCmd = Dsr.Map.GetList(false);
                listCmd
                    .Where(val => (val.Status == DownloadStatus.Remove))
                    .All(val =>
                    {
                        try
                        {
                            // When this setting is on, readers are deleted through the Dsr before
                            // it leaves the manager, because FindByID cannot find it afterwards.
                            if (Settings.Default.DeleteAccessPointsWithTheController)
                            {
                                Dsr dsr = _dsrManager
                                    .FindByID(val.ID);

                                if (dsr != null)
                                    Reader.DeleteAll(dsr);
                            }


                            // The controller is removed from the manager, the Dsr map and the
                            // device map, in that order.
                            _dsrManager.Remove(val.ID);
                            Dsr.Map.Delete(val.ID);
                            DeviceMap.Remove(val.ID);
                        }
                        catch (Exception err)
                        {
                            logger.LogError(err, "Dsr.Remove():");
                        }

                        return true;
                    });
                listCmd
                    .Where(val => (val.Status == DownloadStatus.Add))
                    .All(val =>
                    {
                        try
                        {
                            // The Downloading event goes out before the Dsr is added and
                            // connected. A disabled Dsr gets only that event, because the nested
                            // else belongs to the Connect check.
                            Dsr dsr = new Dsr(val.ID);

                            EventMessage.DsrEvent eventDsr = dsr.Event.Dsr;

                            eventDsr.Send(
                                cmd,
                                EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.Downloading
                            );

                            _dsrManager.Add(dsr);
                            Dsr.Map.Update(dsr.ID);

                            if (dsr.Enabled)
                                if (dsr.Connect())
                                    eventDsr.Send(
                                        cmd,
                                        EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.Downloaded
                                    );
                                else
                                    eventDsr.Send(
                                        cmd,
                                        EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.DownloadError
                                    );
                        }
                        catch (Exception err)
                        {
                            logger.LogError(err, "Dsr.Add():");
                            // The static overload is used with val.ID because the Dsr may not have
                            // been built when the exception was thrown.
                            EventMessage.DsrEvent.Send(
                                cmd,
                                val.ID,
                                EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.DownloadError,
                                err.Message
                            );
                        }

                        return true;
                    });
                listCmd
                    .Where(val => (val.Status == DownloadStatus.Update))
                    .All(val =>
                    {
                        try
                        {
                            // An update replaces the Dsr rather than changing it: any existing
                            // instance is removed and a new one is built from the same ID.
                            Dsr dsr = _dsrManager
                                .FindByID(val.ID);

                            if (dsr != null)
                                _dsrManager.Remove(dsr.ID);

                            dsr = new Dsr(val.ID);

                            var edsr = dsr.Event.Dsr;

                            edsr.Send(
                                cmd,
                                EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.UpdateDownloading
                            );

                            _dsrManager.Add(dsr);
                            Dsr.Map.Update(dsr.ID);

                            // The first else belongs to the Connect check and the second to the
                            // Enabled check. A disabled controller is reported Offline and then
                            // UpdateDownloaded, while a failed connect is reported
                            // UpdateDownloadError.
                            if (dsr.Enabled)
                                if (dsr.Connect())
                                    edsr.Send(
                                        cmd,
                                        EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.UpdateDownloaded
                                    );
                                else
                                    edsr.Send(
                                        cmd,
                                        EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.UpdateDownloadError
                                    );
                            else
                            {
                                edsr.Send(Dsr.CommunicationStatus.Offline, "");
                                edsr.Send(
                                    cmd,
                                    EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.UpdateDownloaded
                                );
                            }
                        }
                        catch (Exception err)
                        {
                            logger.LogError(err, "Dsr.Update():");
                            EventMessage.DsrEvent.Send(
                                cmd,
                                val.ID,
                                EventStateValue.AssaAbloyController.DownloadStatus.ValueIDs.UpdateDownloadError,
                                err.Message
                            );
                        }

                        return true;
                    });
                break;

            case HardwareCommands.Reset:
            case HardwareCommands.ClearAlarms:
            case HardwareCommands.Synchronize:
            case HardwareCommands.Initialization:
                // ObjectID 0 means every online controller; any other value targets that one
                // controller (Dsr._ProcessDsrCommand runs Synchronize and Initialization).
                if (cmd.ObjectID != 0)
                {
                    Dsr dsrTarget = _dsrManager.FindByID(cmd.ObjectID);
                    if (dsrTarget != null)
                        _SendCommand(dsrTarget, cmd);
                    else
                        logger.LogError("CommunicatorCommand._ProcessDsrCommand(): Cannot find Dsr for command: {0}", cmd);
                }
                else
                {
                    _dsrManager
                        .Where(val => (val.Online == true))
                        .All(val =>
                        {
                            _SendCommand(val, cmd);
                            return true;
                        });
                }
                break;

            case HardwareCommands.AssaAbloyImportReaders:
                // The import goes straight to the controller's SynchronizeReaders instead of the
                // priority queue, so it runs on the ProcessCommands worker thread.
                Dsr dsrReader = _dsrManager.FindByID(cmd.ObjectID);
                if (dsrReader == null)
                {
                    logger.LogError(
                        "CommunicatorCommand._ProcessDsrCommand().AssaAbloyImportReaders: Cannot find Controller {0} Command: {1}",
                        cmd.ObjectID, cmd
                    );
                    break;
                }
                dsrReader.SynchronizeReaders(cmd);
                break;

            default:
                logger.LogError("CommunicatorCommand._ProcessDsrCommand(): Unknown command: {0}", cmd);
                break;
        }
    }

    /// <summary>
    /// An offline Dsr gets an Offline status event naming the failed command, and nothing is queued
    /// for it. An online Dsr gets the command queued at the priority given by _GetCommandPriority.
    /// </summary>
    private void _SendCommand(Dsr dsr, CommandMessage cmd)
    {
        if (!dsr.Online)
        {
            dsr.Event.Dsr.Send(Dsr.CommunicationStatus.Offline, String.Format("Command {0} failed", cmd.CommandID));
            dsr.DebugLogger.WriteError("CommunicatorCommand._SendCommand(): Dsr:{0} is offline. Command: {1}", dsr, cmd);
            return;
        }

        CommandQueue.Priority Priority = _GetCommandPriority(cmd.CommandID);
        _queueCommand.Enqueue(Priority, new CommandQueue.Command() { Dsr = dsr, Cmd = cmd });
    }

    #endregion

    #region Utils
    /// <summary>
    /// The commands listed here get Normal priority and every other command gets High, so this
    /// method never returns Low.
    /// </summary>
    private CommandQueue.Priority _GetCommandPriority(HardwareCommands CommandID)
    {
        switch (CommandID)
        {
            case HardwareCommands.PulseOutput:
            case HardwareCommands.ClearWarnings:
            case HardwareCommands.EmergencyStatus:
            case HardwareCommands.LockdownClear:
            case HardwareCommands.LockScheduleClear:
            case HardwareCommands.BridgeChange:
                return CommandQueue.Priority.Normal;

            default:
                return CommandQueue.Priority.High;
        }
    }
    #endregion

    #region CommandQueue
    /// <summary>
    /// Keeps one list per Priority value. Every method locks _lock, so the producer and the
    /// consumer thread can call it at the same time.
    /// </summary>
    private class CommandQueue
    {
        public class Command
        {
            public Dsr Dsr;
            public CommandMessage Cmd;
        }

        /// <summary>
        /// Indexed by (int)Priority: High is 0, Normal 1 and Low 2, so lower indexes are served
        /// first.
        /// </summary>
        private readonly List<Command>[] _queue;

        public enum Priority { High, Normal, Low };

        volatile object _lock = new object();

        public CommandQueue()
        {
            // Sizing the array from the enum gives one list per priority, so a new enum member
            // gets its own list automatically.
            int count = Enum.GetNames(typeof(Priority)).Length;
            _queue = new List<Command>[count];
            for (int i = 0; i < _queue.Length; i++)
                _queue[i] = new List<Command>();
        }

        /// <summary>
        /// Scans the priorities from High to Low and, within each list, oldest first. It takes the
        /// first command whose Dsr is not busy, so a busy Dsr's commands wait without blocking
        /// other Dsrs. It returns null when nothing can run.
        /// </summary>
        public Command Dequeue()
        {
            lock (_lock)
            {
                Command retVal = null;
                foreach (var queue in _queue)
                {
                    foreach (var val in queue)
                        if (val.Dsr.IsBusy == false)
                        {
                            retVal = val;
                            break;
                        }

                    if (retVal != null)
                    {
                        // Only the chosen entry is removed; commands for busy Dsrs keep their
                        // places.
                        queue.Remove(retVal);
                        break;
                    }
                }

                return retVal;
            }
        }

        /// <summary>
        /// Read from Settings at each use, so it is the logger StartAsync sets there.
        /// </summary>
        ILogger logger => Settings.Default.Logger;
        public void Enqueue(Priority priority, Command cmd)
        {
            lock (_lock)
            {
                // A command with the same Dsr, CommandID, ObjectID and ObjectType as one already
                // waiting at this priority is dropped and only logged; the check covers this
                // priority list only, so the same command can wait at two priorities.
                var found = _queue[( int )priority].FirstOrDefault(val => val.Dsr.ID == cmd.Dsr.ID && val.Cmd.CommandID == cmd.Cmd.CommandID && val.Cmd.ObjectID == cmd.Cmd.ObjectID && val.Cmd.ObjectType == cmd.Cmd.ObjectType);
                if (found == null)
                    _queue[( int )priority].Add(cmd);
                else
                    logger.LogWarning("CommandQueue.Enqueue(): add duplicate command: Dsr:{0} Command:{1} equal {2}", cmd.Dsr, cmd.Cmd, found.Cmd);
            }
        }

        /// <summary>
        /// Same duplicate rule as Enqueue, but the command goes to the front of its priority list,
        /// so Dequeue considers it first within that priority.
        /// </summary>
        public void EnqueueFirst(Priority priority, Command cmd)
        {
            lock (_lock)
            {
                var found = _queue[( int )priority].FirstOrDefault(val => val.Dsr.ID == cmd.Dsr.ID && val.Cmd.CommandID == cmd.Cmd.CommandID && val.Cmd.ObjectID == cmd.Cmd.ObjectID && val.Cmd.ObjectType == cmd.Cmd.ObjectType);
                if (found == null)
                    _queue[( int )priority].Insert(0, cmd);
                else
                    logger.LogWarning("CommandQueue.EnqueueFirst(): add duplicate command: Dsr:{0} Command:{1} equal {2}", cmd.Dsr, cmd.Cmd, found.Cmd);
            }
        }

        /// <summary>
        /// Totals the entries across all priority lists under a single lock, so the result is one
        /// consistent snapshot.
        /// </summary>
        public int Count()
        {
            lock (_lock)
            {
                int sum = 0;
                _queue.All(val =>
                {
                    sum += val.Count;
                    return true;
                });

                return sum;
            }
        }

        public int Count(Priority priority)
        {
            lock (_lock)
            {
                return _queue[( int )priority].Count;
            }
        }

        public void Clear()
        {
            lock (_lock)
            {
                _queue.All(val =>
                {
                    val.Clear();
                    return true;
                });
            }
        }

        public void Clear(Priority priority)
        {
            lock (_lock)
            {
                _queue[( int )priority].Clear();
            }
        }

        /// <summary>
        /// Removes every pending command for the given Dsr ID from all priorities, leaving other
        /// Dsrs' entries in order.
        /// </summary>
        public void Clear(int dsrID)
        {
            lock (_lock)
            {
                _queue.All(val =>
                {
                    val.RemoveAll(item => item.Dsr.ID == dsrID);
                    return true;
                });
            }
        }
    }
    #endregion
    #endregion
}
