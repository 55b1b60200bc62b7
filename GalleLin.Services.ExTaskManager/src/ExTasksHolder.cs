/*
 * Loads per-company extension task modules (IExTask) from DLLs, starts and stops them, and routes
 * command and event batches between them and the rest of the service through four queues. At
 * startup the companies are read from the master database, and each company's licensed task types
 * are looked up in an "extaskmodules" folder beside the executing assembly; the loaded modules are
 * then started, each with its own copy of the registered services. Incoming commands and events
 * are fanned out to modules by CompanyID, while outgoing ones that modules enqueue through
 * SendCommand and SendEvent are drained to the controller manager and the event sender, with a 1 s
 * retry on failure. readLock serializes initialization and per-company reinitialization and guards
 * the Initialized check; ExTasks is locked on itself and read through snapshots; EnableSendCommand
 * pauses the two receive drains. SetServiceCollection must be called before any module starts,
 * because each start copies the static collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumMaster;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumMaster;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;

using Microsoft.Extensions.Configuration;
using GalleLin.Common.ExternalSystems;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;
using System.Reflection;
using System.IO;
using Newtonsoft.Json;

namespace GalleLin.Services.ExTaskManager;
/// <summary>
/// Each construction overwrites the static Instance, so the most recently built holder is the one
/// Instance returns.
/// </summary>
public class ExTasksHolder : IExTasksHolderImpl, IModulesHolder
{
    private readonly ILoggerAdapter<ExTasksHolder> logger;
    private readonly IHardwareEventMessage eventMessage;
    private readonly IControllerManager commandSender;
    private readonly IServiceProvider serviceProvider;
    private readonly IConfiguration configuration;
    private readonly IFilesHelper filesHelper;
    /// <summary>
    /// Gate read only by the two receive drains: StopCustomer clears it, and InitInternal and
    /// InitCustomer set it again. It is shared across all companies, so stopping one company pauses
    /// delivery for all of them.
    /// </summary>
    private bool EnableSendCommand;
    public PersistQueue<CommandMessage[]> ReceiveCommandQueue { get; private set; }
    public PersistQueue<HardwareEventMessage[]> ReceiveEventQueue { get; private set; }
    public PersistQueue<CommandMessage[]> SendCommandQueue { get; private set; }
    public PersistQueue<HardwareEventMessage[]> SendEventQueue { get; private set; }
    public bool Initialized { get; private set; }
    /// <summary>
    /// Every add or remove locks on the list itself; readers iterate copies from SnapshotExTasks so
    /// they don't hold the lock while awaiting module calls.
    /// </summary>
    public List<CompanyExTaskInfo> ExTasks { get; private set; }
    /// <summary>
    /// Error-log throttle used with the countdown fields below: a failure logs and sets its
    /// countdown to 30, the next 30 consecutive failures only decrement it, and the one after that
    /// logs again. With the 1 s retry this gives about one error entry per 31 s of continuous
    /// failure.
    /// </summary>
    private const int TryCount = 30;
    private int SendEventTryCount = 0;
    private int SendEventTryCountSendCommand = 0;
    private int startTryCount = 0;
    private int CompanyID;
    public static ExTasksHolder Instance { get; private set; }

    /// <summary>
    /// Number of attempts per event in the send-event drain, so each event is tried at most twice
    /// before the batch is retried.
    /// </summary>
    private readonly int maxRetry = 2;
    /// <summary>
    /// Used as a non-reentrant mutex: it serializes InitInternal, CustomerReInit, StopCustomer and
    /// InitCustomer, and the drains take it briefly to read Initialized.
    /// </summary>
    private readonly SemaphoreSlim readLock;
    /// <summary>
    /// Makes sure only one send-event drain awaits sends at a time, including drains started by the
    /// 1 s retry.
    /// </summary>
    private readonly SemaphoreSlim sendEventLock = new SemaphoreSlim(1, 1);
    public ExTasksHolder(
        ILoggerFactory loggerFactory,
        ILoggerAdapter<ExTasksHolder> logger,
        IHardwareEventMessage eventMessage,
        IControllerManager commandSender,
        IServiceProvider serviceProvider,
        IConfiguration configuration,
        IFilesHelper filesHelper)
        : base()
    {
        ExTasks = new List<CompanyExTaskInfo>();
        // Each queue is given its own file name built from the service name plus a fixed suffix.
        ReceiveCommandQueue = new PersistQueue<CommandMessage[]>(loggerFactory, GalleLin.Common.PublicConst.Services[GalleLin.Common.Services.RALNERIXExTaskManager].Name + ".ReceiveCommandQueue.bin");
        ReceiveEventQueue = new PersistQueue<HardwareEventMessage[]>(loggerFactory, GalleLin.Common.PublicConst.Services[GalleLin.Common.Services.RALNERIXExTaskManager].Name + ".ReceiveEventQueue.bin");
        SendCommandQueue = new PersistQueue<CommandMessage[]>(loggerFactory, GalleLin.Common.PublicConst.Services[GalleLin.Common.Services.RALNERIXExTaskManager].Name + ".SendCommandQueue.bin");
        SendEventQueue = new PersistQueue<HardwareEventMessage[]>(loggerFactory, GalleLin.Common.PublicConst.Services[GalleLin.Common.Services.RALNERIXExTaskManager].Name + ".SendEventQueue.bin");
        this.logger = logger!;
        this.eventMessage = eventMessage;
        this.commandSender = commandSender;
        this.serviceProvider = serviceProvider;
        this.configuration = configuration;
        this.filesHelper = filesHelper;
        Instance = this;
        readLock = new SemaphoreSlim(1, 1);
    }
    /// <summary>
    /// Template of service registrations. A fresh ServiceCollection is copied from it for each
    /// module start, and a foreach over it throws if SetServiceCollection was never called.
    /// </summary>
    static IServiceCollection serviceCollection;

    public static void SetServiceCollection(IServiceCollection services)
    {
        serviceCollection = services;
    }

    /// <summary>
    /// Copying under the lock gives a stable array even while StopCustomer or LoadExTasksByCompany
    /// change the list.
    /// </summary>
    internal CompanyExTaskInfo[] SnapshotExTasks()
    {
        lock (ExTasks)
            return ExTasks.ToArray();
    }

    /// <summary>
    /// Returns true right away without waiting. The real work and its retries happen in
    /// InitInternal on the thread pool.
    /// </summary>
    public bool Init()
    {
        Task.Run(() => { return InitInternal(); }).ConfigureAwait(false);
        return true;
    }

    public async Task InitInternal()
    {
        // Calls made after a successful start return at the Initialized check, which also covers
        // the retry scheduled below.
        await readLock.WaitAsync();
        try
        {
            if (Initialized)
            {
                return;
            }
            try
            {
                // A null ID asks for every company. With MultiCustomerMode missing or false, only
                // company 1 is loaded.
                int? compId = null;
                logger.LogInformation(Converter.ToBoolean(configuration["Ultra:ServicesConfiguration:MultiCustomerMode"], false) ?
                    "Start comminicator in Multi Customer Mode" :
                    "Start comminicator in Single Customer Mode");
                if (!Converter.ToBoolean(configuration["Ultra:ServicesConfiguration:MultiCustomerMode"], false))
                {
                    compId = 1;
                }
                IEnumerable<Company> companies;
                using (var scope = serviceProvider.CreateScope())
                {
                    var millenniumMaster = scope.ServiceProvider.GetRequiredService<IMillenniumMaster>();
                    millenniumMaster.Open();
                    companies = await millenniumMaster.Companies_GetListAsync(compId).ConfigureAwait(false);
                    millenniumMaster.Close();
                }
                // A failure in one company is logged and skipped, so the other companies still
                // load and Initialized still becomes true.
                foreach (Company comp in companies)
                {
                    try
                    {
                        await LoadExTasksByCompany(comp).ConfigureAwait(false);
                    }
                    catch (Exception ff)
                    {
                        logger.LogError(ff, $"ExTasks loading for company ID:{comp.ID} Name:{comp.Name} failed.");
                    }
                }
                // The handlers are attached only after loading, so no drain can run before the
                // module list exists.
                Initialized = true;
                EnableSendCommand = true;
                ReceiveCommandQueue.QueueObjectAdded += ReceiveCommandQueue_QueueObjectAdded;
                ReceiveEventQueue.QueueObjectAdded += ReceiveEventQueue_QueueObjectAdded;
                SendCommandQueue.QueueObjectAdded += SendCommandQueue_QueueObjectAdded;
                SendEventQueue.QueueObjectAdded += SendEventQueue_QueueObjectAdded;
                // Items already in a queue before the handlers were attached raised no event, so
                // one drain is started for each queue that is not empty.
                if (ReceiveCommandQueue.Count > 0)
                {
                    Task.Run(() =>
                    {
                        ReceiveCommandQueue_QueueObjectAdded(null, new EventArgs());
                    }).ConfigureAwait(false);
                }
                if (ReceiveEventQueue.Count > 0)
                {
                    Task.Run(() =>
                    {
                        ReceiveEventQueue_QueueObjectAdded(null, new EventArgs());
                    }).ConfigureAwait(false);
                }
                if (SendCommandQueue.Count > 0)
                {
                    Task.Run(() =>
                    {
                        SendCommandQueue_QueueObjectAdded(null, new EventArgs());
                    }).ConfigureAwait(false);
                }
                if (SendEventQueue.Count > 0)
                {
                    Task.Run(() =>
                    {
                        SendEventQueue_QueueObjectAdded(null, new EventArgs());
                    }).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                // Unwinds everything loaded so far: each module is removed, stopped (stop errors
                // are only logged), its interface is dropped, and its loader is unloaded so the
                // DLL can be released.
                foreach (var item in ExTasks.ToArray())
                {
                    ExTasks.Remove(item);
                    try
                    {
                        await item.Interface!.StopAsync().ConfigureAwait(false);
                    }
                    catch (Exception ff)
                    {
                        logger.LogError(ff, "Stopping ExTask {0} error.", item.TaskType);
                    }
                    item.Interface = null;
                    (item.LoadContext.Target as AssemblyLoader)?.Unload();
                    item.LoadContext.Target = null;
                }
                // Same throttle as TryCount: the first failure logs, and up to 30 following
                // retries stay silent.
                if (startTryCount > 0)
                {
                    startTryCount--;
                }
                else
                {
                    startTryCount = TryCount;
                    logger.LogError(ex, "ExTask Manager service Initialization");
                }
                // The retry waits 1 s and then blocks on readLock until the finally below releases
                // it.
                Task.Run(async () =>
                {
                    await Task.Delay(1000);
                    await InitInternal();
                });
                return;
            }

        }
        finally
        {
            readLock.Release();
        }
        // Modules are started outside readLock and all at once. A failing StartAsync faults
        // WhenAll and the exception propagates out of InitInternal, so the version line is not
        // logged.
        if (Initialized)
        {
            await Task.WhenAll(SnapshotExTasks().Select(async (CompanyExTaskInfo item) =>
            {
                // Each module gets its own copy of the registrations, so services it adds don't
                // reach the shared template or other modules.
                IServiceCollection services = new ServiceCollection();
                foreach (ServiceDescriptor serv in serviceCollection)
                    services.Add(serv);

                await item.Interface!.StartAsync(item.CompanyID, item.DataBaseName, services, this).ConfigureAwait(false);
                logger.LogInformation("ExTask {0} started. Company: {1}, DataBaseName: {2}", item.TaskType, item.CompanyID, item.DataBaseName);
            })).ConfigureAwait(false);
        }
        logger.LogInformation("ExTaskManager V{0} started.",Assembly.GetExecutingAssembly().GetName().Version);
    }


    private async void SendEventQueue_QueueObjectAdded(object? sender, EventArgs e)
    {
        // The lock is held only to read Initialized; it is released on both paths before any
        // sending starts.
        await readLock.WaitAsync().ConfigureAwait(false);
        if (!Initialized)
        {
            readLock.Release();
            return;
        }
        readLock.Release();

        // Only one drain runs at a time, so a batch is sent and dequeued by a single handler.
        await sendEventLock.WaitAsync().ConfigureAwait(false);
        try
        {
        while (true)
        {
            HardwareEventMessage[] events;
            lock (SendEventQueue)
            {
                // Peek leaves the batch at the head of the queue. It is removed only after every
                // event in it is sent, so a failed batch is retried whole, including events that
                // were already delivered.
                events = SendEventQueue.Peek();
            }

            if (events == null)
            {
                return;
            }

            try
            {
                foreach (HardwareEventMessage item in events)
                {
                    Console.WriteLine(item);
                    // With maxRetry = 2, retry 2 makes the first attempt, retry 1 the second, and
                    // a failure on retry 1 is rethrown to the batch handler.
                    for (int retry = maxRetry; retry > 0; retry--)
                    {
                        try
                        {
                            await eventMessage.Send(item).ConfigureAwait(false);
                            // Any successful send resets the throttle, so the next failure is
                            // logged at once.
                            SendEventTryCount = 0;
                            break;
                        }
                        catch
                        {
                            if (retry == 1)
                                throw;
                        }
                    }
                }
            }
            catch (Exception ff)
            {
                if (SendEventTryCount > 0)
                {
                    SendEventTryCount--;
                }
                else
                {
                    SendEventTryCount = TryCount;
                    logger.LogError(ff, "Send Event to Routing Manager");
                }
                // The retry call can acquire sendEventLock because this call breaks out and
                // releases the lock in finally before the 1 s delay ends.
                Task.Run(async () =>
                {
                    await Task.Delay(1000);
                    SendEventQueue_QueueObjectAdded(sender, e);
                });
                break;
            }

            lock (SendEventQueue)
            {
                SendEventQueue.Dequeue();
                // The check is made under the same lock as the Dequeue, so the loop ends only when
                // the queue is empty; otherwise the next batch is sent.
                if (SendEventQueue.Count == 0)
                    break;
            }

        }
        }
        finally
        {
            sendEventLock.Release();
        }
    }

    /// <summary>
    /// Drains commands that modules enqueue through SendCommand. Each batch gets one attempt; on
    /// failure it stays queued and the drain runs again after 1 s.
    /// </summary>
    void SendCommandQueue_QueueObjectAdded(object? sender, EventArgs e)
    {
        // Waits synchronously, so the calling thread is blocked while another holder of readLock,
        // such as a reinitialization, runs.
        readLock.Wait();
        if (!Initialized)
        {
            readLock.Release();
            return;
        }
        readLock.Release();

        while (true)
        {
            CommandMessage[] cm;
            lock (SendCommandQueue)
            {
                cm = SendCommandQueue.Peek();
            }

            if (cm == null)
            {
                return;
            }

            try
            {
                commandSender.SendCommandMessage(cm);
            }
            catch (Exception ff)
            {
                // Same 30-failure logging throttle as the event drain, with its own countdown.
                if (SendEventTryCountSendCommand > 0)
                {
                    SendEventTryCountSendCommand--;
                }
                else
                {
                    SendEventTryCountSendCommand = TryCount;
                    logger.LogError(ff, "Send command to routing manager failed");
                }
                Task.Run(async () =>
                {
                    await Task.Delay(1000);
                    SendCommandQueue_QueueObjectAdded(sender, e);
                });
                break;
            }

            lock (SendCommandQueue)
            {
                SendCommandQueue.Dequeue();
                if (SendCommandQueue.Count == 0)
                    break;
            }

        }
    }

    /// <summary>
    /// Fans each incoming event batch out to every loaded module, giving each one only the events
    /// of its company. A module whose company has no events in the batch receives an empty array.
    /// </summary>
    void ReceiveEventQueue_QueueObjectAdded(object? sender, EventArgs e)
    {
        // While paused, events stay in the queue; InitCustomer starts this drain again once it
        // enables delivery.
        if (!EnableSendCommand)
        {
            return;
        }

        while (true)
        {
            HardwareEventMessage[] msg;
            lock (ReceiveEventQueue)
            {
                msg = ReceiveEventQueue.Peek();
            }

            if (msg == null)
            {
                return;
            }
            try
            {
                foreach (CompanyExTaskInfo item in SnapshotExTasks())
                {
                    item.Interface!.SendEventMessageAsync(msg.Where(x => x.CompanyID == item.CompanyID).ToArray());
                }

            }
            catch (Exception ff)
            {
                // Errors are only logged. The batch is still dequeued below, so a batch that fails
                // to dispatch is not retried.
                logger.LogError(ff, "ReceiveEventQueue_QueueObjectAdded error:");
            }

            lock (ReceiveEventQueue)
            {
                ReceiveEventQueue.Dequeue();
                if (ReceiveEventQueue.Count == 0)
                    break;
            }

        }
    }

    /// <summary>
    /// Delivers incoming command batches to modules by company, expanding group commands into
    /// member commands and turning alarm clip requests into module commands. Each batch is dequeued
    /// after one pass, even if that pass failed.
    /// </summary>
    private async void ReceiveCommandQueue_QueueObjectAdded(object? sender, EventArgs e)
    {
        if (!EnableSendCommand)
        {
            return;
        }
        while (true)
        {
            CommandMessage[] msg;
            lock (ReceiveCommandQueue)
            {
                msg = ReceiveCommandQueue.Peek();
            }

            if (msg == null)
            {
                return;
            }
            // Checked again for each batch so a StopCustomer during draining takes effect.
            // Returning here leaves the current batch queued for the drain that InitCustomer
            // starts.
            if (!EnableSendCommand)
                return;
            try
            {
                bool isProcessed = false;
                // Commands are rebuilt per module, so a company with three modules makes three
                // group lookups for the same group command.
                foreach (CompanyExTaskInfo item in SnapshotExTasks())
                {
                    var smsg = new List<CommandMessage>();
                    foreach (var om in msg)
                        if (om.CompanyID == item.CompanyID)
                        {
                            isProcessed = true;
                            // A group command is replaced by one command per member from the
                            // company database. For example, a group with two members yields two
                            // commands that carry each member's ObjectID, object type and hardware
                            // type, with GroupType Undefined and the other fields copied.
                            if (om.ObjectType == ObjectType.Group)
                            {
                                IList<GalleLin.DataProvider.Models.MillenniumNet.GroupObject> devGroup;
                                using (var scope = serviceProvider.CreateScope())
                                {
                                    var millenniumNet = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                                    millenniumNet.ChangeDatabase(item.DataBaseName);
                                    devGroup = await millenniumNet.GroupObjects_GetListAsync(om.ObjectID).ConfigureAwait(false);
                                    millenniumNet.Close();
                                }

                                foreach (var d1 in devGroup)
                                {
                                    var comm = new CommandMessage
                                    {
                                        CompanyID = om.CompanyID,
                                        CommandID = om.CommandID,
                                        ObjectID = d1.ObjectID,
                                        ObjectType = d1.ObjectTypeID,
                                        SenderID = om.SenderID,
                                        GroupType = GlobalHardwareType.Undefined,
                                        Time = om.Time,
                                        AdditionalParameters = om.AdditionalParameters,
                                        HardwareType = d1.HardwareTypeID
                                    };
                                    smsg.Add(comm);
                                }
                                // Only the members are forwarded, not the group command itself.
                                continue;
                            }
                            // An alarm clip request is never forwarded as a command. It becomes a
                            // CreateClip command, and only for AlarmControllerWorkClip modules
                            // whose message has an AlarmID.
                            if (om.CommandID == HardwareCommands.AlarmClipCreate)
                            {
                                if (item.TaskType == ExTaskType.AlarmControllerWorkClip && om.AdditionalParameters.ContainsKey(CommandMessage.AdditionalParametersEnum.AlarmID))
                                {
                                    int alarmId = Converter.ToInt32(om.AdditionalParameters[CommandMessage.AdditionalParametersEnum.AlarmID], 0);
                                    // An AlarmID that converts to 0 or less causes the request to
                                    // be dropped.
                                    if (alarmId > 0 )
                                    {

                                        ExTaskCommand com = new ExTaskCommand()
                                        {
                                            CommandID = ExTaskCommandType.CreateClip,
                                            CompanyID = om.CompanyID,
                                            ExTaskType = ExTaskType.AlarmControllerWorkClip,
                                            JsonParams = JsonConvert.SerializeObject(new CreateClip() 
                                                                                         { CameraID = om.ObjectID, AlarmID = alarmId})
                                        };
                                        item.Interface!.ExecuteExTaskCommand(com);
                                    }
                                }
                            }
                            else
                            {
                                smsg.Add(om);
                            }
                        }
                    // Modules whose company had no forwarded commands in this batch are not
                    // called.
                    if (smsg.Count > 0)
                    {
                        await item.Interface!.SendCommandMessageAsync(smsg.ToArray()).ConfigureAwait(false);
                        if (!isProcessed)
                            logger.LogError("Not found {0} Communicator for company {1}", smsg[0].HardwareType, smsg[0].CompanyID);
                    }
                }
            }
            catch (Exception ff)
            {
                logger.LogError(ff, "ReceiveCommandQueue_QueueObjectAdded error:");
            }

            lock (ReceiveCommandQueue)
            {
                ReceiveCommandQueue.Dequeue();
                if (ReceiveCommandQueue.Count == 0)
                    break;
            }

        }
    }

    /// <summary>
    /// Loads, but does not start, the modules for one company. A null type list means every type
    /// except unknown; the license helper's allowed list is then intersected with it.
    /// </summary>
    private async Task LoadExTasksByCompany(Company company, ExTaskType[]? exTasks = null, CommandMessage? command = null)
    {
        CompanyID = company.ID;
        if (exTasks == null)
        {
            List <ExTaskType> exTypes = new List<ExTaskType>();
            foreach (var val in Enum.GetValues<ExTaskType>())
            {
                if (val == ExTaskType.unknown)
                    continue;

                exTypes.Add(val);
            }
            exTasks = exTypes.ToArray();
        }
        logger.LogInformation("ExTask known to load: {0}", string.Join(", ", exTasks.Select(val => val.ToString())));

        using (var scope = serviceProvider.CreateScope())
        {
            var service = scope.ServiceProvider.GetRequiredService<IExTaskLicenseHelper>();
            IEnumerable<GalleLin.DataProvider.Models.MillenniumNet.ExTask> res = await service.GetAllowedExTasks(company.ID, company.DatabaseName).ConfigureAwait(false);
            foreach (GalleLin.DataProvider.Models.MillenniumNet.ExTask item in res)
            {
                if (exTasks.Contains(item.ID))
                {
                    string dllPath = Assembly.GetExecutingAssembly().Location;
                    // The path is <folder of the executing assembly>/extaskmodules/<Name>.dll.
                    // ChangeExtension replaces any existing extension, so the name "A.v2" maps to
                    // A.dll.
                    dllPath = Path.ChangeExtension(Path.Combine(Path.GetDirectoryName(dllPath)!, "extaskmodules", item.Name), ".dll");
                    if (!filesHelper.Exists(dllPath))
                    {
                        logger.LogWarning("ExTask {0} not found file {1}.", item.Name, dllPath);
                        continue;
                    }

                    // The loader is held only through a weak reference, so that once a module is
                    // unloaded and the reference is cleared, nothing here keeps the loader alive.
                    WeakReference context = AssemblyLoader.GetWeakContext(dllPath);
                    // A class name starting "RALNERIX." is rewritten, so "RALNERIX.A.B" is loaded as
                    // "GalleLin.ExTasks.A.B".
                    IExTask? taskInterface = (context.Target as AssemblyLoader)?.Load(item.Class.Replace("RALNERIX.", "GalleLin.ExTasks.")) as IExTask;

                    // A missing or non-IExTask class skips only this task, and the rest of the
                    // company's tasks still load.
                    if (taskInterface is null)
                    {
                        logger.LogWarning("ExTask {0} not loaded as IExTask interface.", item.Name);
                        continue;
                    }
                    CompanyExTaskInfo n1 = new CompanyExTaskInfo(company.ID, item.ID, context, taskInterface, company.DatabaseName);
                    lock (ExTasks)
                        ExTasks.Add(n1);
                    logger.LogInformation("ExTask {0} added. Company: {1}, DataBaseName: {2}, Class: {3}", item.Name, company.ID, company.DatabaseName, item.Class);

                }
            }
        }
    }

    /// <summary>
    /// Полная переинициализация модуля
    /// </summary>
    public async Task CustomerReInit(int CompanyID, ExTaskType[]? exTasks = null, CommandMessage? command = null)
    {
        // The lock is held across both steps, and needLock = false is passed because SemaphoreSlim
        // is not reentrant: inner calls that waited on it would never proceed.
        await readLock.WaitAsync();
        try
        {
            await StopCustomer(CompanyID, exTasks, command, false).ConfigureAwait(false);
            await InitCustomer(CompanyID, exTasks, command, false).ConfigureAwait(false);
        }
        finally
        {
            readLock.Release();
        }
    }

    /// <summary>
    /// Останавливается прием команд и выгружаются ExTask
    /// </summary>
    public async Task StopCustomer(int? CompanyID = null, ExTaskType[]? exTasks = null, CommandMessage? command = null, bool needLock = true)
    {
        // The lock covers only the flag change. Stopping the modules happens after it is released.
        if (needLock)
            await readLock.WaitAsync();
        EnableSendCommand = false;
        if (needLock)
            readLock.Release();
        try
        {
            // A null CompanyID matches every company and a null exTasks matches every type, so
            // StopCustomer() stops all modules, while StopCustomer(5, [X]) stops only type X for
            // company 5.
            var ExTasksToStop = SnapshotExTasks().Where(c => c.CompanyID == (CompanyID ?? c.CompanyID) && (exTasks == null || exTasks.Contains(c.TaskType))).ToArray();

            foreach (CompanyExTaskInfo item in ExTasksToStop.AsParallel())
            {
                // Each module is removed from the list before it is stopped, so the drains no
                // longer pick it. Stop errors are logged and unloading continues.
                lock (ExTasks)
                    ExTasks.Remove(item);
                try
                {
                    await item.Interface!.StopAsync().ConfigureAwait(false);
                }
                catch (Exception ff)
                {
                    logger.LogError(ff, "Stopping ExTask {0} error.", item.TaskType);
                }
                item.Interface = null;
                (item.LoadContext.Target as AssemblyLoader)?.Unload();
                item.LoadContext.Target = null;
            }
        }
        catch (OperationCanceledException) { }
        catch (Exception ff)
        {
            logger.LogError(ff, Helpers.GetFullName(this, nameof(StopCustomer)));

        }
    }
    /// <summary>
    /// Запускается прием команд и инициализируются ExTask
    /// </summary>
    public async Task InitCustomer(int CompanyID, ExTaskType[]? exTasks = null, CommandMessage? command = null, bool needLock = true)
    {
        if (needLock)
            await readLock.WaitAsync();
        try
        {
            Company comp;
            using (var scope = serviceProvider.CreateScope())
            {
                var millenniumMaster = scope.ServiceProvider.GetRequiredService<IMillenniumMaster>();
                millenniumMaster.Open();
                // First throws if the company is not found. The catch below then retries every
                // second.
                comp = (await millenniumMaster.Companies_GetListAsync(CompanyID).ConfigureAwait(false)).First();
                millenniumMaster.Close();
            }
            await LoadExTasksByCompany(comp, exTasks, command).ConfigureAwait(false);

            // Only modules that match the same company and type filter are started, and each gets
            // its own copy of the registrations.
            await Task.WhenAll(SnapshotExTasks().Where(x => x.CompanyID == CompanyID && (exTasks == null || exTasks.Contains(x.TaskType))).Select(async (CompanyExTaskInfo item) =>
            {
                IServiceCollection services = new ServiceCollection();
                foreach (ServiceDescriptor serv in serviceCollection)
                    services.Add(serv);

                await item.Interface!.StartAsync(item.CompanyID, item.DataBaseName, services, this).ConfigureAwait(false);
            })).ConfigureAwait(false);

            // Only the receive drains depend on this flag, so only they are started again here.
            EnableSendCommand = true;
            if (ReceiveCommandQueue.Count > 0)
            {
                Task.Run(() =>
                {
                    ReceiveCommandQueue_QueueObjectAdded(null, new EventArgs());
                }).ConfigureAwait(false);
            }
            if (ReceiveEventQueue.Count > 0)
            {
                Task.Run(() =>
                {
                    ReceiveEventQueue_QueueObjectAdded(null, new EventArgs());
                }).ConfigureAwait(false);
            }
        }
        catch (Exception ex)
        {
            // Rolls back this company's matching modules the same way InitInternal does, and then
            // retries after 1 s. The retry takes readLock itself, and it can only get it after the
            // finally below releases it.
            var ExTasksToStop = SnapshotExTasks().Where(x => x.CompanyID == CompanyID && (exTasks == null || exTasks.Contains(x.TaskType))).ToArray();
            foreach (CompanyExTaskInfo item in ExTasksToStop.AsParallel())
            {
                lock (ExTasks)
                    ExTasks.Remove(item);
                try
                {
                    await item.Interface!.StopAsync().ConfigureAwait(false);
                }
                catch (Exception ff)
                {
                    logger.LogError(ff, "Stopping ExTask {0} error.", item.TaskType);
                }
                item.Interface = null;
                (item.LoadContext.Target as AssemblyLoader)?.Unload();
                item.LoadContext.Target = null;
            }
            logger.LogError(ex, "ExTask Manager CompanyID {0} Initialization", CompanyID);
            _ = Task.Run(async () =>
            {
                await Task.Delay(1000).ConfigureAwait(false);
                await InitCustomer(CompanyID, exTasks, command).ConfigureAwait(false);
            });
        }
        finally
        {
            if (needLock)
                readLock.Release();
        }
    }

    public void SendCommand(CommandMessage command)
    {
        // Each command is queued as a one-item batch. Draining is done by the handler attached to
        // QueueObjectAdded during InitInternal.
        SendCommandQueue.Enqueue(new[] { command });
    }

    public void SendEvent(HardwareEventMessage message)
    {
        // Queued as a one-item batch, which the send-event drain delivers with up to two attempts
        // per event.
        SendEventQueue.Enqueue(new[] { message });
    }

}
