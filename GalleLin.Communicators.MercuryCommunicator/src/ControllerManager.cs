/*
 * Hosts a communicator that links the application to a set of access controllers through the
 * native `Driver`. StartAsync does its setup in a fixed order: settings and logging, the database
 * connection, the driver system command, the controller registry built from database rows, and
 * then three background threads. Command batches from SendCommandMessageAsync go into a deferred
 * queue. The command thread drains that queue, routes each message by object type to one or more
 * controller IDs, and feeds a per-controller queue that releases an item only when its controller
 * is not busy with that command. A reply thread polls the driver and hands each reply to the
 * controller whose SCP number matches. StopAsync undoes all of this in reverse.
 */
using ComponentVersion = GalleLin.Common.ComponentVersion;
using static GalleLin.Communicators.MercuryCommunicator.Device;
using GalleLin.DataProvider.Models.MillenniumNet;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;
using Serilog;
using Serilog.Core;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using GalleLin.Common.Mercury;
using Microsoft.Extensions.Configuration;
using GalleLin.ServerCommon.Services;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.Common;
using GalleLin.ServerCommon.Extensions;

namespace GalleLin.Communicators.MercuryCommunicator
{
    /// <summary>
    /// Entry point the host drives through ICommunicator: StartAsync must run before any command is
    /// sent, and StopAsync tears everything down. The `_controllers` registry is shared between the
    /// caller's thread, the command thread and the reply threads. The registry locks internally, so
    /// its methods can be called from any of them.
    /// </summary>
    public class ControllerManager : ICommunicator, IVersion, IDisposable
    {
        private ILogger<ControllerManager> _logger;
        /// <summary>
        /// Module holder passed in to StartAsync; it is forwarded to each Controller and used as
        /// the target of every Event.Controller.Send call in this class.
        /// </summary>
        private IModulesHolder communicator;
		/// <summary>
		/// Database access object resolved from the service provider. It is switched to the
		/// configured database before first use and closed by both StopAsync and _Dispose.
		/// </summary>
		private MercuryMillenniumNet _sqlConn;
        private Controllers _controllers;
        /// <summary>
        /// Customer ID from StartAsync; it is passed to the registry for each new Controller and
        /// appears in log messages.
        /// </summary>
        private int _company;
        /// <summary>
        /// Static handle to the most recently constructed ControllerManager; the constructor
        /// overwrites it each time.
        /// </summary>
        public static ControllerManager Instance = null;

        /// <summary>
        /// Setup failures after the architecture check are caught and logged, not thrown, so the
        /// returned task always completes successfully. A failed start therefore leaves the manager
        /// partly set up and does not report it to the caller.
        /// </summary>
        public Task StartAsync(int customerID, string databaseName, IServiceCollection serviceCollection, IModulesHolder communicator, CancellationToken cancellation = default)
        {
			// The data access type has to be registered before BuildServiceProvider below; a
			// provider that is already built does not see registrations added later.
			serviceCollection.AddTransient<MercuryMillenniumNet>();

			// Settings come from a JSON file next to the executing assembly. It is optional, so a
			// missing file gives an empty configuration. With reloadOnChange, edits to the file
			// raise the reload token that _StartMercury watches.
			var configuration = new ConfigurationBuilder()
   				.SetBasePath(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location))
				.AddJsonFile("MercuryCommunicatorSettings.json", optional: true, reloadOnChange: true)
				.Build();
			// Init runs after Configuration is assigned, since it is the configuration it reads
			// from.
			CommunicatorSettings.Default.Configuration = configuration;
			CommunicatorSettings.Default.Init();

			// Builds the provider once and stores it globally; every later lookup in this file,
			// and the nested Controllers logger, goes through this instance.
			CommunicatorSettings.Default.ServiceProvider = serviceCollection.BuildServiceProvider();
			CommunicatorSettings.Default.DatabaseName = databaseName;

			var builder = new LoggerConfiguration();

			// The helper adds log file sinks to the builder and returns an error text instead of
			// throwing. The global Serilog logger is replaced whether or not that text is empty,
			// and the error is written through the new logger.
			var error = ConfigureLogFilesHelper.ConfigureLogFiles(builder, configuration, customerID);
			Log.Logger = builder.CreateLogger();

			if (!string.IsNullOrEmpty(error))
			{
				Log.Logger.Error(error);
			}

			// The typed logger can only be resolved here, after the service provider exists;
			// nothing earlier in this method can log through `_logger`.
			_logger = CommunicatorSettings.Default.ServiceProvider.GetRequiredService<ILogger<ControllerManager>>();

			// A 64-bit process only produces this error log line; startup still goes on with the
			// steps below.
			if (Environment.Is64BitProcess)
			{
				 _logger.LogError("Mercury Communicator only runs on x86 architecture. Instead of the UltraControllerManager.exe command, use \"C:\\Program Files(x86)\\dotnet\\dotnet.exe\" UltraControllerManager.dll");
			}

            this.communicator = communicator;

			try
			{
				_company = customerID;

				// The transient registration gives a fresh instance, which is then pointed at the
				// database named by the caller.
				_sqlConn = CommunicatorSettings.Default.ServiceProvider.GetRequiredService<MercuryMillenniumNet>();
				_sqlConn.ChangeDatabase(databaseName);

                // The time period manager is built and reset before any command can arrive,
                // because _ExecCommand calls Init on it again whenever a time period configuration
                // message comes in.
                TimePeriodManager = new TimePeriodManager(_sqlConn);
                TimePeriodManager.Init();

				// The driver system command must succeed before the registry is created, since the
				// Controllers constructor already creates Controller objects for online rows. If
				// it throws, the catch below logs it, and neither the registry nor the threads
				// exist.
				_StartMercury();

				_controllers = new Controllers (_sqlConn, _company, this.communicator);

				// The threads start last, so they never see a null registry; both loops read
				// `_controllers` on their first pass.
				_StartReplyThread();
				_StartCommandThread();

				_logger.LogInformation("MercuryCommunicator V{0} started.", Assembly.GetExecutingAssembly().GetName().Version);
			}
			catch (Exception ex)
			{
				// The exception is logged under a fixed tag and then swallowed, so a failed start
				// still returns a completed task.
				_logger.LogError(ex, "Mercury.ControllerManager.Start()");
			}

			return Task.CompletedTask;
		}

		/// <summary>
		/// Shutdown order: stop each controller, join the reply and command threads, empty the
		/// registry, close the database, and only then send the driver shutdown command. If the
		/// driver command fails, it throws out of this method after everything else is done.
		/// </summary>
		public Task StopAsync(CancellationToken cancellation = default)
		{
			// Each controller is stopped while the threads are still running. Clear below stops
			// them a second time inside the registry lock before removing them.
			foreach (var controller in _controllers)
			{
				controller.Stop();
			}

			// Both stop helpers set their loop flag and then Join, so this call blocks until the
			// current loop pass of each thread ends.
			_StopReplyThread();
			_StopCommandThread();

			_controllers.Clear();

			if (_sqlConn != null)
			{
				_sqlConn.Close();
			}

			_ShutdownMercury();

			return Task.CompletedTask;
		}

        /// <summary>
        /// Set once per StartAsync and used again by _ExecCommand when time period messages arrive.
        /// </summary>
        public TimePeriodManager TimePeriodManager { get; private set; }

		// members --------------------------------------------------------------------
        class SyncCommandQueue
        {
            /// <summary>
            /// One pending unit of work: the controller that must run it and a private copy of the
            /// message.
            /// </summary>
            public class Item
            {
                public int ControllerID;
                public CommandMessage Cmd;
            }

