/*
 * Loads communicator modules for each company from DLLs, gated by the company's license, and
 * starts them. It also runs two file-backed queues: command batches fan out to the matching
 * communicators, and event batches go to eventMessage.Send. Init runs Initializator in the
 * background; only after loading does Initializator set Initialized and EnableSendCommand,
 * subscribe the two queue pumps and kick them for items already queued. StopCustomer, InitCustomer
 * and CustomerReInit swap one company's communicators under readLock. Stop unsubscribes both pumps
 * and serializes the queues. A failed initialization or event send is retried after 10 seconds,
 * and repeated errors are logged only once per 31 failures.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Configuration;
using GalleLin.DataProvider.Models.MillenniumMaster;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumMaster;
using GalleLin.Common;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using GalleLin.DataProvider.Interfaces.MillenniumNet;
using GalleLin.DataProvider.Models.MillenniumNet;
using CommunicatorModel = GalleLin.DataProvider.Models.MillenniumMaster.Communicator;
using Timer = System.Threading.Timer;
using System.Reflection;

namespace GalleLin.Services.ControllerManager
{
    /// <summary>
    /// Each construction overwrites the static Instance, so Instance refers to the last object
    /// built, and the registration of the class decides how many exist.
    /// </summary>
    public class CommunicatorsHolder : ICommunicatorsHolderImpl, IModulesHolder
    {
        /// <summary>
        /// Each communicator gets its own copy of this collection when it starts. It must be set
        /// through SetServiceCollection before any start, because enumerating a null collection
        /// throws and fails that start.
        /// </summary>
        private static IServiceCollection serviceCollection;

        private readonly IMillenniumNet millenniumNet;
        private readonly ILicense license;
        private readonly IConfiguration configuration;
        private readonly IHardwareEventMessage eventMessage;
        private readonly IServiceProvider serviceProvider;

        /// <summary>
        /// Gates the command pump. Stop and StopCustomer clear it; Initializator and InitCustomer
        /// set it on success. While it is false, commands stay in CommandQueue rather than being
        /// dropped.
        /// </summary>
        private bool EnableSendCommand = false;
        /// <summary>
        /// Shared by both error throttles. A failure with the counter at 0 logs and sets it to 30,
        /// and the next 30 failures only count down. So failures 1, 32, 63 and so on are logged.
        /// </summary>
        private const int TryCount = 30;
        private int startTryCount = 0;
        /// <summary>
        /// Reset to 0 by any successful event send, so the first failure after a success is always
        /// logged.
        /// </summary>
        private int SendEventTryCount = 0;
        private readonly ILogger logger;
        /// <summary>
        /// Guards Initialized, EnableSendCommand and changes to Communicators. SemaphoreSlim is not
        /// reentrant, so code that already holds it must call StopCustomer and InitCustomer with
        /// needLock false, or it deadlocks.
        /// </summary>
        private readonly SemaphoreSlim readLock;
        /// <summary>
        /// These two locks let only one pump loop run per queue. A second trigger waits here and
        /// then finds the queue already drained.
        /// </summary>
        private readonly SemaphoreSlim eventPumpLock = new SemaphoreSlim(1, 1);
        private readonly SemaphoreSlim commandPumpLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Holds the one-shot retry timer created after a failed event send; each failure replaces
        /// it with a new one.
        /// </summary>
        private Timer EventQueueAddedTimer = null;
        /// <summary>
        /// Number of attempts per event message within one pump pass: the retry loop runs with 2
        /// and then 1.
        /// </summary>
        private readonly int maxRetry = 2;

        public static CommunicatorsHolder Instance
        {
            get;
            private set;
        }

        public List<CompanyCommunicatorInfo> Communicators
        {
            get;
            private set;
        }

        public PersistQueue<CommandMessage[]> CommandQueue
        {
            get;
            private set;
        }

        public PersistQueue<HardwareEventMessage[]> EventQueue
        {
            get;
            private set;
        }

        public bool Initialized
        {
            get;
            private set;
        }

        public CommunicatorsHolder(ILoggerFactory loggerFactory, IMillenniumNet millenniumNet, ILicense license, IConfiguration configuration, IHardwareEventMessage eventMessage, IServiceProvider serviceProvider)
        {
            Instance = this;
            readLock = new SemaphoreSlim(1, 1);
            this.millenniumNet = millenniumNet;
            this.license = license;
            this.configuration = configuration;
            this.eventMessage = eventMessage;
            this.serviceProvider = serviceProvider;
            logger = loggerFactory.CreateLogger<CommunicatorsHolder>();
            EnableSendCommand = false;
            Initialized = false;
            startTryCount = 0;
            SendEventTryCount = 0;
            Communicators = new List<CompanyCommunicatorInfo>();
            // Both queue files are named from this service's entry in PublicConst.Services plus a
            // fixed suffix, so a restart reopens the same files.
            CommandQueue = new PersistQueue<CommandMessage[]>(loggerFactory, GalleLin.Common.PublicConst.Services[GalleLin.Common.Services.RALNERIXControllerManager].Name + ".CommandQueue.bin");
            EventQueue = new PersistQueue<HardwareEventMessage[]>(loggerFactory, GalleLin.Common.PublicConst.Services[GalleLin.Common.Services.RALNERIXControllerManager].Name + ".EventQueue.bin");
        }

        /// <summary>
        /// Static and shared by all instances; call it during service registration, before Init.
        /// </summary>
        public static void SetServiceCollection(IServiceCollection services)
        {
            serviceCollection = services;
        }


        /// <summary>
        /// Peek, send, then dequeue: a batch leaves the queue only after every message in it was
        /// sent. A failing batch therefore blocks later batches. Messages of a partly sent batch
        /// are sent again on the retry. Before Initialized is set the handler returns at once, and
        /// Initializator later kicks it for whatever has piled up.
        /// </summary>
        private async void EventQueue_QueueObjectAdded(object sender, EventArgs e)
        {
            await readLock.WaitAsync();
            var initialized = Initialized;
            readLock.Release();
            if (!initialized)
            {
                return;
            }
            // Taken after the Initialized check, so a call made before initialization never holds
            // this lock.
            await eventPumpLock.WaitAsync();
            while (true)
            {
                HardwareEventMessage[] messages;
                lock (EventQueue)
                {
                    messages = EventQueue.Peek();
                }
                // Peek returns null on an empty queue, which ends the loop.
                if (messages == null)
                {
                    break;
                }
                try
                {
                    foreach (var message in messages)
                    {
                        System.Console.WriteLine(message);
                        // On the first attempt an exception is swallowed and the loop tries again.
                        // On the last attempt (retry == 1) it is rethrown to the batch-level catch
                        // below.
                        for (var retry = maxRetry; retry > 0; retry--)
                        {
                            try
                            {
                                await eventMessage.Send(message).ConfigureAwait(false);
                                SendEventTryCount = 0;
                                break;
                            }
                            catch
                            {
                                if (retry == 1)
                                {
                                    throw;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Throttled logging, as described at TryCount: only the first failure after a
                    // reset is logged, then the next 30 are silent.
                    if (SendEventTryCount > 0)
                        SendEventTryCount--;
                    else
                    {
                        SendEventTryCount = TryCount;
                        logger.LogError(ex, "Send Event to Routing Manager");
                    }
                    // A due time of 10000 ms with a period of 0 fires once. The batch stays at the
                    // head, this loop exits and releases eventPumpLock, and the timer callback
                    // re-enters the pump 10 seconds later.
                    EventQueueAddedTimer = new Timer((state) =>
                    {
                        EventQueue_QueueObjectAdded(null, null);
                    }, null, 10000, 0);
                    break;
                }
                // Reached only after the whole batch was sent. The loop stops once the queue is
                // empty; otherwise it takes the next batch.
                lock (EventQueue)
                {
                    EventQueue.Dequeue();
                    if (EventQueue.Count == 0)
                    {
                        break;
                    }
                }
            }
            eventPumpLock.Release();
        }

        /// <summary>
        /// Routes each command batch to the loaded communicators of the same company whose hardware
        /// type matches, or to all of that company's communicators for HardwareType.Default. Unlike
        /// the event pump, a batch is dequeued even when sending throws, so it is logged and not
        /// retried.
        /// </summary>
        private async void CommandQueue_QueueObjectAdded(object sender, EventArgs e)
        {
            await commandPumpLock.WaitAsync();
            while (true)
            {
                CommandMessage[] commands;
                lock (CommandQueue)
                {
                    commands = CommandQueue.Peek();
                }
                if (commands == null)
                {
                    break;
                }
                // The check comes after Peek, so while sending is disabled the head batch stays
                // queued. InitCustomer or Initializator kicks the pump again once sending is
                // enabled.
                if (!EnableSendCommand) break;
                try
                {
                    bool isProcessed = false;
                    foreach (var communicator in Communicators)
                    {
                        var msg = new List<CommandMessage>();
                        foreach (var message in commands)
                        {
                            if (message.CompanyID == communicator.CompanyID
                                && (message.HardwareType == HardwareType.Default || message.HardwareType == communicator.HardwareType))
                            {
                                isProcessed = true;
                                // Group commands (ObjectType Group, or the threat level's door
                                // group: GroupType ObjectGroup) are not forwarded as-is. Each group
                                // member whose hardware type equals this communicator's becomes its
                                // own command, with GroupType reset to Default and HardwareType
                                // set to the communicator's type.
                                if (message.ObjectType == ObjectType.Group || message.GroupType == GlobalHardwareType.ObjectGroup)
                                {
                                    // millenniumNet is one shared instance, so the group lookup
                                    // first switches it to this communicator's database. Example:
                                    // a group of three members, two of this hardware type, yields
                                    // two commands. The continue skips adding the original group
                                    // command.
                                    millenniumNet.ChangeDatabase(communicator.DataBaseName);
                                    IList<GroupObject> groupObjects = await millenniumNet.GroupObjects_GetListAsync(message.ObjectID).ConfigureAwait(false);
                                    foreach (var obj in groupObjects)
                                    {
                                        if (obj.HardwareTypeID == communicator.HardwareType)
                                        {
                                            var MessToGroupObj = new CommandMessage
                                            {
                                                CompanyID = message.CompanyID,
                                                CommandID = message.CommandID,
                                                ObjectID = obj.ObjectID,
                                                ObjectType = obj.ObjectTypeID,
                                                SenderID = message.SenderID,
                                                GroupType = GlobalHardwareType.Undefined,
                                                Time = message.Time,
                                                AdditionalParameters = message.AdditionalParameters,
                                                HardwareType = communicator.HardwareType
                                            };
                                            msg.Add(MessToGroupObj);
                                        }
                                    }
                                    continue;
                                }
                                msg.Add(message);
                            }
                        }
                        if (msg.Count > 0)
                        {
                            // Every matched command for a communicator goes in one call. An
                            // exception here skips the remaining communicators for this batch, and
                            // the batch is still dequeued.
                            await communicator.Interface.SendCommandMessageAsync(msg.ToArray()).ConfigureAwait(false);
                            if (!isProcessed)
                            {
                                logger.LogError($"Not found {msg[0].HardwareType} Communicator for company {msg[0].CompanyID}");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, $"CommandQueue_QueueObjectAdded error:");
                }
                lock (CommandQueue)
                {
                    CommandQueue.Dequeue();
                    if (CommandQueue.Count == 0)
                        break;
                }
            }
            commandPumpLock.Release();
        }

        /// <summary>
        /// readLock is held only to clear EnableSendCommand and read Initialized; the communicators
        /// are stopped outside it. The foreach body over the PLINQ query runs one communicator at a
        /// time, awaiting each StopAsync.
        /// </summary>
        public async Task Stop()
        {
            await readLock.WaitAsync();
            EnableSendCommand = false;
            var initialized = Initialized;
            readLock.Release();
            if (initialized)
            {
                foreach (var communicator in Communicators.AsParallel())
                {
                    try
                    {
                        await communicator.Interface.StopAsync().ConfigureAwait(false);
                    }
                    catch (Exception ex)
                    {
                        logger.LogError(ex, $"Stopping communicator {communicator.HardwareType} error.");
                    }
                    // After the loader is unloaded, the holder drops its references to the
                    // communicator and its load context. A failed StopAsync is logged and does not
                    // prevent this.
                    communicator.Interface = null;
                    (communicator.LoadContext.Target as AssemblyLoader)?.Unload();
                    communicator.LoadContext.Target = null;
                }
                Communicators.Clear();
                Initialized = false;
            }

            // Unsubscribing comes before Serialize, so items enqueued afterwards start no new
            // pump. Initializator subscribes the handlers again on the next start.
            CommandQueue.QueueObjectAdded -= CommandQueue_QueueObjectAdded;
            EventQueue.QueueObjectAdded -= EventQueue_QueueObjectAdded;
            CommandQueue.Serialize();
            EventQueue.Serialize();
            logger.LogInformation($"ControllerManager V{Assembly.GetExecutingAssembly().GetName().Version} stopped.");
        }

        /// <summary>Initialization</summary>
        public bool Init()
        {
            // Returns true at once, without waiting. Initialized becomes true later inside
            // Initializator, and failures are retried there, not reported to the caller.
            Task.Run(Initializator);
            return true;
        }
        /// <summary>
        /// Runs under readLock and returns early if already initialized, so repeated calls are
        /// harmless. Company selection: multi-customer mode passes null to load all companies;
        /// otherwise only company 1 is loaded. The configuration value is parsed with false as its
        /// default.
        /// </summary>
        private async Task Initializator()
        {
            await readLock.WaitAsync();
            try
            {
                if (Initialized) return;
                try
                {
                    // Single Customer mode
                    int? CompanyID = null;
                    if (GalleLin.Common.Converter.ToBoolean(configuration["Ultra:ServicesConfiguration:MultiCustomerMode"], false))
                        logger.LogInformation("Start comminicator in Multi Customer Mode");
                    else
                    {
                        logger.LogInformation("Start comminicator in Single Customer Mode");
                        CompanyID = 1; // Always first customer
                    }
                    IEnumerable<Company> companies;
                    IEnumerable<CommunicatorModel> communicatorTypes;
                    using (var scope = serviceProvider.CreateScope())
                    {
                        var millenniumMaster = scope.ServiceProvider.GetRequiredService<IMillenniumMaster>();
                        millenniumMaster.Open();
                        companies = await millenniumMaster.Companies_GetListAsync(CompanyID).ConfigureAwait(false);
                        communicatorTypes = await millenniumMaster.Communicators_GetListAsync(true).ConfigureAwait(false);
                        millenniumMaster.Close();
                    }
                    if (!CompanyID.HasValue)
                        logger.LogInformation($"Load {companies.Count()} companies");
                    foreach (var company in companies)
                    {
                        LoadCommunicatorsByCompany(company, communicatorTypes, null, null);
                    }
                    // The order matters. The flags are set before the handlers are subscribed, and
                    // then both pumps are kicked for items that were queued, or restored from
                    // file, while the service was not initialized.
                    Initialized = true;
                    EnableSendCommand = true;
                    CommandQueue.QueueObjectAdded += CommandQueue_QueueObjectAdded;
                    EventQueue.QueueObjectAdded += EventQueue_QueueObjectAdded;
                    if (CommandQueue.Count > 0)
                        Task.Run(() => { CommandQueue_QueueObjectAdded(null, null); });
                    if (EventQueue.Count > 0)
                        Task.Run(() => { EventQueue_QueueObjectAdded(null, null); });
                    startTryCount = 0;
                }
                catch (Exception ex)
                {
                    // Takes a snapshot of the list with ToArray so Remove does not disturb the
                    // enumeration. Every communicator loaded in this attempt is stopped and
                    // unloaded before the retry.
                    foreach (var communicator in Communicators.Select(c => c).ToArray())
                    {
                        Communicators.Remove(communicator);
                        try
                        {
                            await communicator.Interface.StopAsync().ConfigureAwait(false);
                        }
                        catch (Exception cex)
                        {
                            logger.LogError(cex, $"Stopping communicator {communicator.HardwareType} error.");
                        }
                        communicator.Interface = null;
                        (communicator.LoadContext.Target as AssemblyLoader)?.Unload();
                        communicator.LoadContext.Target = null;
                    }
                    if (startTryCount>0)
                        startTryCount--;
                    else
                    {
                        startTryCount = TryCount;
                        logger.LogError(ex, "Controller Manager service Initialization");
                    }
                    // The retry task waits 10 seconds and then calls Initializator again, which
                    // waits for readLock; the finally below releases it.
                    Task.Run(async () =>
                    {
                        await Task.Delay(TimeSpan.FromSeconds(10)); await Initializator().ConfigureAwait(false);
                    });
                }
            }
            finally
            {
                readLock.Release();
            }
            // Starting runs outside readLock and in parallel. A communicator whose StartAsync
            // throws is only logged and stays in Communicators. Each one receives its own copy of
            // the shared service collection and this holder.
            if (Initialized)
            {
                await Task.WhenAll(Communicators.Select(async (CompanyCommunicatorInfo item) =>
                {
                    try
                    {
                        ServiceCollection sc = new();
                        foreach (var desc in serviceCollection)
                            sc.Add(desc);
                        await item.Interface.StartAsync(item.CompanyID, item.DataBaseName, sc, this).ConfigureAwait(false);
                        logger.LogInformation($"Communicator for {item.HardwareType} started. Company: {item.CompanyID}, DataBaseName: {item.DataBaseName}");
                    }
                    catch (Exception ex)
                    {
                        logger.LogError(ex, $"Starting communicator {item.HardwareType} error.");
                    }
                })).ConfigureAwait(false);
            }
            // Reached on both the success and the failure path, so the message is also logged
            // while a retry is pending.
            logger.LogInformation($"ControllerManager V{Assembly.GetExecutingAssembly().GetName().Version} started.");
        }
        /// <summary>Reaction on License change or hardware settings changed.</summary>
        public async Task CustomerReInit(int CompanyID, HardwareType[] communicators, CommandMessage command)
        {
            await readLock.WaitAsync();
            await StopCustomer(CompanyID, communicators, command, false);
            await InitCustomer(CompanyID, communicators, command, false);
            readLock.Release();
        }

        /// <summary>
        /// A null CompanyID matches every company, because c.CompanyID == c.CompanyID; a null
        /// communicators array matches every hardware type. Example: CompanyID 3 with [ASC] stops
        /// only company 3's ASC communicator. EnableSendCommand is cleared for all companies until
        /// an InitCustomer succeeds.
        /// </summary>
        public async Task StopCustomer(int? CompanyID, HardwareType[] communicators, CommandMessage command, bool needLock = true)
        {
            if (needLock)
                await readLock.WaitAsync();
            try
            {
                EnableSendCommand = false;
                var components = Communicators.Where(c => c.CompanyID == (CompanyID ?? c.CompanyID)
                                && (communicators == null || communicators.Contains(c.HardwareType))).ToArray();
                foreach (var communicator in components.AsParallel())
                {
                    Communicators.Remove(communicator);
                    try
                    {
                        await communicator.Interface.StopAsync().ConfigureAwait(false);
                    }
                    catch (Exception ex)
                    {
                        logger.LogError(ex, $"Stopping communicator {communicator.HardwareType} error.");
                    }
                    communicator.Interface = null;
                    (communicator.LoadContext.Target as AssemblyLoader)?.Unload();
                    communicator.LoadContext.Target = null;
                    // Only a stop caused by a command produces a CommunicatorStopped event. The
                    // event is attributed to the command's sender, with tenant 0, and is enqueued
                    // from a separate task rather than inside this loop.
                    if (command != null)
                    {
                        var msg = new HardwareEventMessage()
                        {
                            CompanyID = command.CompanyID,
                            ObjectTypeID = ObjectType.SoftwareProduct,
                            ObjectID = 0,
                            Time = DateTime.Now,
                            StateValueID = new GalleLin.Common.EventStateValue.SoftwareConfiguration(GalleLin.Common.EventStateValue.SoftwareConfiguration.ValueIDs.CommunicatorStopped),
                            FormatArgs = new string[] { communicator.HardwareType.ToString() },
                            ObjectName = communicator.HardwareType.ToString() + " Communicator",
                            OriginTypeID = ObjectType.User,
                            OriginID = command.SenderID,
                            Tenants = new List<int>()
                        };
                        msg.Tenants.Add(0);
                        logger.LogInformation($"{communicator.HardwareType} communicator stoppped.");
                        Task.Run(() =>
                        {
                            EventQueue.Enqueue(new HardwareEventMessage[] { msg });
                        });
                    }
                }
            }
            finally
            {
                if (needLock)
                    readLock.Release();
            }
        }

        /// <summary>
        /// First() throws when the company does not exist, which leads to the catch below and its
        /// retry. StartAsync failures also propagate here, unlike in Initializator, and roll back
        /// every matched communicator of this company.
        /// </summary>
        public async Task InitCustomer(int CompanyID, HardwareType[] communicators, CommandMessage command, bool needLock = true)
        {
            if (needLock)
                await readLock.WaitAsync();
            try
            {
                Company company;
                IEnumerable<CommunicatorModel> communicatorTypes;
                using (var scope = serviceProvider.CreateScope())
                {
                    var millenniumMaster = scope.ServiceProvider.GetRequiredService<IMillenniumMaster>();
                    millenniumMaster.Open();
                    company = millenniumMaster.Companies_GetList(CompanyID).First();
                    communicatorTypes = await millenniumMaster.Communicators_GetListAsync(true).ConfigureAwait(false);
                    millenniumMaster.Close();
                }
                LoadCommunicatorsByCompany(company, communicatorTypes, communicators, command);
                await Task.WhenAll(Communicators.Where(x => x.CompanyID == CompanyID && (communicators == null || communicators.Contains(x.HardwareType))).Select(async (CompanyCommunicatorInfo item) =>
                {
                    ServiceCollection sc = new();
                    foreach (var desc in serviceCollection)
                        sc.Add(desc);
                    await item.Interface.StartAsync(item.CompanyID, item.DataBaseName, sc, this).ConfigureAwait(false);
                })).ConfigureAwait(false);
                // Sending is re-enabled only after every start succeeded, and the command pump is
                // kicked for commands held while it was off. On failure EnableSendCommand keeps
                // its previous value until a retry succeeds.
                EnableSendCommand = true;
                if (CommandQueue.Count > 0)
                    Task.Run(() => { CommandQueue_QueueObjectAdded(null, null); });
            }
            catch (Exception ex)
            {
                var components = Communicators.Where(x => x.CompanyID == CompanyID && (communicators == null || communicators.Contains(x.HardwareType))).ToArray();
                foreach (var communicator in components.AsParallel())
                {
                    Communicators.Remove(communicator);
                    try
                    {
                        await communicator.Interface.StopAsync().ConfigureAwait(false);
                    }
                    catch (Exception cex)
                    {
                        logger.LogError(cex, $"Stopping communicator {communicator.HardwareType} error.");
                    }
                    communicator.Interface = null;
                    (communicator.LoadContext.Target as AssemblyLoader)?.Unload();
                    communicator.LoadContext.Target = null;
                }

                logger.LogError(ex, $"Controller Manager CompanyID {CompanyID} Initialization");
                // The retry calls InitCustomer with the default needLock true, so it takes
                // readLock itself even when the first call ran inside CustomerReInit.
                Task.Run(async () =>
                {
                    await Task.Delay(TimeSpan.FromSeconds(10));
                    await InitCustomer(CompanyID, communicators, command).ConfigureAwait(false);
                }); // Повторяем попытку через 10 секунд
            }
            finally
            {
                if (needLock)
                    readLock.Release();
            }
        }

        /// <summary>
        /// Adds one CompanyCommunicatorInfo per communicator row that is requested, licensed and
        /// loadable; it does not start them. A null communicators array means every HardwareType
        /// except Default.
        /// </summary>
        private void LoadCommunicatorsByCompany(Company company, IEnumerable<CommunicatorModel> communicatorTypes, HardwareType[] communicators, CommandMessage command)
        {
            logger.LogInformation($"{Helpers.GetFullName(this, nameof(LoadCommunicatorsByCompany))} ID:{company.ID}, Database:{company.DatabaseName}");
            if (communicators == null)
            {
                var list = new List<HardwareType>();
                foreach (var val in Enum.GetValues<HardwareType>())
                {
                    if (val != HardwareType.Default)
                        list.Add(val);
                }
                communicators = list.ToArray();
                logger.LogInformation($"Communicators support: {string.Join(", ", list.Select(val => val.ToString()))}");
            }
            var license = this.license.GetLicense(company.ID);
            var DataBaseName = company.DatabaseName;
            millenniumNet.ChangeDatabase(DataBaseName);
            foreach (var item in communicatorTypes)
            {
                var type = Converter.ToEnum<HardwareType>(item.ID);
                // Rows for types that were not requested are skipped. When the company license's
                // EndDate has passed, every row is skipped.
                if (!communicators.Contains(type) || license.EndDate < DateTime.Now) continue;
                // TryGetValue leaves level at 0 when the feature is missing. Types not listed in
                // the switch also keep 0, and level < 1 skips them. Example: Suprema with no
                // Suprema_fDevicesIntegration entry is not loaded.
                var level = 0;
                switch (type)
                {
                    case HardwareType.ASC:
                        license.LicenseFeatureLevel.TryGetValue(LicenseFeature.ASC, out level);
                        break;
                    case HardwareType.PanelBUNS:
                        license.LicenseFeatureLevel.TryGetValue(LicenseFeature.PanelsBUNS, out level);
                        break;
                    case HardwareType.Suprema:
                        license.LicenseFeatureLevel.TryGetValue(LicenseFeature.Suprema_fDevicesIntegration, out level);
                        break;
                    case HardwareType.GroupControl:
                        license.LicenseFeatureLevel.TryGetValue(LicenseFeature.Event_in_GroupControl, out level);
                        break;
                    case HardwareType.Macros:
                        license.LicenseFeatureLevel.TryGetValue(LicenseFeature.MacrosUsage, out level);
                        break;

                }
                if (level < 1)
                    continue;
                // The module path is <executable dir>/communicatordlls/<Module> with its extension
                // replaced by .dll. A Module value "Foo.Bar" therefore becomes "Foo.dll", not
                // "Foo.Bar.dll".
                var AssemblyPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                var loader = AssemblyLoader.GetWeakContext(Path.ChangeExtension(Path.Combine(AssemblyPath, "communicatordlls", item.Module), ".dll"));
                // The "RALNERIX." prefix in the stored class name is rewritten to the
                // GalleLin.Communicators namespace before loading. A type that does not implement
                // ICommunicator is skipped with a warning.
                var communicatorInterface = (loader.Target as AssemblyLoader)?.Load(item.Class.Replace("RALNERIX.", "GalleLin.Communicators.")) as ICommunicator;
                if (communicatorInterface == null)
                {
                    logger.LogWarning("Communicator {0} not loaded as ICommunicator interface.", item.Class);
                    continue;
                }
                // The loader is stored so the stop paths can unload it. The database name is
                // stored for StartAsync and for the group lookups in the command pump.
                var info = new CompanyCommunicatorInfo()
                {
                    CompanyID = company.ID,
                    HardwareType = type,
                    LoadContext = loader,
                    DataBaseName = DataBaseName,
                    Interface = communicatorInterface
                };
                Communicators.Add(info);
                logger.LogInformation($"communicator {type} added. Company: {company.ID}, DataBaseName: {DataBaseName}, Module: {item.Module}, Class: {item.Class}");
                // The CommunicatorStarted event and its log line are produced here at load time,
                // before the caller runs StartAsync, and only when a command triggered the load.
                if (command != null)
                {
                    logger.LogInformation($"{type} communicator started.");
                    var msg = new HardwareEventMessage()
                    {
                        CompanyID = command.CompanyID,
                        ObjectTypeID = ObjectType.SoftwareProduct,
                        ObjectID = 0,
                        Time = DateTime.Now,
                        StateValueID = new GalleLin.Common.EventStateValue.SoftwareConfiguration(GalleLin.Common.EventStateValue.SoftwareConfiguration.ValueIDs.CommunicatorStarted),
                        FormatArgs = new string[] { type.ToString() },
                        ObjectName = type.ToString() + " Communicator",
                        OriginTypeID = ObjectType.User,
                        OriginID = command.SenderID,
                        Tenants = new List<int>(1) { 0 }
                    };
                    Task.Run(() =>
                    {
                        EventQueue.Enqueue(new HardwareEventMessage[] { msg });
                    });
                }
            }
        }

        public void SendCommand(CommandMessage command)
        {
            // A communicator's command goes to the same queue as the commands from gRPC, so the
            // command pump hands it to the communicators of its company.
            CommandQueue.Enqueue(new CommandMessage[] { command });
        }

        /// <summary>
        /// Each event becomes its own one-element batch, so a send failure holds back only this
        /// message and those queued after it.
        /// </summary>
        public void SendEvent(HardwareEventMessage message)
        {
            EventQueue.Enqueue(new HardwareEventMessage[] { message });
        }
    }
}