            /// <summary>
            /// A plain list behind a lock, not a FIFO queue, because Dequeue may skip earlier
            /// entries whose controller is busy.
            /// </summary>
            List<Item> _queue = new List<Item>();
            object _sync = new object();

            /// <summary>
            /// Scans in insertion order and removes the first item whose controller is present in
            /// the registry and not busy with that item's CommandID. Items for controllers that are
            /// missing or busy stay where they are. For example, with [A: cmd 3 (A busy with 3), B:
            /// cmd 3] the call returns B's item and leaves A's first. Returns null when nothing is
            /// ready, and the command thread then sleeps.
            /// </summary>
            public Item Dequeue(Controllers controllers)
            {
                lock (_sync)
                {
                    Item item = null;

                    foreach (var it in _queue)
                    {
                        // The registry is queried while this queue's lock is held. The registry
                        // takes its own lock inside, so the lock order here is queue first, then
                        // registry.
                        var c = controllers.GetByID(it.ControllerID);
                        if (c != null && !c.IsBusy(it.Cmd.CommandID))
                        {
                            item = it;
                            break;
                        }
                    }

                    if (item != null)
                        _queue.Remove(item);

                    return item;
                }
            }

            /// <summary>
            /// The message is cloned on entry, so callers that reuse or change their CommandMessage
            /// afterwards do not affect what is queued.
            /// </summary>
            public void Enqueue(int controllerID, CommandMessage cmd)
            {
                lock (_sync)
                {
                    _queue.Add(new Item() { ControllerID = controllerID, Cmd = cmd.Clone() });
                }
            }

            public void Clear()
            {
                lock (_sync) 
                {
                    _queue.Clear();
                }
            }
        }
        /// <summary>
        /// Holds per-controller work. It is filled by the routing methods on the command thread and
        /// drained by the same thread in _ThreadCommandProc.
        /// </summary>
        SyncCommandQueue _cmdQueue = new SyncCommandQueue();

		// reply --------------------------------------------------------------------
		volatile bool _finishedReply = true;
        /// <summary>
        /// Reply objects for the work thread; each non-null entry is cast to SCP_REPLY. The
        /// volatile flag above this field is what the two reply loops poll to end.
        /// </summary>
        SyncQueue<object> _queueEvent = new SyncQueue<object>();
        /// <summary>
        /// Each construction overwrites the static Instance with the new object.
        /// </summary>
        public ControllerManager()
        {
            Instance = this;
        }
        /// <summary>
        /// Checks whether a controller with this database ID is in the registry. The registry is
        /// keyed by SCP number, so this is a linear scan over its values.
        /// </summary>
        public bool IsExsist(int objectID)
        {
            return _controllers.GetByID(objectID) != null;
        }

        /// <summary>
        /// Returns true when the database has at least one controller row for this ID;
        /// FirstOrDefault keeps only the first row.
        /// </summary>
        private bool IsDbExist(int controllerID)
        {
            var result = true;
            var mercuryController = _sqlConn.MercuryControllers_GetList(controllerID).FirstOrDefault();
            if(mercuryController == null)
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Reapplies the reloadable settings: the maximum time period count and the native
        /// library's log file. It is called once at startup and again on each configuration reload.
        /// </summary>
        private void _ReadConfig()
        {
            Settings.DeviceSpecification.MaxTimePeriods = CommunicatorSettings.Default.MercuryMaxTimePeriods;

            // Library logger
            string loggerName = CommunicatorSettings.Default.LibraryLoggerName;
            // Drops any extension from the configured logger name. For "C:\logs\lib.log",
            // loggerName becomes "C:\logs\lib", which gives fileName "C:\logs\lib.txt" and
            // fileNameClient "C:\logs\libc.txt".
            loggerName = Path.Combine(Path.GetDirectoryName(loggerName), Path.GetFileNameWithoutExtension(loggerName));
            string fileNameClient = loggerName + "c.txt";
            string fileName = loggerName + ".txt";

            // Deleting the files is best effort: any IO error is swallowed so that a locked log
            // file does not stop the driver from starting or reloading.
            if (CommunicatorSettings.Default.LibraryLoggerClearOnStart)
            {
                try
                {
                    if (File.Exists(fileName))
                        File.Delete(fileName);
                    if (File.Exists(fileNameClient))
                        File.Delete(fileNameClient);
                }
                catch { }
            }

            // Only the ".txt" name is passed to the driver; the "c.txt" name is used above only
            // when deleting.
            Driver.LogSetFile(CommunicatorSettings.Default.LibraryLoggerLevel, fileName);
        }
        /// <summary>
        /// Applies the configuration, subscribes to reloads, resets the per-controller debug logs,
        /// and sends the one-time system setup command to the driver. Any driver rejection throws,
        /// which aborts the rest of StartAsync.
        /// </summary>
        private void _StartMercury()
        {
            _ReadConfig();

            // ChangeToken.OnChange asks for a new reload token after each change, so _ReadConfig
            // runs again on every edit of the settings file, not only on the first one.
            ChangeToken.OnChange(() => CommunicatorSettings.Default.Configuration.GetReloadToken(), () =>
            {
                _ReadConfig();
            });

            // Only controllers flagged OnLine get their debug log cleared. An ID that does not
            // convert to short is passed as -1.
            foreach (MercuryController hw in _sqlConn.MercuryControllers_GetList())
            {
                if (hw.OnLine)
                {
                    DebugLogger log = new DebugLogger(Converter.ToInt16(hw.ID, (short)-1), hw.Name);
                    log.Clear();
                }
            }

            // System-wide driver setup. nScps is 128, the same as the number of slots in Channels,
            // and the timezone and holiday counts are left at zero. The command is passed by
            // reference because the driver takes the struct by ref.
            var scpCommand = new SCP_CMND();
            scpCommand.command = CommandType.enCcSystem;
            scpCommand.cu.system.nPorts = 128;
            scpCommand.cu.system.nScps = 128;
            scpCommand.cu.system.nTimezones = 0;
            scpCommand.cu.system.nHolidays = 0;
            scpCommand.cu.system.bDirectMode = 1;

            if( !Driver.Command( ref scpCommand ) )
                throw new InvalidOperationException("Mercury startup is failed");
        }
        /// <summary>
        /// Sends the driver shutdown command and throws when the driver reports failure. StopAsync
        /// calls it last.
        /// </summary>
        private void _ShutdownMercury()
        {
            SCP_CMND scpCommand = new SCP_CMND();
            scpCommand.command = CommandType.Shutdown;

            if (!Driver.Command(ref scpCommand))
                throw new InvalidOperationException("Mercury shutdown is failed");
        }
        /// <summary>
        /// Only closes the database connection; it does not stop threads or controllers. Use
        /// StopAsync for that.
        /// </summary>
        public void Dispose()
        {
            _Dispose(true);
        }
        ~ControllerManager()
        {
            _Dispose(false);
        }

        bool _isDisposed;
        /// <summary>
        /// Closes the connection whether it is called from Dispose or from the finalizer, and marks
        /// the object disposed.
        /// </summary>
        protected void _Dispose(bool disposing)
        {
			if (_sqlConn != null)
			{
				_sqlConn.Close();
			}

            _isDisposed = true;
        }

        /// <summary>
        /// Two cooperating threads: one polls the driver for replies, the other drains
        /// `_queueEvent`. Both stop when the volatile `_finishedReply` flag is set.
        /// </summary>
        private Thread _threadReply;
        private Thread _threadReplyDoWork;

        /// <summary>
        /// Any earlier pair of threads is joined first, so repeated starts never leave two pollers
        /// reading the same driver channel.
        /// </summary>
        private void _StartReplyThread()
        {
            _StopReplyThread();

            // The flag is cleared before the threads start; otherwise their while loops could see
            // true and exit at once.
            _finishedReply = false;
            _threadReply = new Thread(_ThreadReplyProc);
            _threadReply.IsBackground = true;
            _threadReply.Start();

            _threadReplyDoWork = new Thread(_ThreadReplyDoWorkProc);
            _threadReplyDoWork.IsBackground = true;
            _threadReplyDoWork.Start();
        }
        /// <summary>
        /// Sets the flag and joins each live thread. A thread that has already ended keeps its
        /// reference, which is harmless because the next start replaces it.
        /// </summary>
        private void _StopReplyThread()
        {
            _finishedReply = true;
            if (_threadReply != null && _threadReply.IsAlive)
            {
                _threadReply.Join();
                _threadReply = null;
            }

            if (_threadReplyDoWork != null && _threadReplyDoWork.IsAlive)
            {
                _threadReplyDoWork.Join();
                _threadReplyDoWork = null;
            }
        }

        /// <summary>
        /// Loop for queued replies. It sleeps 50 ms when the queue is empty, skips Empty replies
        /// and any reply left over once shutdown has begun, and passes the rest to the matching
        /// controller's _ParseReplyMsg on this thread. Exceptions are logged and the loop goes on.
        /// </summary>
        private void _ThreadReplyDoWorkProc(object data)
        {
            SCP_REPLY reply = new SCP_REPLY();

            Controller controller = null;
            object queueData = null;
            while (!_finishedReply)
            {
                try
                {
                    queueData = _queueEvent.Dequeue();
                    if (queueData == null)
                    {
                        Thread.Sleep(50);
                        continue;
                    }

                    reply = (SCP_REPLY)queueData;

                    // `_finishedReply` is checked again after the dequeue, so a reply taken while
                    // shutdown is in progress is dropped and the loop condition then ends the
                    // thread.
                    if (reply.type == ReplyType.Empty || _finishedReply)
                        continue;

                    _logger.LogInformation("ControllerManager._ThreadReplyDoWorkProc(): get event from Communicator\r\n scp:{0}, type:{1}", reply.nSCPNumber, reply.type.ToString());
                    // Replies carry the SCP number, not the database ID, so the registry's keyed
                    // lookup is used here.
                    controller = _controllers.GetByScp(reply.nSCPNumber);
                    if (controller == null)
                    {
                        _logger.LogError("Company._ThreadReplyProc(): Scp:{0} not found in controllers cashe. Company:{0}", reply.nSCPNumber, _company);
                        continue;
                    }

                    controller._ParseReplyMsg(reply);

                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Company._ThreadReplyDOWorkProc(): ");
                }
            }

            _logger.LogInformation("_ThreadReplyDoWorkProc finished");
        }

        /// <summary>
        /// Dispatches a driver reply to the controller whose SCP number matches.
        /// ExecuteProcessReplyAsync is called without waiting for the result, so the polling thread
        /// can read the next reply at once. Lookup misses and synchronous exceptions are only
        /// logged.
        /// </summary>
        private void _ProcessReply(ref SCP_REPLY reply)
        {
            try
            {
                Controller controller = _controllers.GetByScp(reply.nSCPNumber);
                if (controller == null)
                {
                    _logger.LogError("Company._ThreadReplyProc(): Scp:{0} not found in controllers cashe. Company:{0}", reply.nSCPNumber, _company);
                    return;
                }

                controller.ExecuteProcessReplyAsync(reply);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Company._ProcessReply({0}): ", reply.ToString());
            }
        }


        /// <summary>
        /// Polling loop on driver reply channel 0. It sleeps 100 ms while the registry is empty or
        /// the driver has nothing to return, ignores Empty and ACK replies, and writes every other
        /// reply to the debug log before dispatching it.
        /// </summary>
        private void _ThreadReplyProc(object data)
        {
            SCP_REPLY reply = new SCP_REPLY();

            while (!_finishedReply)
            {
                try
                {
                    // With no controllers registered, the driver is not polled at all; a reply
                    // could not be routed anyway.
                    if (_controllers.IsEmpty() || !Driver.ReplyChannel(0, ref reply))
                    {
                        Thread.Sleep(100);
                        continue;
                    }

                    if (reply.type == ReplyType.Empty || reply.type == ReplyType.ACK)
                        continue;

                    DebugLogger.Write(ref reply);
                    _ProcessReply(ref reply);
                    // A fresh struct is used for the next read, so fields left over from this
                    // reply cannot carry into the next one.
                    reply = new SCP_REPLY();

                    // Sleep(0) only gives up the rest of the time slice; under a burst of replies
                    // the loop keeps reading without the 100 ms delay.
                    Thread.Sleep(0);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Company._ThreadReplyProc(): ");
                }

            }

            _logger.LogInformation("_ThreadReplyProc finished");
        }

        // command --------------------------------------------------------------------
		volatile bool _finishedCommand = true;
        /// <summary>
        /// Single worker that does all command routing and execution; `_finishedCommand`, just
        /// above, is the volatile flag its loop checks.
        /// </summary>
        private Thread _threadCommand;

        /// <summary>
        /// The same stop-then-start pattern as the reply threads, so there is never more than one
        /// command worker.
        /// </summary>
        private void _StartCommandThread()
        {
            _StopCommandThread();

            _finishedCommand = false;
            _threadCommand = new Thread(_ThreadCommandProc);
            _threadCommand.IsBackground = true;
            _threadCommand.Start();
        }
        private void _StopCommandThread()
        {
            _finishedCommand = true;
            if (_threadCommand != null && _threadCommand.IsAlive)
            {
                _threadCommand.Join();
                _threadCommand = null;
            }
        }

        /// <summary>
        /// Each pass first routes all deferred message batches into `_cmdQueue` and then runs at
        /// most one ready item. It sleeps 100 ms only when no item is ready. An exception is logged
        /// and does not end the loop.
        /// </summary>
        private void _ThreadCommandProc(object data)
        {
            _logger.LogInformation("ControllerManager._ThreadCommandProc(): start command queue");

            SyncCommandQueue.Item item = null;

            while (!_finishedCommand)
            {
                try
                {
                    // Routing happens before the dequeue, so messages accepted by
                    // SendCommandMessageAsync are in `_cmdQueue` before the next item is chosen.
                    _ExecuteDeferredCommandMessage();

                    item = _cmdQueue.Dequeue(_controllers);
                    if (item == null)
                    {
                        Thread.Sleep(100);
                        continue;
                    }

                    // The registry looks the controller up again by ID, since it could have been
                    // removed between the dequeue and this call.
                    _controllers.ExecCommand(item.ControllerID, item.Cmd);
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "ControllerManager._ThreadCommandProc(): ");
                }
            }

            _logger.LogInformation("ControllerManager._ThreadCommandProc(): stop command queue");
        }

        /// <summary>
        /// Reports the assembly title attribute as the product name and the assembly version, under
        /// the DeviceSDKs category.
        /// </summary>
        public Task<ComponentVersion> GetVersion()
        {
            var version = new ComponentVersion(GalleLin.Common.ComponentCategories.DeviceSDKs)
            {
                ProductName = Assembly.GetAssembly(GetType()).GetCustomAttribute(typeof(AssemblyTitleAttribute)).To<AssemblyTitleAttribute>().Title,
                ProductVersion = Assembly.GetAssembly(GetType()).GetName().Version
            };

            return Task.FromResult(version);
        }

        /// <summary>
        /// Handoff between callers of SendCommandMessageAsync and the command thread. It is
        /// concurrent because callers can enqueue from any thread while the worker dequeues.
        /// </summary>
        ConcurrentQueue<CommandMessage[]> _DeferredCommandQueue = new ConcurrentQueue<CommandMessage[]>();

        /// <summary>
        /// Only logs each message and enqueues the whole array; nothing is routed or sent here, and
        /// the returned task is already complete. The cancellation token is not observed. Batches
        /// are handled later on the command thread in the order they arrived.
        /// </summary>
        public Task SendCommandMessageAsync(CommandMessage[] Messages, CancellationToken cancellation = default)
        {
            foreach (var m in Messages)
                DebugLogger.Write("Recv " + m.ToString());

            _DeferredCommandQueue.Enqueue(Messages);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Drains every batch queued so far. TryDequeue can fail even though Count was positive, in
        /// which case the loop just checks Count again.
        /// </summary>
        private void _ExecuteDeferredCommandMessage()
        {
            while(_DeferredCommandQueue.Count > 0)
            {
                CommandMessage[] messages;

                if(_DeferredCommandQueue.TryDequeue(out messages))
                {
                    _ExecuteSendCommandMessage(messages);
                }
            }

        }

        /// <summary>
        /// Turns a batch into the list of messages that are actually executed, in order. Hardware
        /// sub-object messages whose command is a reset, download or delete are each preceded by
        /// one synthetic entry of type MercurySio per ObjectID. All other messages pass through
        /// unchanged. Each resulting message is run separately, so a failure is logged and does not
        /// stop the rest of the batch.
        /// </summary>
        private void _ExecuteSendCommandMessage(CommandMessage[] Messages)
        {
            var downloadFlagList = new List<CommandMessage>();
            var newCommandMessages = new List<CommandMessage>();
            // This variable is never read; the synthetic entries are built in _GetSioCmnd.
            var sioCommandMessage = new CommandMessage();

            foreach (var msg in Messages)
            {
                switch (msg.ObjectType)
                {
                    case ObjectType.MercuryDoor:
                    case ObjectType.MercuryReader:
                    case ObjectType.MercuryInput:
                    case ObjectType.MercuryOutput:
                    case ObjectType.MercuryElevator:
                        // Only these four command IDs add the synthetic entry; any other command
                        // on these object types is added unchanged.
                        switch (msg.CommandID)
                        {
                            case HardwareCommands.Reset_Configuration:
                            case HardwareCommands.DeviceDownload:
                            case HardwareCommands.DeleteController:
                                _GetSioCmnd(msg, downloadFlagList, newCommandMessages, false);
                                break;
                            case HardwareCommands.FullDownload:
                                _GetSioCmnd(msg, downloadFlagList, newCommandMessages, true);
                                break;
                            default:
                                newCommandMessages.Add(msg);
                                break;
                        }
                        // This `continue` goes to the next message of the foreach. The inner
                        // switch has already added the message to the list, so skipping the outer
                        // default avoids adding it twice.
                        continue;
                    default:
                        newCommandMessages.Add(msg);
                        break;
                }
            }

            newCommandMessages.ForEach(msg =>
            {
                _logger.LogInformation("Process {0}", msg);
                try
                {
                    _ExecCommand(msg);
                }
                catch (Exception ex)
                {
                    _logger.LogError("Mercury.ControllerManager.ExecCommand()" + "Message:\r\n" + msg, ex);
                }
            });
        }

        /// <summary>
        /// Adds a synthetic MercurySio copy the first time an ObjectID is seen in this batch, then
        /// adds the message itself. For [Door 5 DeviceDownload, Reader 5 DeviceDownload, Door 7
        /// FullDownload] the result is [Sio 5, Door 5, Reader 5, Sio 7, Door 7]. Matching is by
        /// ObjectID only, so different object types with the same ID share one entry.
        /// </summary>
        private void _GetSioCmnd(CommandMessage msg, List<CommandMessage> sioCmnd, List<CommandMessage> newMsgs, bool fullDownload)
        {
            // `sioCmnd` holds only entries created by this method, so the lookup finds earlier
            // synthetic entries from the same batch and nothing else.
            CommandMessage sioCommandMessage = sioCmnd.Find(sioMsg => sioMsg.ObjectID == msg.ObjectID);
            if (sioCommandMessage == null)
            {
                // The clone keeps the command ID and other fields of the first message for that
                // ObjectID but drops its additional parameters.
                sioCommandMessage = msg.Clone();
                sioCommandMessage.AdditionalParameters.Clear();
                sioCommandMessage.ObjectID = msg.ObjectID;
                sioCommandMessage.ObjectType = ObjectType.MercurySio;
                sioCmnd.Add(sioCommandMessage);
                newMsgs.Add(sioCommandMessage);
            }
            newMsgs.Add(msg);
        }


        /// <summary>
        /// Routes one message by object type to the method that decides which controller queue or
        /// queues receive it. ObjectID 0 turns any type into Undefined, which goes to _GenericCmnd.
        /// _GenericCmnd switches on the real ObjectType again, so a controller message with
        /// ObjectID 0 takes its controller-wide branch rather than _ControllerCmnd.
        /// </summary>
        private void _ExecCommand(CommandMessage cmndMsg)
        {
            _logger.LogInformation("Mercury.ControllerManager._ExecCommand CommandMessage:\r\n{0}", cmndMsg);

            switch (cmndMsg.ObjectID == 0 ? ObjectType.Undefined : cmndMsg.ObjectType)
            {
                case ObjectType.MercuryController:
                    _ControllerCmnd(cmndMsg);
                    break;
                case ObjectType.MercuryDoor:
                    _DoorCmnd(cmndMsg);
                    break;
                case ObjectType.MercuryReader:
                    _ReaderCmnd(cmndMsg);
                    break;
                case ObjectType.MercuryInput:
                    _InputCmnd(cmndMsg);
                    break;
                case ObjectType.MercuryOutput:
                    _OutputCmnd(cmndMsg);
                    break;
                case ObjectType.Undefined:
                    _GenericCmnd(cmndMsg);
                    break;
                case ObjectType.MercuryElevator:
                    _ElevatorCmnd(cmndMsg);
                    break;
                case ObjectType.MercuryFloor:
                    _FloorCmnd(cmndMsg);
                    break;
                // Both time period object types reset the time period manager's counter before
                // being fanned out to every controller.
                case ObjectType.MercuryTimePeriods:
                case ObjectType.MercuryTimePeriods2:
                    /// Resetting the time period id counter when the configuration is fully loaded.
                    TimePeriodManager.Init();
                    _GlobalCmnd(cmndMsg);
                    break;
                case ObjectType.MercuryHoliday:
                case ObjectType.MercuryCardholder:
                case ObjectType.MercuryAccessLevel:
                case ObjectType.MercuryAccessLevel2:
                    _GlobalCmnd(cmndMsg);
                    break;


                // These types are accepted and dropped here, including the synthetic MercurySio
                // entries added by _GetSioCmnd. Any type without a case is also silently ignored.
                case ObjectType.MercuryDcp:
                case ObjectType.MercuryHolidayGroup:
                case ObjectType.MercurySio:
                    break;
            }
        }

        /// <summary>
        /// Queues a command for one controller, adding it to the registry first when the device map
        /// lists it but it is not in memory yet. Such a controller is added with start set to
        /// false. If the device map does not list it, the command is still queued, but Dequeue will
        /// not release it while no matching controller is registered. Any exception sends an
        /// Unknown control status event for the controller.
        /// </summary>
        private void _ControllerCmnd(CommandMessage cmndMsg)
        {
            try
            {
                if (!IsExsist(cmndMsg.ObjectID))
                {
                    if (cmndMsg.ObjectType == ObjectType.MercuryController)
                    {
                        if (DeviceMap.GetItem(_sqlConn, null, cmndMsg.ObjectID, MercuryDeviceType.Controller).IsExist)
                        {
                            // controller is not exist at the moment
                            _controllers.Add(cmndMsg.ObjectID, false);
                        }
                    }
                    else
                    {
                        // The ObjectType check above is always true when the call comes from
                        // _ExecCommand, so these database checks and status events run only for
                        // other callers.
                        if (IsDbExist(cmndMsg.ObjectID))
                        {
                            Event.Controller.Send(cmndMsg.ObjectID, cmndMsg.CompanyID, GalleLin.Common.EventStateValue.MercuryController.CommunicationStatus.ValueIDs.Offline, communicator, DateTime.Now);
                        }
                        else
                        {
                            Event.Controller.Send(cmndMsg.ObjectID, cmndMsg.CompanyID, GalleLin.Common.EventStateValue.MercuryController.CommunicationStatus.ValueIDs.NotExist, communicator, DateTime.Now);
                            _logger.LogError(string.Format("ControllerManagerThreadCommand.ExecCommand().ObjectType_Controller: Controller {0} is not found.\r\n\t{1}", cmndMsg.ObjectID, cmndMsg.ToString()));
                        }

                        return;
                    }
                }

                // The ObjectID of a controller message is the controller ID itself, so it is used
                // as the queue key without any lookup.
                _cmdQueue.Enqueue(cmndMsg.ObjectID, cmndMsg);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "ControllerManagerThreadCommand.ExecCommand().HardwareObjectType_Controller: ExecCommand is failed");
                Event.Controller.Send(cmndMsg.ObjectID, cmndMsg.CompanyID, GalleLin.Common.EventStateValue.MercuryController.ControlStatus.ValueIDs.Unknown, communicator, DateTime.Now);
            }
        }


        /// <summary>
        /// Like the door, reader, input, output and floor handlers: resolve the owning controller
        /// from the database, drop the message silently when the result is the Unknown ID, report
        /// NotExist and log when the controller is not in the registry, and otherwise queue the
        /// original message for that controller.
        /// </summary>
        private void _ElevatorCmnd(CommandMessage cmndMsg)
        {
             int controllerID = Objects.GetController(_sqlConn, cmndMsg.ObjectID, cmndMsg.ObjectType);
            if (controllerID == (int)MercuryControllerIDs.Unknown)
                return;

            if (!IsExsist(controllerID))
            {
                Event.Controller.Send(controllerID, cmndMsg.CompanyID, GalleLin.Common.EventStateValue.MercuryController.CommunicationStatus.ValueIDs.NotExist, communicator, DateTime.Now);
                _logger.LogError(string.Format("ControllerManagerThreadCommand._ElevatorCmnd: Controller {0} is not found", controllerID));
                return;
            }

            _cmdQueue.Enqueue(controllerID, cmndMsg);
        }
        /// <summary>
        /// The same flow as _ElevatorCmnd, applied to a floor object.
        /// </summary>
        private void _FloorCmnd(CommandMessage cmndMsg)
        {
            int controllerID = Objects.GetController(_sqlConn, cmndMsg.ObjectID, cmndMsg.ObjectType);
             if (controllerID == (int)MercuryControllerIDs.Unknown)
                return;

            if (!IsExsist(controllerID))
            {
                Event.Controller.Send(controllerID, cmndMsg.CompanyID, GalleLin.Common.EventStateValue.MercuryController.CommunicationStatus.ValueIDs.NotExist, communicator, DateTime.Now);
                _logger.LogError(string.Format("ControllerManagerThreadCommand._ElevatorCmnd: Controller {0} is not found", controllerID));
                return;
            }

            _cmdQueue.Enqueue(controllerID, cmndMsg);
        }
        /// <summary>
        /// The same flow as _ElevatorCmnd, applied to a door object.
        /// </summary>
        private void _DoorCmnd(CommandMessage cmndMsg)
        {
            int controllerID = Objects.GetController(_sqlConn, cmndMsg.ObjectID, cmndMsg.ObjectType);
            if (controllerID == (int)MercuryControllerIDs.Unknown)
                return;

            if (!IsExsist(controllerID))
            {
                Event.Controller.Send(controllerID, cmndMsg.CompanyID, GalleLin.Common.EventStateValue.MercuryController.CommunicationStatus.ValueIDs.NotExist, communicator, DateTime.Now);
                _logger.LogError(string.Format("ControllerManagerThreadCommand._DoorCmnd: Controller {0} is not found", controllerID));
                return;
            }

            _cmdQueue.Enqueue(controllerID, cmndMsg);
        }

        /// <summary>
        /// The same flow as _ElevatorCmnd, applied to a reader object.
        /// </summary>
        private void _ReaderCmnd(CommandMessage cmndMsg)
        {
            int controllerID = Objects.GetController(_sqlConn, cmndMsg.ObjectID, cmndMsg.ObjectType);
            if (controllerID == (int)MercuryControllerIDs.Unknown)
                return;

            if (!IsExsist(controllerID))
            {
                Event.Controller.Send(controllerID, cmndMsg.CompanyID, GalleLin.Common.EventStateValue.MercuryController.CommunicationStatus.ValueIDs.NotExist, communicator, DateTime.Now);
                _logger.LogError(string.Format("ControllerManagerThreadCommand._ReaderCmnd: Controller {0} is not found", controllerID));
                return;
            }

            _cmdQueue.Enqueue(controllerID, cmndMsg);
        }

        /// <summary>
        /// Dispatches a group command by GroupType. Controller and door groups are expanded into
        /// member commands. Controller time zone and holiday groups are ignored, and any other
        /// group type is logged as unknown.
        /// </summary>
        private void _GroupCmnd(CommandMessage cmndMsg)
        {
            switch (cmndMsg.GroupType)
            {
                case GlobalHardwareType.Controllers:
                    _GroupControllerCmnd(cmndMsg);
                    break;
                case GlobalHardwareType.Doors:
                    _GroupDoorCmnd(cmndMsg);
                    break;
                case GlobalHardwareType.MercuryControllerTimeZone:
                case GlobalHardwareType.MercuryControllerHoliday:
                    break;
                default:
                    _logger.LogError(string.Format("ControllerManager.ExecCommand().HardwareObjectType_Group: Unknown GroupTypeID {0}", cmndMsg.GroupType));
                    break;
            }
        }

        /// <summary>
        /// Queues the same message, unchanged, once for every registered controller; Enqueue clones
        /// it each time.
        /// </summary>
        private void _CardholderCmnd(CommandMessage cmndMsg)
        {
            foreach (Controller c in _controllers)
            {
                _cmdQueue.Enqueue(c.ID, cmndMsg);
            }
        }

        /// <summary>
        /// Fans a global configuration message out to every registered controller. Each copy gets
        /// the controller ID as its ObjectID, so the controller knows the message is addressed to
        /// it.
        /// </summary>
        private void _GlobalCmnd(CommandMessage cmndMsg)
        {
            foreach (Controller c in _controllers)
            {
                var cmd = cmndMsg.Clone();

                // special behavior
                if (cmndMsg.ObjectType == ObjectType.MercuryCardholder)
                {
                   // For cardholder messages, the original ObjectID is saved under the Holiday
                   // additional parameter before the next line overwrites ObjectID with the
                   // controller ID.
                   cmd.AdditionalParameters.Add(CommandMessage.AdditionalParametersEnum.Holiday, cmd.ObjectID);
                }

                cmd.ObjectID = c.ID;
                _cmdQueue.Enqueue(c.ID, cmd);
            }
        }

        /// <summary>
        /// The same flow as _ElevatorCmnd, applied to an input object.
        /// </summary>
        private void _InputCmnd(CommandMessage cmndMsg)
        {
            int controllerID = Objects.GetController(_sqlConn, cmndMsg.ObjectID, cmndMsg.ObjectType);
            if (controllerID == (int)MercuryControllerIDs.Unknown)
                return;

            if (!IsExsist(controllerID))
            {
                Event.Controller.Send(controllerID, cmndMsg.CompanyID, GalleLin.Common.EventStateValue.MercuryController.CommunicationStatus.ValueIDs.NotExist, communicator, DateTime.Now);
                _logger.LogError(string.Format("ControllerManagerThreadCommand._InputCmnd: Controller {0} is not found", controllerID));
                return;
            }
            _cmdQueue.Enqueue(controllerID, cmndMsg);
        }


        /// <summary>
        /// The same flow as _ElevatorCmnd, applied to an output object.
        /// </summary>
        private void _OutputCmnd(CommandMessage cmndMsg)
        {
            int controllerID = Objects.GetController(_sqlConn, cmndMsg.ObjectID, cmndMsg.ObjectType);
            if (controllerID == (int)MercuryControllerIDs.Unknown)
                return;

            if (!IsExsist(controllerID))
            {
                Event.Controller.Send(controllerID, cmndMsg.CompanyID, GalleLin.Common.EventStateValue.MercuryController.CommunicationStatus.ValueIDs.NotExist, communicator, DateTime.Now);
                _logger.LogError(string.Format("ControllerManagerThreadCommand._OutputCmnd: Controller {0} is not found", controllerID));
                return;
            }

            _cmdQueue.Enqueue(controllerID, cmndMsg);
        }

        /// <summary>
        /// Resolves the owning controller and queues the message there. Unlike the other per-object
        /// handlers it has no Unknown check, so an unresolved ID is reported through the NotExist
        /// path.
        /// </summary>
        private void _RegionCmnd(CommandMessage cmndMsg)
        {
            int controllerID = Objects.GetController(_sqlConn, cmndMsg.ObjectID, cmndMsg.ObjectType);
            if (!IsExsist(controllerID))
            {
                Event.Controller.Send(controllerID, cmndMsg.CompanyID, GalleLin.Common.EventStateValue.MercuryController.CommunicationStatus.ValueIDs.NotExist, communicator, DateTime.Now);
                _logger.LogError(string.Format("ControllerManagerThreadCommand._RegionCmnd: Controller {0} is not found", controllerID));
                return;
            }

            _cmdQueue.Enqueue(controllerID, cmndMsg);
        }


        /// <summary>
        /// Handles messages with ObjectID 0, switching on their real object type. Cardholder
        /// messages go only to controllers the database lists as needing a card download.
        /// Controller messages first remove controllers marked for deletion and then queue every
        /// controller marked for download. Any other type is broadcast to all registered
        /// controllers, with each copy's ObjectID set to that controller.
        /// </summary>
        private void _GenericCmnd(CommandMessage cmndMsg)
        {
            switch (cmndMsg.ObjectType)
            {
                case ObjectType.MercuryCardholder:
                    {
                        switch (cmndMsg.CommandID)
                        {
                            case HardwareCommands.Reset_Configuration:
                            case HardwareCommands.DeviceDownload:
                            case HardwareCommands.DeleteController:
                                // Only controllers that are both listed by the database and
                                // present in the registry get a copy. The IDs that come back are
                                // used as controller IDs.
                                IList<int> controllersDeviceNumbers = _sqlConn.MercuryCardsOnControllers_GetControllersToDownload();

                                if (controllersDeviceNumbers.Count() == 0 || controllersDeviceNumbers.Count() == 0)
                                    break;

                                foreach (var number in controllersDeviceNumbers)
                                {
                                    var controller = _controllers.GetByID(number);
                                    if (controller != null)
                                    {
                                        var command = cmndMsg.Clone();
                                        command.ObjectID = number;

                                        _cmdQueue.Enqueue(controller.ID, command);
                                    }
                                }

                                break;
                        }
                        break;
                    }
                // Reset, DeviceDownload and DeleteController pass false to GetToDowloadController,
                // and FullDownload passes true. Any other controller command with ObjectID 0 falls
                // through with no effect.
                case ObjectType.MercuryController:
                    {
                        switch (cmndMsg.CommandID)
                        {
                            // Device delete, Download, Configuration send immidialy command execution to controller
                            case HardwareCommands.Reset_Configuration:
                            case HardwareCommands.DeviceDownload:
                            case HardwareCommands.DeleteController:
                                // Each controller marked for deletion is stopped and removed from
                                // the registry before its device map entry is removed, so nothing
                                // is left queued against a device that is gone.
                                foreach (DeviceMap dm in DeviceMap.GetToDeleteController(_sqlConn))
                                {
                                    _controllers.RemoveByID(dm.ObjectID);
                                    dm.Remove();
                                }

                                // A controller marked for download that is not in the registry yet
                                // is added, unstarted, before being queued, so Dequeue can find
                                // it.
                                foreach (DeviceMap dm in DeviceMap.GetToDowloadController(_sqlConn, false))
                                {
                                    if (IsExsist(dm.ObjectID))
                                    {

                                        var command = cmndMsg.Clone();
                                        command.ObjectID = dm.ObjectID;
                                        _cmdQueue.Enqueue(command.ObjectID, cmndMsg);

                                    }
                                    else
                                    {
                                        _controllers.Add(dm.ObjectID, false);

                                        var command = cmndMsg.Clone();
                                        command.ObjectID = dm.ObjectID;
                                        _cmdQueue.Enqueue(command.ObjectID, cmndMsg);


                                    }
                                }
                                break;

                            // The same remove-then-download sequence as above, but the device map
                            // is asked for controllers that need a full download.
                            case HardwareCommands.FullDownload:
                                foreach (DeviceMap dm in DeviceMap.GetToDeleteController(_sqlConn))
                                {
                                    _controllers.RemoveByID(dm.ObjectID);
                                    dm.Remove();
                                }

                                foreach (DeviceMap dm in DeviceMap.GetToDowloadController(_sqlConn, true))
                                {
                                    if (IsExsist(dm.ObjectID))
                                    {
                                        var command = cmndMsg.Clone();
                                        command.ObjectID = dm.ObjectID;
                                        _cmdQueue.Enqueue(command.ObjectID, cmndMsg);
                                    }
                                    else
                                    {
                                        _controllers.Add(dm.ObjectID, false);

                                        var command = cmndMsg.Clone();
                                        command.ObjectID = dm.ObjectID;
                                        _cmdQueue.Enqueue(command.ObjectID, cmndMsg);
                                    }
                                }
                                break;
                        }
                    }
                    break;
                default:
                    {
                        foreach (Controller c in _controllers)
                        {
                            var command = cmndMsg.Clone();
                            command.ObjectID = c.ID;
                            _cmdQueue.Enqueue(c.ID, command);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Expands a controller group. For FullDownload it applies the delete and download lists
        /// from the device map, limited to group members. For any other command it queues a
        /// FullDownload for each group member already registered, and reports Offline or NotExist
        /// for members that are not.
        /// </summary>
        private void _GroupControllerCmnd(CommandMessage cmndMsg)
        {
            var group = new Group( _sqlConn, cmndMsg.ObjectID, GlobalHardwareType.Controllers );

            // Errors in this branch are caught and logged once, which ends the rest of the group
            // loop.
            if (cmndMsg.CommandID == HardwareCommands.FullDownload)
            {
                try
                {
                    // process delete file
                    foreach (DeviceMap dm in DeviceMap.GetToDeleteController(_sqlConn))
                    {
                        if (group.IsExsist(dm.ObjectID))
                        {
                            _controllers.RemoveByID(dm.ObjectID);
                            dm.Remove();
                        }
                    }

                    // process download
                    foreach (DeviceMap dm in DeviceMap.GetToDowloadController(_sqlConn, true))
                    {
                        // Members missing from the registry are added, unstarted, before their
                        // command is queued, so Dequeue can release the command.
                        if (group.IsExsist(dm.ObjectID))
                        {
                            // push download message to message queue
                            if (IsExsist(dm.ObjectID))
                            {
                                var command = cmndMsg.Clone();
                                command.ObjectID = dm.ObjectID;
                                command.CommandID = HardwareCommands.FullDownload;
                                _cmdQueue.Enqueue(command.ObjectID, command);
                            }
                            else
                            {
                                _controllers.Add(dm.ObjectID, false);
                                var command = cmndMsg.Clone();
                                command.ObjectID = dm.ObjectID;
                                command.CommandID = HardwareCommands.FullDownload;
                                _cmdQueue.Enqueue(dm.ObjectID, command);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogError("ControllerManager._GroupCmnd().Group_FullDownload: " + ex.Message, ex);
                }
            }
            else
            {
                // `group.Fields` is iterated as controller IDs here.
                foreach (int id in group.Fields)
                {
                    if (IsExsist(id))
                    {
                        var command = cmndMsg.Clone();
                        // The command ID is replaced with FullDownload for each registered member,
                        // whatever command the group message carried.
                        command.CommandID = HardwareCommands.FullDownload;
                        command.ObjectID = id;
                        _cmdQueue.Enqueue(id, command);
                    }
                    else if (cmndMsg.CommandID == HardwareCommands.FullDownload)
                    {
                        if (DeviceMap.GetItem(_sqlConn, null, cmndMsg.ObjectID, MercuryDeviceType.Controller).IsExist)
                        {
                            _controllers.Add(id, false);
                            var command = cmndMsg.Clone();
                            command.ObjectID = id;
                            _cmdQueue.Enqueue(id, command);
                        }
                    }
                    else
                    {
                        // For a member not in the registry, a database row means it is reported
                        // Offline. With no row, a NotExist event is raised under the group
                        // message's ObjectID and the member ID is logged.
                        if (IsDbExist(id))
                        {
                            // offline
                            Event.Controller.Send(id, cmndMsg.CompanyID, GalleLin.Common.EventStateValue.MercuryController.CommunicationStatus.ValueIDs.Offline, communicator, DateTime.Now);
                        }
                        else
                        {
                            Event.Controller.Send(cmndMsg.ObjectID, cmndMsg.CompanyID, GalleLin.Common.EventStateValue.MercuryController.CommunicationStatus.ValueIDs.NotExist, communicator, DateTime.Now);
                            _logger.LogError(string.Format("ControllerManagerThreadCommand._GroupControllerCmnd().default: Controller {0} is not exsist", id));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Expands a door group into per-door messages, each queued for the controller that owns
        /// that door. The All ID means every online door in the database. Any other ID is read as a
        /// door group.
        /// </summary>
        private void _GroupDoorCmnd(CommandMessage cmndMsg)
        {
            // For All, the owning controller comes directly from each door row and is not checked
            // against the registry. Commands for unregistered controllers stay queued until such a
            // controller appears.
            if (cmndMsg.ObjectID == (int)MercuryDoorIDs.All)
            {
                foreach (GalleLin.DataProvider.Models.MillenniumNet.MercuryDoor dr in _sqlConn.MercuryDoors_GetList(null, null, null))
                {
                    if (dr.OnLine)
                    {
                        var command = cmndMsg.Clone();
                        command.ObjectID = dr.ID;
                        _cmdQueue.Enqueue(dr.ControllerID, command);
                    }
                }
            }
            else
            {
                var group = new Group( _sqlConn, cmndMsg.ObjectID, GlobalHardwareType.Doors );

                foreach (int id in group.Fields)
                {
                    int controllerID = Objects.GetController(_sqlConn, id, ObjectType.MercuryDoor);
                    // The first member whose controller is not registered raises NotExist and ends
                    // the whole method, so the remaining members of the group are not queued.
                    if (!IsExsist(controllerID))
                    {
                        Event.Controller.Send(controllerID, cmndMsg.CompanyID, GalleLin.Common.EventStateValue.MercuryController.CommunicationStatus.ValueIDs.NotExist, communicator, DateTime.Now);
                        _logger.LogError(string.Format("ControllerManagerThreadCommand.__GroupDoorCmnd: Controller {0} is not found", controllerID));
                        return;
                    }

                    var command = cmndMsg.Clone();
                    command.ObjectID = id;
                    _cmdQueue.Enqueue(controllerID, command);
                }
            }
        }


        // controllers ----------------------------------------------------------------
        class Controllers : IEnumerable<Controller>
        {
            /// <summary>
            /// Keyed by SCP number, which is what replies carry. Lookups by database ID scan the
            /// values instead.
            /// </summary>
            Dictionary<int /*scp*/, Controller> _controllers = new Dictionary<int, Controller>();
            /// <summary>
            /// Allocates the channel numbers handed to each new Controller; a slot is taken in Add
            /// and released in Remove and Clear.
            /// </summary>
            Channels _channels = new Channels();

            /// <summary>
            /// Guards both the dictionary and the channel table. The lock is re-entrant, so Add can
            /// call GetByID while holding it.
            /// </summary>
            object _sync = new object();

            readonly int _company;

            readonly MercuryMillenniumNet _sqlManager;
            readonly IModulesHolder _communicator;
            readonly ILogger<Controllers> _logger;

            /// <summary>
            /// Builds the registry from the database: each online controller is created and
            /// started, and each offline one only gets an offline status row written with the
            /// current time.
            /// </summary>
            public Controllers(MercuryMillenniumNet sqlManager, int company, IModulesHolder communicator)
            {
                _sqlManager = sqlManager;
                _company = company;
                _communicator = communicator;
                _logger = CommunicatorSettings.Default.GetLogger<Controllers>();

                // create controller objects
                foreach (MercuryController controller in _sqlManager.MercuryControllers_GetList())
                {
                    var id = controller.ID;
                    // Only rows flagged OnLine get a Controller object; the others never enter the
                    // registry here, so replies and commands for them are not routed until
                    // something adds them.
                    if (controller.OnLine)
                    {
                        Add(id, true);
                    }
                    else
                    {
                        _sqlManager.ObjectStatus_Update(id, EventStateIDs.MercuryOffline, ObjectType.MercuryController, 2, DateTime.Now);
                    }
                }
            }

            public bool IsEmpty()
            {
                lock (_sync)
                {
                    return _controllers.Count == 0;
                }
            }

            /// <summary>
            /// Returns the existing controller when the ID is already registered, after logging a
            /// warning. Otherwise it takes the lowest free channel, creates the Controller,
            /// registers it under its SCP number and marks the channel busy. A failure in any of
            /// these steps is logged and returns null instead of throwing.
            /// </summary>
            public Controller Add(int id, bool start)
            {
                lock (_sync)
                {
                    Controller result = GetByID(id);
                    if (result != null)
                    {
                        _logger.LogWarning("Controllers.Add(): Controller ID:{0} of Company {1} already exist", id, _company);
                        return result;
                    }

                    try
                    {
                        // Returns -1 when slots 1 to 127 are all taken; see GetFirstFree.
                        var channel = _channels.GetFirstFree();

                        result = new Controller(channel, id, _company, _sqlManager, _communicator, start);
                        // The key is the Scp reported by the new Controller, not the database ID,
                        // which is why GetByScp and GetByID use different lookups.
                        _controllers.Add(result.Scp, result);
                        _channels.SetBusy(channel);
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(ex, "Controllers.Add(): Company:{0} Controller:{1} ", _company, id);
                    }

                    return result;
                }
            }

            /// <summary>
            /// Removes by SCP number: the entry leaves the dictionary, its channel is released, and
            /// the controller is stopped, all under the lock. An unknown SCP does nothing.
            /// </summary>
            public void Remove(int scp)
            {
                lock (_sync)
                {
                    if (!_controllers.ContainsKey(scp))
                    {
                        return;
                    }

                    var controller = _controllers[scp];
                    _controllers.Remove(scp);

                    _channels.SetFree(controller.Channel);

                    controller.Stop();
                }
            }

            /// <summary>
            /// Removes by database ID with a scan over the values. The controller is stopped and
            /// its dictionary entry removed.
            /// </summary>
            public void RemoveByID(int id)
            {
                lock (_sync)
                {
                    Controller controller = _controllers.Values.FirstOrDefault(val => {
                        return val.ID == id;
                    });
                    if (null == controller)
                    {
                        return;
                    }
                    controller.Stop();
                    _controllers.Remove(controller.Scp);
                }
            }

            /// <summary>
            /// Has an empty body; calling it has no effect.
            /// </summary>
            public void ClearOld()
            {
               
            }

            /// <summary>
            /// Linear search by database ID under the lock; returns null when no controller has
            /// that ID.
            /// </summary>
            public Controller GetByID(int id)
            {
                lock (_sync)
                {
                    return _controllers.Values.FirstOrDefault(val => {
                        return val.ID == id;
                    });
                }
            }

            /// <summary>
            /// Keyed lookup by SCP number; returns null when it is absent.
            /// </summary>
            public Controller GetByScp(int scp)
            {
                lock (_sync)
                {
                    Controller result = null;
                    if (!_controllers.ContainsKey(scp))
                    {
                        return result;
                    }

                    return _controllers[scp];
                }
            }

            /// <summary>
            /// Stops every controller and then empties both the dictionary and the channel table,
            /// all under one lock, so the reply thread cannot route to a controller halfway through
            /// removal.
            /// </summary>
            public void Clear() 
            {
                lock (_sync) 
                {
                    foreach (var controller in _controllers.Values)
                    {
                        controller.Stop();
                    }

                    _controllers.Clear();
                    _channels.Clear();
                }
            }

            /// <summary>
            /// Same check as the outer class's IsDbExist, made through this registry's own data
            /// access object.
            /// </summary>
            private bool IsDbExist(int controllerID)
            {
                var result = true;
                var mercuryController = _sqlManager.MercuryControllers_GetList(controllerID).Take(1).SingleOrDefault();
                if (mercuryController == null)
                {
                    result = false;
                }
                return result;
            }

            /// <summary>
            /// Runs a queued command on its controller. The lookup happens under the lock, but the
            /// call to the controller happens outside it, so a long command does not block other
            /// users of the registry. A missing controller is logged only when the database also
            /// has no row for the command's ObjectID.
            /// </summary>
            public void ExecCommand(int controllerID, CommandMessage cmd)
            {
                Controller controller = null;

                lock (_sync)
                {
                    controller = GetByID(controllerID);

                    if (controller == null)
                    {
                        if (!IsDbExist(cmd.ObjectID))
                        {
                            _logger.LogError("Controller ID:{0} is not exsist {1}", controllerID, cmd);
                        }
                        
                        return;
                    }
                }

                if (controller == null)
                {
                    if (!IsDbExist(cmd.ObjectID))
                    {
                        _logger.LogError("Controller11 ID:{0} is not exsist {1}", controllerID, cmd);
                    }

                    return;
                }

                // The first argument is true when the CommandID's value is more than one above
                // FullDownload's value.
                controller.ExecuteAsyncCommand(cmd.CommandID > HardwareCommands.FullDownload + 1, cmd);
            }

            /// <summary>
            /// The lock only covers creating the enumerator; the values are enumerated after it has
            /// been released.
            /// </summary>
            public IEnumerator<Controller> GetEnumerator()
            {
                lock (_sync)
                {
                    return _controllers.Values.GetEnumerator();
                }
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return _controllers.Values.GetEnumerator();
            }

            /// <summary>
            /// Fixed table of channel slots. Slot 0 is never handed out by GetFirstFree or reset by
            /// Clear, so the usable channels are 1 to 127.
            /// </summary>
            class Channels
            {
                /// <summary>
                /// Sets the length of `_channels` and is what Max reports.
                /// </summary>
                const short MaxControllers = 128;

                public short Max
                {
                    get { return MaxControllers; }
                }

                /// <summary>
                /// Throws ArgumentException on a slot that is already taken, so a channel can never
                /// be given to two controllers. An out-of-range index throws from the array access.
                /// </summary>
                public void SetBusy(short channel)
                {
                    if (IsBusy(channel))
                        throw new ArgumentException(String.Format("Channel:{0} already busy", channel));

                    _channels[channel] = true;
                }

                /// <summary>
                /// Throws ArgumentException when the slot is already free, so a double release
                /// shows up as an exception.
                /// </summary>
                public void SetFree(short channel)
                {
                    if (!IsBusy(channel))
                        throw new ArgumentException(String.Format("Channel:{0} is not busy", channel));

                    _channels[channel] = false;
                }

                public bool IsBusy(short channel)
                {
                    return _channels[channel];
                }

                /// <summary>
                /// Returns the lowest free slot from 1 upward. For example, with slots 1 and 2 busy
                /// and 3 free it returns 3; when every slot from 1 to 127 is busy it returns -1.
                /// </summary>
                public short GetFirstFree()
                {
                    short retval = -1;

                    for (short i = 1; i < _channels.Length; i++)
                    {
                        if (!_channels[i])
                        {
                            retval = i;
                            break;
                        }
                    }

                    return retval;
                }

                /// <summary>
                /// Frees slots 1 to 127; slot 0 keeps whatever value it had.
                /// </summary>
                public void Clear()
                {
                    for (short i = 1; i < _channels.Length; i++)
                    {
                        _channels[i] = false;
                    }
                }

                /// <summary>
                /// Array of flags indexed by channel number, where true means the channel is in
                /// use.
                /// </summary>
                bool[] _channels = new bool[MaxControllers];
            }

            bool _isDisposed;

            public void Dispose()
            {
                _Dispose(true);
            }
            ~Controllers()
            {
                _Dispose(false);
            }

            /// <summary>
            /// On an explicit Dispose, stops and clears all controllers once. When called from the
            /// finalizer it only sets the flag, because the controllers may already have been
            /// finalized.
            /// </summary>
            private void _Dispose(bool disposing)
            {
                if (!_isDisposed)
                {
                    if (disposing)
                    {
                        // managed resources

                        Clear();
                    }
                }
                _isDisposed = true;
            }
        }
    }
}
