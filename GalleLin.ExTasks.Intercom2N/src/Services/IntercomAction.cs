/*
 * Connects one intercom device of one company to the event system. Start stores the company,
 * device and services, then launches a background loop that subscribes to the device's event log,
 * builds a cache that matches device users to database cardholders, and keeps pulling log batches,
 * turning each entry into a hardware event sent through the modules holder. DownloadCardholders
 * debounces requests onto a one-shot timer. The timer's callback writes the company's cardholders
 * as an XML directory file, uploads it to the device, reloads the user cache and can also sync
 * extensions to a PBX server. One cancellation token source, replaced on each Start, stops the
 * loop, retry pauses and downloads, while lockObject guards the user cache and the download
 * schedule. Every instance method except the two validation methods reads the state Start sets, so
 * Start must run first.
 */
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using SkiaSharp;
using System.Net;
using System.Text;
using System.Xml;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.DataProvider.Interfaces;
using GalleLin.DataProvider.Models.MillenniumMaster;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ExTasks.Intercom2N.Interfaces;
using GalleLin.ExTasks.Intercom2N.Models;
using GalleLin.ServerCommon;
using GalleLin.ServerCommon.Interfaces;
using _2NPBX.Common;

namespace GalleLin.ExTasks.Intercom2N.Services
{
    public partial class IntercomAction : IIntercomAction, IDisposable
    {
        /// <summary>
        /// Debounce window in seconds for DownloadCardholders: each request pushes the download 20
        /// s past itself. ReadAndParceLogs compares its failure counter against this same value
        /// before it forces a resubscription.
        /// </summary>
        private const int delay = 20;
        /// <summary>
        /// Upper bound, in seconds after the first request of a burst, on how far repeated
        /// DownloadCardholders calls can push the download back.
        /// </summary>
        private const int maxDelay = 120;
        readonly ILoggerAdapter<IntercomAction> logger;

        /// <summary>
        /// Set by Start; every scope for the device helper and database access is created from it.
        /// </summary>
        IServiceProvider? serviceProvider;
        /// <summary>
        /// Guards users, DownloadAt and MaxDownloadAt, which the log loop, the timer callback and
        /// DownloadCardholders reach from different threads.
        /// </summary>
        readonly object lockObject;

        /// <summary>
        /// Folder that cardholder photo file names are resolved against; when it is empty,
        /// DownloadCardholdersAction writes no photos.
        /// </summary>
        private String CardholderImagesPath = String.Empty;

        /// <summary>
        /// One source per Start. Its token stops the log loop, every retry pause, device calls and
        /// a running download, and Start cancels and disposes the previous one.
        /// </summary>
        CancellationTokenSource cancelTokenSource;
        Company company;
        /// <summary>
        /// Device record set by Start. The loop reads and writes its LogID in memory, and
        /// GetLogIDAsync also saves that ID to the database.
        /// </summary>
        GalleLin.DataProvider.Models.MillenniumNet.Intercom2N intercom;
        /// <summary>
        /// Receiver of every hardware event and command this class emits.
        /// </summary>
        IModulesHolder? ModulesHolder;

        /// <summary>
        /// Maps each device user GUID to its matched cardholder; null means not loaded yet, which
        /// makes ReadLogs call LoadUsers on its next pass. It is swapped whole under lockObject and
        /// never edited in place.
        /// </summary>
        Dictionary<Guid, CardholderInfo>? users;

        readonly IFilesHelper filesHelper;

        /// <summary>
        /// Moment the pending download is due; DateTime.MinValue means no download is pending.
        /// </summary>
        DateTime DownloadAt;
        /// <summary>
        /// Latest moment the current burst may be postponed to. DateTime.MaxValue means no burst is
        /// open, so the next request starts a new 120 s window.
        /// </summary>
        DateTime MaxDownloadAt;
        /// <summary>
        /// One-shot timer armed by DownloadCardholders and disarmed by Stop and Dispose; it is
        /// created without a due time, so it does nothing until armed.
        /// </summary>
        Timer timer;

        /// <summary>
        /// Last error event sent from ReadAndParceLogs, with previousErrorSring as its text. An
        /// identical error is not sent again, and a successful read resets both to this no-error
        /// baseline.
        /// </summary>
        BaseEventValue previousError = new BaseEventValue { StateID = EventStateIDs.SoftwareConfiguration, ValueID = EventStateValue.SoftwareConfiguration.ValueIDs.NoError };
        String previousErrorSring = String.Empty;

        /// <summary>
        /// Конструктор
        /// </summary>
        public IntercomAction(ILoggerAdapter<IntercomAction> logger, IFilesHelper filesHelper)
        {
            this.logger = logger;
            this.filesHelper = filesHelper;
            this.lockObject = new object();
            DownloadAt = DateTime.MinValue;
            MaxDownloadAt = DateTime.MaxValue;
            timer = new Timer(timerCallback);
        }

        /// <summary>
        /// Запуск получения данных с оборудования
        /// </summary>
        public void Start(IServiceProvider serviceProvider, Company company, GalleLin.DataProvider.Models.MillenniumNet.Intercom2N intercom, IModulesHolder ModulesHolder, String CardholderImagesPath)
        {
            // Cancels the previous run first, so an earlier ReadLogs loop and any download in
            // progress stop instead of running beside the new one.
            if (cancelTokenSource != null)
            {
                cancelTokenSource.Cancel();
                cancelTokenSource.Dispose();
            }

            this.serviceProvider = serviceProvider;
            cancelTokenSource = new CancellationTokenSource();
            this.company = company;
            this.intercom = intercom;
            this.ModulesHolder = ModulesHolder;

            this.CardholderImagesPath = CardholderImagesPath;

            // The loop runs in the background: Start returns without awaiting it and drops the
            // task, so loop errors show up only through the loop's own logging.
            _ = ReadLogs();
            logger.LogInformation($"{this.GetFullName("Start")} CompanyID={company.ID} Intercom ID={intercom.ID}");
        }

        /// <summary>
        /// Остановка чтения данных с оборудования
        /// </summary>
        public void Stop()
        {
            logger.LogInformation($"{this.GetFullName("Stop")} CompanyID={company.ID} Intercom ID={intercom.ID}");
            // Cancelling ends ReadLogs at its next check or pending pause, and disarming the timer
            // stops a scheduled download that has not begun. The token source is kept, so a later
            // Start can still cancel and dispose it.
            cancelTokenSource.Cancel();
            timer.Change(-1, -1);
        }

        /// <summary>
        /// Читать логи
        /// </summary>
        public async Task ReadLogs()
        {
            logger.LogInformation($"{this.GetFullName()} CompanyID={company.ID} Intercom ID={intercom.ID}");
            // Each pass does one step: subscribe when there is no log ID, load the user cache when
            // it is missing, then pull one batch of events. Only cancellation leaves the loop; any
            // other exception is logged and the next pass tries again.
            while (true)
            {
                try
                {
                    // Checked once per pass; a cancel during an await instead arrives as
                    // OperationCanceledException, which the catch below turns into leaving the
                    // loop.
                    if (cancelTokenSource.IsCancellationRequested)
                    {
                        break;
                    }

                    // A log ID below 1 means no subscription: either none was made yet, or
                    // ReadAndParceLogs reset it after error code 12 or too many failures.
                    // GetLogIDAsync waits 60 s on failure, so an unreachable device is polled
                    // about once a minute.
                    if (intercom.LogID < 1)
                    {
                        await GetLogIDAsync().ConfigureAwait(false);
                        continue;
                    }

                    bool loadUsers = false;
                    // Read under the lock because DownloadCardholdersAction can replace the cache
                    // through LoadUsers at the same time.
                    lock (lockObject)
                    {
                        loadUsers = users == null;
                    }

                    // If loading fails, users stays null and is retried next pass.
                    // ReadAndParceLogs still runs in this pass, so events read meanwhile carry
                    // empty user names from FindUser.
                    if (loadUsers)
                    {
                        await LoadUsers(1).ConfigureAwait(false);
                    }

                    await ReadAndParceLogs().ConfigureAwait(false);

                }
                catch (OperationCanceledException)
                {
                    break;
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, $"Intercom id={intercom.ID}, CompanyID={company.ID}. IntercomAction.ReadLogs() exception");
                }
            }
        }

        /// <summary>
        /// Чтение и парсинг логов
        /// </summary>
        async Task ReadAndParceLogs()
        {
            try
            {

                // A new scope per pass resolves a fresh helper, configured below for this device
                // each time.
                using (var scope = serviceProvider.CreateScope())
                {
                    var helper = scope.ServiceProvider.GetRequiredService<I2NHelper>();
                    // The scheme comes from the intercom's HttpsProtocol flag and is put before
                    // the stored address; the login and password go in as network credentials.
                    helper.Configure((intercom.HttpsProtocol ? "https://" : "http://") + intercom.Address, new NetworkCredential { UserName = intercom.Login, Password = intercom.Password }, serviceProvider);

                    // Pulls the events the subscription identified by LogID has gathered. A
                    // cancelled token aborts the request, and the empty catch below swallows that.
                    var result = await helper.ReadLogs(intercom.LogID, 30, cancelTokenSource.Token).ConfigureAwait(false);

                    // Any result that is not a success is handled as an ErrorResponse, and the
                    // method returns early so the success state below stays untouched.
                    if (result?.Success != true)
                    {

                        var errorResponse = ((ErrorResponse)result);
                        logger.LogWarning($"Intercom id={intercom.ID}, CompanyID={company.ID}. IntercomAction.ReadAndParceLogs() Recevie response:\r\n" + JsonConvert.SerializeObject(result));

                        // Error code 12 clears the log ID, so the next ReadLogs pass resubscribes
                        // through GetLogIDAsync; this case neither counts as a failure nor waits.
                        if (errorResponse.Error.Code == 12)
                        {
                            intercom.LogID = 0;
                            return;
                        }

                        // Every error except code 14 with this description counts toward the
                        // failure limit and may be reported. That one case only waits 2 s and
                        // returns without raising the count.
                        if ((errorResponse.Error.Code == 14 && errorResponse.Error.Description.Contains("pull request already active")) == false)
                        {
                            LogReadErrorCount++;
                            // Time is local, and TimeOffset is the local UTC offset in minutes,
                            // e.g. 180 at UTC+3; the device's error text goes in AdditionalInfo.
                            var ev = new HardwareEventMessage
                            {
                                CompanyID = company.ID,
                                HardwareTypeID = HardwareType.Intercom2N,
                                ObjectTypeID = ObjectType.Intercom2N,
                                ObjectID = intercom.ID,
                                ObjectName = intercom.Name,
                                Tenants = new List<int> { intercom.TenantID },
                                Time = DateTime.Now,
                                TimeOffset = (short)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes,
                                StateValueID = new EventStateValue.Intercom2N.DeviceStatus(EventStateValue.Intercom2N.DeviceStatus.ValueIDs.SoftwareApplicationDenied),
                                AdditionalInfo = errorResponse.Error.Description,
                            };
                            // Sends only when state, value or text differ from the last error
                            // sent, so a device repeating the same error produces one event
                            // instead of one every 2 s.
                            if (ev.StateValueID.StateID != previousError.StateID || !Equals(ev.StateValueID.ValueID, previousError.ValueID) || ev.AdditionalInfo != previousErrorSring)
                            {
                                previousError = ev.StateValueID;
                                previousErrorSring = ev.AdditionalInfo;
                                ModulesHolder.SendEvent(ev);
                            }
                        }

                        // Every failure, counted or not, pauses 2 s before the loop retries.
                        await Task.Delay(2000, cancelTokenSource.Token).ConfigureAwait(false);
                        // On the 21st counted failure in a row the counter restarts, the
                        // subscription is dropped and an extra 18 s pause puts that retry 20 s
                        // after the last one. The next pass then resubscribes.
                        if (LogReadErrorCount > delay)
                        {
                            LogReadErrorCount = 0;
                            intercom.LogID = 0;
                            await Task.Delay(18000, cancelTokenSource.Token).ConfigureAwait(false);
                        }
                        return;
                    }

                    // A successful read ends the failure streak and restores the no-error
                    // baseline, so the next error is reported even if it matches the one before.
                    LogReadErrorCount = 0;
                    previousError = new BaseEventValue { StateID = EventStateIDs.SoftwareConfiguration, ValueID = EventStateValue.SoftwareConfiguration.ValueIDs.NoError };
                    previousErrorSring = String.Empty;

                    var successResult = ((EventsResponse)result);
                    logger.LogWarning($"Customer ID:{company.ID} Intercom: {intercom.ID}. Receive {successResult.Result.AllEvents.Length} events from intercom.");
                    // Runs synchronously, so the whole batch is sent before the next pass asks for
                    // more.
                    ParceEventsAsync(successResult.Result.AllEvents);
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                // Any other failure is logged and followed by a 2 s pause. If that pause is
                // cancelled, its exception leaves this method and ReadLogs ends its loop.
                logger.LogError(ex, $"Read logs from device failed. Intercom id={intercom.ID}, CompanyID={company.ID} failed.");
                await Task.Delay(2000, cancelTokenSource.Token).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Sends each event read from the intercom's log as the DeviceStatus value of the same name,
        /// at the event's own time (utcTime shifted by tzShift, minutes), with its details as format
        /// arguments; an event of a name not known to DeviceStatus is skipped.
        /// </summary>
        void ParceEventsAsync(Event[] events)
        {
            foreach (var item in events)
            {
                // Text that does not parse to a ValueIDs member, and the Undefined member, are
                // skipped without logging.
                if (!Enum.TryParse(item.EventText, out EventStateValue.Intercom2N.DeviceStatus.ValueIDs value) || value == EventStateValue.Intercom2N.DeviceStatus.ValueIDs.Undefined)
                {
                    continue;
                }
                ModulesHolder.SendEvent(new HardwareEventMessage
                {
                    CompanyID = company.ID,
                    HardwareTypeID = HardwareType.Intercom2N,
                    ObjectTypeID = ObjectType.Intercom2N,
                    ObjectID = intercom.ID,
                    ObjectName = intercom.Name,
                    Tenants = new List<int> { intercom.TenantID },
                    Time = DateTimeOffset.FromUnixTimeSeconds(item.UtcTime).UtcDateTime.AddMinutes(item.TzShift),
                    TimeOffset = (short)item.TzShift,
                    StateValueID = new EventStateValue.Intercom2N.DeviceStatus(value),
                    FormatArgs = ParceEventDetailsAsync(value, item),
                });
            }
        }

        /// <summary>
        /// Парсинг детального описания события из устройства
        /// </summary>
        string[] ParceEventDetailsAsync(EventStateValue.Intercom2N.DeviceStatus.ValueIDs value, Event item)
        {
            // Parts are positional format arguments for the event text, so their order in each
            // case must stay as it is.
            List<string> parts = new List<string>();
            // A lookup of a key that Params lacks throws out of the switch. The catch logs the
            // event, and the parts added before that lookup are still returned.
            try
            {
                switch (value)
                {
                    case EventStateValue.Intercom2N.DeviceStatus.ValueIDs.SwitchTurnedOn:
                    case EventStateValue.Intercom2N.DeviceStatus.ValueIDs.SwitchTurnedOff:
                        parts.Add(item.Params["key"]); break;
                    case EventStateValue.Intercom2N.DeviceStatus.ValueIDs.KeypadAccess:
                        // Access point "0" maps to Entry and any other value to Exit. Direction
                        // "in" and "out" map to Arrival and Departure, and anything else to
                        // Passage.
                        parts.Add(item.Params["ap"] == "0" ? "Entry" : "Exit");
                        if (item.Params["direction"] == "in")
                            parts.Add("Arrival");
                        else if (item.Params["direction"] == "out")
                            parts.Add("Departure");
                        else parts.Add("Passage");
                        parts.Add(item.Params["code"]);
                        parts.Add(item.Params["valid"] == "true" ? "Valid" : "Invalid");
                        // Empty when the user cache is not loaded or the uuid is unknown to it.
                        parts.Add(FindUser(item.Params["uuid"]));
                        break;
                    case EventStateValue.Intercom2N.DeviceStatus.ValueIDs.RFIDAccess:
                        parts.Add(item.Params["ap"] == "0" ? "Entry" : "Exit");
                        if (item.Params["direction"] == "in")
                            parts.Add("Arrival");
                        else if (item.Params["direction"] == "out")
                            parts.Add("Departure");
                        else parts.Add("Passage");
                        parts.Add(item.Params["reader"] == "internal" ? "Internal" : "External");
                        try
                        {
                            // Reads the card UID as hex and sends it in decimal, e.g. uid 1A2B
                            // becomes 6699. Text that is not hex, or longer than 16 hex digits,
                            // throws and is sent as 0x plus the raw UID instead.
                            parts.Add(Convert.ToInt64("0x" + item.Params["uid"], 16).ToString());
                        }
                        catch { parts.Add("0x" + item.Params["uid"]); }
                        parts.Add(FindUser(item.Params["uuid"]));
                        // Here the user comes before the validity, while keypad access puts the
                        // validity first; the event texts depend on each order.
                        parts.Add(item.Params["valid"] == "true" ? "Valid" : "Invalid");
                        break;
                    case EventStateValue.Intercom2N.DeviceStatus.ValueIDs.PhoneCallState:
                        parts.Add(item.Params["direction"]);
                        parts.Add(item.Params["state"]);
                        parts.Add(item.Params["peer"]);
                        break;
                    case EventStateValue.Intercom2N.DeviceStatus.ValueIDs.SIPRegistrationStatus:
                        // "1" is reported as account 1 and any other value as account 2.
                        parts.Add(item.Params["sipAccount"] == "1" ? "SIP account 1" : "SIP account 2");
                        parts.Add(item.Params["state"]);
                        break;
                    case EventStateValue.Intercom2N.DeviceStatus.ValueIDs.HTTPAPIState:
                        parts.Add(item.Params["state"]);
                        break;
                    case EventStateValue.Intercom2N.DeviceStatus.ValueIDs.TouchscreenConnectionState:
                        parts.Add(item.Params["state"]);
                        break;
                    case EventStateValue.Intercom2N.DeviceStatus.ValueIDs.EthernetLinkState:
                        parts.Add(item.Params["state"]);
                        break;
                    case EventStateValue.Intercom2N.DeviceStatus.ValueIDs.EthernetIPChange:
                        parts.Add(item.Params["address"]);
                        break;
                    case EventStateValue.Intercom2N.DeviceStatus.ValueIDs.RTSPState:
                        parts.Add(item.Params["ap"] == "0" ? "Entry" : "Exit");
                        parts.Add(item.Params["name"]);
                        break;
                    case EventStateValue.Intercom2N.DeviceStatus.ValueIDs.LatchedAccess:
                        parts.Add(item.Params["ap"] == "0" ? "Entry" : "Exit");
                        if (item.Params["direction"] == "in")
                            parts.Add("Arrival");
                        else if (item.Params["direction"] == "out")
                            parts.Add("Departure");
                        else parts.Add("Passage");
                        parts.Add(item.Params["reader"]);
                        parts.Add(item.Params["valid"] == "true" ? "Valid" : "Invalid");
                        break;
                    case EventStateValue.Intercom2N.DeviceStatus.ValueIDs.LatchedIgnored:
                        parts.Add(item.Params["ap"] == "0" ? "Entry" : "Exit");
                        parts.Add(item.Params["name"]);
                        break;
                    case EventStateValue.Intercom2N.DeviceStatus.ValueIDs.RTSPSessionState:
                        parts.Add(item.Params["ap"] == "0" ? "Entry" : "Exit");
                        parts.Add(item.Params["type"]);
                        // State "in" is reported as Active and anything else as Inactive.
                        parts.Add(item.Params["state"] == "in" ? "Active" : "Inactive");
                        break;
                    case EventStateValue.Intercom2N.DeviceStatus.ValueIDs.ButtonRestart:
                        parts.Add(item.Params["state"]);
                        break;
                    case EventStateValue.Intercom2N.DeviceStatus.ValueIDs.FingerprintAccess:
                        parts.Add(item.Params["ap"] == "0" ? "Entry" : "Exit");
                        if (item.Params["direction"] == "in")
                            parts.Add("Arrival");
                        else if (item.Params["direction"] == "out")
                            parts.Add("Departure");
                        else parts.Add("Passage");
                        parts.Add(FindUser(item.Params["uuid"]));
                        parts.Add(item.Params["valid"] == "true" ? "Valid" : "Invalid");
                        break;
                    case EventStateValue.Intercom2N.DeviceStatus.ValueIDs.PhoneMessageWaitingNotification:
                        parts.Add(item.Params["state"]);
                        break;
                    case EventStateValue.Intercom2N.DeviceStatus.ValueIDs.IntrusionBreak:
                        parts.Add(item.Params["ap"] == "0" ? "Entry" : "Exit");
                        parts.Add(item.Params["name"]);
                        parts.Add(item.Params["reason"]);
                        break;
                    case EventStateValue.Intercom2N.DeviceStatus.ValueIDs.InvalidCodeEntry:
                        // The only case that checks for its key first; a missing type gives an
                        // empty first argument instead of an exception.
                        if (item.Params.ContainsKey("type"))
                            parts.Add(item.Params["type"]);
                        else parts.Add(String.Empty);
                        parts.Add(item.Params["valid"] == "true" ? "Valid" : "Invalid");
                        break;
                    case EventStateValue.Intercom2N.DeviceStatus.ValueIDs.APBusState:
                        parts.Add(item.Params["ap"] == "0" ? "Entry" : "Exit");
                        parts.Add(item.Params["apbBroken"]);
                        break;
                    case EventStateValue.Intercom2N.DeviceStatus.ValueIDs.Tamper:
                        parts.Add(item.Params["ap"] == "0" ? "Entry" : "Exit");
                        parts.Add(item.Params["state"]);
                        break;
                    case EventStateValue.Intercom2N.DeviceStatus.ValueIDs.RFIDCharge:
                        parts.Add(item.Params["ap"] == "0" ? "Entry" : "Exit");
                        break;
                    case EventStateValue.Intercom2N.DeviceStatus.ValueIDs.StrainGaugeMeasure:
                        // "in" marks the start of the measuring interval and any other state the
                        // end.
                        parts.Add(item.Params["state"] == "in" ? "Begin of the interval" : "End of the interval");
                        break;
                    case EventStateValue.Intercom2N.DeviceStatus.ValueIDs.StrainGaugeKnockDetect:
                        parts.Add(item.Params["state"] == "in" ? "Begin of the interval" : "End of the interval");
                        break;
                    case EventStateValue.Intercom2N.DeviceStatus.ValueIDs.AccelerometerKnockDetect:
                        parts.Add(item.Params["state"]);
                        break;
                    case EventStateValue.Intercom2N.DeviceStatus.ValueIDs.OutputSwitchActive:
                    case EventStateValue.Intercom2N.DeviceStatus.ValueIDs.OutputSwitchInactive:
                        parts.Add(item.Params["switch"]);
                        break;
                    case EventStateValue.Intercom2N.DeviceStatus.ValueIDs.InputSwitchChanged:
                        parts.Add(item.Params["switch"]);
                        // The text "true" is reported as Active and anything else as Inactive.
                        parts.Add(item.Params["state"] == "true" ? "Active" : "Inactive");
                        break;
                    // Event kinds without a case here get no arguments, so the method returns null
                    // for them.
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"Intercom id={intercom.ID}, CompanyID={company.ID}.IntercomAction.ParceEventDetailsAsync(){Environment.NewLine}value:{value}, Event:{JsonConvert.SerializeObject(item)}");
            }

            // Returns null rather than an empty array, which leaves the event's FormatArgs null.
            return parts.Count == 0 ? null : parts.ToArray();
        }

        /// <summary>
        /// Поиск владельца карты по UID
        /// </summary>
        string FindUser(string uuid)
        {
            // Locked because LoadUsers can swap the dictionary at the same time. Text that is not
            // a GUID, an unloaded cache or an unknown GUID all give an empty name.
            lock (lockObject)
            {
                if (users == null || !Guid.TryParse(uuid, out Guid guid))
                {
                    return String.Empty;
                }
                if (users.ContainsKey(guid))
                {
                    return users[guid].Name;
                }
            }
            return String.Empty;
        }

        /// <summary>
        /// Отправить заказ на активацию пола
        /// </summary>
        void SendOpenFloorCommand(string uuid)
        {
            // Each failed precondition is logged as a warning and the command is dropped; nothing
            // is retried.
            if (users == null)
            {
                logger.LogWarning($"Intercom id={intercom.ID}, CompanyID={company.ID}. Send Open Floor Command failed - local users cache is empty");
                return;
            }
            if (!Guid.TryParse(uuid, out Guid guid))
            {
                logger.LogWarning($"Intercom id={intercom.ID}, CompanyID={company.ID}. Send Open Floor Command failed - wrong user uuid {uuid} received");
                return;
            }

            CardholderInfo cardholder = null;
            if (users.TryGetValue(guid, out cardholder) == false)
            {
                logger.LogWarning($"Intercom id={intercom.ID}, CompanyID={company.ID}. Send Open Floor Command failed - Cardholder with uuid {guid} not found in local cache");
                return;
            }

            // A GroupID below 1 means no floor group. LoadUsers caches only cardholders whose
            // database GroupID is set, but that value may still be zero or negative.
            if (cardholder.GroupID < 1)
            {
                logger.LogWarning($"Intercom id={intercom.ID}, CompanyID={company.ID}. Send Open Floor Command failed - Cardholder {cardholder.Name} does not have configured floor");
                return;
            }
            // The command targets the cardholder's access group rather than the intercom.
            ModulesHolder.SendCommand(new CommandMessage
            {
                CommandID = HardwareCommands.ActivateAccessGroup,
                CompanyID = company.ID,
                HardwareType = HardwareType.None,
                ObjectType = ObjectType.AccessGroup,
                ObjectID = cardholder.GroupID,
                GroupType = GlobalHardwareType.AccessGroup,
            });
            logger.LogWarning($"Intercom id={intercom.ID}, CompanyID={company.ID}. Open Floor Command was sent. Cardholder:{cardholder.Name}");
        }

        /// <summary>
        /// Проверка корректности адреса
        /// </summary>
        public async Task<bool> ValidateAddress(IServiceProvider serviceProvider, String BaseAddress, Int32 CompanyID)
        {
            logger.LogInformation($"{Helpers.GetMethodFullName(this, "ValidateAddress")}({BaseAddress}); called");
            try
            {
                // Resolved straight from the given provider, without a scope and without any state
                // from Start.
                var helper = serviceProvider.GetRequiredService<I2NHelper>();
                // Empty credentials: only reachability is tested, and any non-null system info
                // counts as a valid address.
                helper.Configure(BaseAddress, new NetworkCredential { }, serviceProvider);
                var result = await helper.GetSystemInfoAsync().ConfigureAwait(false);
                return result != null;
            }
            catch (Exception ex)
            {
                // Any exception, such as an unreachable host, is logged and returns false.
                logger.LogError(ex, $"Validate address {BaseAddress} failed, CompanyID={CompanyID} failed.");
                return false;
            }
        }

        /// <summary>
        /// Проверка корректности реквизитов доступа для устройства
        /// </summary>
        public async Task<bool> ValidateCredential(IServiceProvider serviceProvider, String BaseAddress, String Login, String Password, Int32 CompanyID)
        {
            logger.LogInformation($"{Helpers.GetMethodFullName(this, "ValidateCredential")}({BaseAddress}, {Login}, Password); called");
            try
            {
                var helper = serviceProvider.GetRequiredService<I2NHelper>();
                helper.Configure(BaseAddress, new NetworkCredential { UserName = Login, Password = Password }, serviceProvider);
                // Returns the helper's own verdict on the login; exceptions take the false path
                // below.
                return await helper.VerifyCredential().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"Validate credential ({BaseAddress}, {Login}, Password) failed, CompanyID={CompanyID} failed.");
                return false;
            }
        }

        /// <summary>
        /// Загрузка списка пользователей из устройства
        /// </summary>
        async Task LoadUsers(int Attempt)
        {
            logger.LogInformation($"{this.GetFullName()} CompanyID={company.ID} Intercom ID={intercom.ID} Attempt={Attempt}");
            try
            {
                // Fresh scope per attempt, so a retry resolves a new helper and database access.
                using (var scope = serviceProvider.CreateScope())
                {
                    var helper = scope.ServiceProvider.GetRequiredService<I2NHelper>();
                    helper.Configure((intercom.HttpsProtocol ? "https://" : "http://") + intercom.Address, new NetworkCredential { UserName = intercom.Login, Password = intercom.Password }, serviceProvider);

                    // Keyed by the same full-name text that DownloadCardholdersAction writes as
                    // each device user's Name; that text is the only link from device users back
                    // to cardholders.
                    Dictionary<string, CardholderInfo> fromdbData = new Dictionary<string, CardholderInfo>();

                    var millenniumNet = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                    // Points the database service at this company's database before any query.
                    millenniumNet.ChangeDatabase(company.DatabaseName);

                    // The device request and the database read run at the same time; WhenAll waits
                    // for both and rethrows a failure from either into the catch below.
                    var responseTask = helper.GetUsersAsync(cancelTokenSource.Token);
                    var dbTask = Task.Run(async () =>
                    {
                        foreach (var item in await millenniumNet.Intercom2NCardholders_GetListAsync(null, intercom.ID, cancelTokenSource.Token).ConfigureAwait(false))
                        {
                            string fullName;
                            // E.g. last Last, middle M and first First give "Last, M. First";
                            // without a middle name, "Last, First".
                            if (String.IsNullOrWhiteSpace(item.MiddleName))
                                fullName = item.LastName + ", " + item.FirstName;
                            else fullName = $"{item.LastName}, {item.MiddleName}. {item.FirstName}";

                            // A second cardholder with the same full name is logged and dropped,
                            // and the one read first keeps the name.
                            if (fromdbData.ContainsKey(fullName))
                            {
                                logger.LogError($"Load users to device. First Name, Last Name duplicate found - \"{fullName}\". Intercom id={intercom.ID}, CompanyID={company.ID} failed.");
                            }
                            else
                            {
                                // Cardholders without a group are not cached, so FindUser and
                                // SendOpenFloorCommand treat them as unknown.
                                if (item.GroupID != null)
                                {
                                    fromdbData.Add(fullName, new CardholderInfo { ID = item.CardholderID, GroupID = (int)item.GroupID, Name = fullName });
                                }
                            }
                        }
                    }, cancelTokenSource.Token);

                    await Task.WhenAll(responseTask, dbTask);
                    var result = responseTask.Result;

                    if (result?.Success != true)
                    {
                        // The text is the device's error description, or "No response from device"
                        // when the result is null or not an ErrorResponse.
                        ModulesHolder.SendEvent(new HardwareEventMessage
                        {
                            CompanyID = company.ID,
                            HardwareTypeID = HardwareType.Intercom2N,
                            ObjectTypeID = ObjectType.Intercom2N,
                            ObjectID = intercom.ID,
                            ObjectName = intercom.Name,
                            Tenants = new List<int> { intercom.TenantID },
                            Time = DateTime.Now,
                            TimeOffset = (short)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes,
                            StateValueID = new EventStateValue.Intercom2N.DeviceStatus(EventStateValue.Intercom2N.DeviceStatus.ValueIDs.SoftwareApplicationDenied),
                            AdditionalInfo = (result as ErrorResponse)?.Error.Description ?? "No response from device",
                        });
                        // Attempts: called with 1, a failure makes it 2 and retries after 5 s; a
                        // second failure makes it 3 and stops. That is two tries in all, each
                        // sending its own event, and users keeps its previous value.
                        if (++Attempt < 3)
                        {
                            await Task.Delay(5000, cancelTokenSource.Token).ConfigureAwait(false);
                            await LoadUsers(Attempt).ConfigureAwait(false);
                        }
                        return;
                    }

                    Dictionary<Guid, CardholderInfo> tempUsers = new Dictionary<Guid, CardholderInfo>();
                    // Device entries map a user GUID to a name. A leading "##$$@@" is stripped
                    // before matching against database names, and device users with no matching
                    // cardholder are left out.
                    foreach (var item in ((UsersResponse)result).Result)
                    {
                        if (fromdbData.ContainsKey(item.Value.StartsWith("##$$@@") ? item.Value.Substring(6) : item.Value))
                        {
                            // A GUID already added is logged and the first match is kept.
                            if (tempUsers.ContainsKey(item.Key))
                            {
                                logger.LogError($"Load users from device. GUID duplicate found - {item.Key}. Intercom id={intercom.ID}, CompanyID={company.ID} failed.");
                            }
                            else
                            {
                                if (item.Value.StartsWith("##$$@@"))
                                {
                                    tempUsers.Add(item.Key, fromdbData[item.Value.Substring(6)]);
                                }
                                else
                                {
                                    tempUsers.Add(item.Key, fromdbData[item.Value]);
                                }
                            }
                        }
                    }

                    // The finished dictionary is swapped in under the lock, so readers never see
                    // one half built.
                    lock (lockObject)
                    {
                        users = tempUsers;
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                // Unlike the non-success path, an exception sends an event only when the last
                // attempt fails, carrying the exception message. Cancellation is caught above and
                // leaves the cache and events untouched.
                logger.LogError(ex, $"Intercom read configuration failed. Intercom id={intercom.ID}, CompanyID={company.ID} failed.");
                if (++Attempt < 3)
                {
                    // If this pause is cancelled, its exception leaves LoadUsers and goes to the
                    // caller.
                    await Task.Delay(5000, cancelTokenSource.Token).ConfigureAwait(false);
                    await LoadUsers(Attempt).ConfigureAwait(false);
                }
                else
                {
                    ModulesHolder.SendEvent(new HardwareEventMessage
                    {
                        CompanyID = company.ID,
                        HardwareTypeID = HardwareType.Intercom2N,
                        ObjectTypeID = ObjectType.Intercom2N,
                        ObjectID = intercom.ID,
                        ObjectName = intercom.Name,
                        Tenants = new List<int> { intercom.TenantID },
                        Time = DateTime.Now,
                        TimeOffset = (short)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes,
                        StateValueID = new EventStateValue.Intercom2N.DeviceStatus(EventStateValue.Intercom2N.DeviceStatus.ValueIDs.SoftwareApplicationDenied),
                        AdditionalInfo = ex.Message,
                    });
                }
            }
        }

        /// <summary>
        /// Получить первую строку лога
        /// </summary>
        async Task GetLogIDAsync()
        {
            try
            {
                using (var scope = serviceProvider.CreateScope())
                {
                    var helper = scope.ServiceProvider.GetRequiredService<I2NHelper>();
                    helper.Configure((intercom.HttpsProtocol ? "https://" : "http://") + intercom.Address, new NetworkCredential { UserName = intercom.Login, Password = intercom.Password }, serviceProvider);

                    // Subscribes without a prior ID, and the returned ID becomes LogID, the
                    // subscription ReadAndParceLogs pulls from.
                    var result = await helper.LogSubscribe(null, 3600, cancelTokenSource.Token).ConfigureAwait(false);
                    if (result?.Success != true)
                    {
                        ModulesHolder.SendEvent(new HardwareEventMessage
                        {
                            CompanyID = company.ID,
                            HardwareTypeID = HardwareType.Intercom2N,
                            ObjectTypeID = ObjectType.Intercom2N,
                            ObjectID = intercom.ID,
                            ObjectName = intercom.Name,
                            Tenants = new List<int> { intercom.TenantID },
                            Time = DateTime.Now,
                            TimeOffset = (short)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes,
                            StateValueID = new EventStateValue.Intercom2N.DeviceStatus(EventStateValue.Intercom2N.DeviceStatus.ValueIDs.SoftwareApplicationDenied),
                            AdditionalInfo = result is ErrorResponse errorResponse ? errorResponse.Error?.Description ?? String.Empty : String.Empty,
                        });
                        // On failure the event is sent and the method waits 60 s, so ReadLogs
                        // retries the subscription about once a minute.
                        await Task.Delay(60000, cancelTokenSource.Token).ConfigureAwait(false);
                        return;
                    }
                    // Set in memory first, so reading starts next pass even if saving to the
                    // database below throws; that failure is logged and followed by the 60 s
                    // pause.
                    intercom.LogID = ((LogSubscribeResponse)result).Result.ID;


                    var millenniumNet = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                    millenniumNet.ChangeDatabase(company.DatabaseName);
                    // Saves the new ID to the database.
                    await millenniumNet.Intercom2N_SetLogIDAsync(intercom.ID, intercom.LogID, cancelTokenSource.Token).ConfigureAwait(false);
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"Intercom logging subsribing failed. Intercom id={intercom.ID}, CompanyID={company.ID} failed.");
                await Task.Delay(60000, cancelTokenSource.Token).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Завершение очереди на формирование файла базы пользователей для устройства
        /// </summary>
        void timerCallback(Object? state)
        {
            // Starts the download and returns without awaiting the task; DownloadCardholdersAction
            // catches and reports its own errors.
            DownloadCardholdersAction();
        }

        /// <summary>
        /// Consecutive counted log-read failures. Only ReadAndParceLogs touches it, and the single
        /// ReadLogs loop calls that method one pass at a time.
        /// </summary>
        int LogReadErrorCount = 0;

        /// <summary>
        /// Формирование файла базы пользователей для устройства
        /// </summary>
        async Task DownloadCardholdersAction()
        {
            logger.LogInformation($"{this.GetFullName()} CompanyID={company.ID} Intercom ID={intercom.ID}");
            // The XML goes to a temp file that the finally block deletes whether the upload
            // succeeds, fails or is cancelled.
            String filename = Path.GetTempFileName();

            // Closes the debounce window before work starts, so a request arriving during this
            // download schedules a new one instead of being folded into this one.
            lock (lockObject)
            {
                DownloadAt = DateTime.MinValue;
                MaxDownloadAt = DateTime.MaxValue;
            }

            try
            {
                HashSet<string> buttonCardholders = new HashSet<string>();

                ModulesHolder.SendEvent(new HardwareEventMessage
                {
                    CompanyID = company.ID,
                    HardwareTypeID = HardwareType.Intercom2N,
                    ObjectTypeID = ObjectType.Intercom2N,
                    ObjectID = intercom.ID,
                    ObjectName = intercom.Name,
                    Tenants = new List<int> { intercom.TenantID },
                    Time = DateTime.Now,
                    TimeOffset = (short)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes,
                    StateValueID = new EventStateValue.Intercom2N.DownloadStatus(EventStateValue.Intercom2N.DownloadStatus.ValueIDs.Started),
                });

                int userCount = 0;
                int MaxCardholders = 0;

                using (var scope = serviceProvider.CreateScope())
                {
                    var liceneseCore = scope.ServiceProvider.GetRequiredService<ILicense>();
                    // When the license has no entry for this feature, MaxCardholders stays 0. The
                    // first cardholder then already raises TooManyUsers and the file holds no
                    // users.
                    liceneseCore.GetLicense(company.ID).LicenseFeatureLevel.TryGetValue(LicenseFeature.Intercom2NMaxUser, out MaxCardholders);

                    var helper = scope.ServiceProvider.GetRequiredService<I2NHelper>();
                    helper.Configure((intercom.HttpsProtocol ? "https://" : "http://") + intercom.Address, new NetworkCredential { UserName = intercom.Login, Password = intercom.Password }, serviceProvider);

                    // Reads the device's current users to keep button assignments. Names stored
                    // with the "##$$@@" prefix are collected without it, and cardholders written
                    // under such a name get a Buttons element; if the read fails, the file has no
                    // Buttons.
                    var usersBeforeResult = await helper.GetUsersAsync(cancelTokenSource.Token).ConfigureAwait(false);
                    if (usersBeforeResult?.Success == true)
                    {
                        foreach (var item in ((UsersResponse)usersBeforeResult).Result.Where(x => x.Value.StartsWith("##$$@@")))
                        {
                            if (cancelTokenSource.Token.IsCancellationRequested)
                            {
                                return;
                            }
                            // Entries with an empty GUID are ignored.
                            if (item.Key != Guid.Empty)
                            {
                                buttonCardholders.Add(item.Value.Substring(6));
                            }
                        }
                    }

                    // pbxData holds pbxList by reference, so extensions added in the loop below
                    // are already part of it when it is sent.
                    _2NPBX.Common.SynchronizeRequest pbxData = new _2NPBX.Common.SynchronizeRequest();
                    pbxData.CompanyName = company.Name;
                    List<ExtentionData> pbxList = new List<ExtentionData>();
                    pbxData.Extentions = pbxList;

                    var millenniumNet = scope.ServiceProvider.GetRequiredService<IMillenniumNet>();
                    millenniumNet.ChangeDatabase(company.DatabaseName);

                    using (var stream = new StreamWriter(filename, false, Encoding.UTF8))
                    using (XmlWriter writer = XmlWriter.Create(stream, new XmlWriterSettings { Indent = true, Encoding = Encoding.Default }))
                    {
                        // The declaration is written by hand and states UTF-8, the encoding of the
                        // StreamWriter underneath.
                        writer.WriteProcessingInstruction("xml", "version=\"1.0\" encoding=\"UTF-8\"");
                        writer.WriteStartElement("DeviceDatabase");

                        writer.WriteStartElement("Directory");

                        String PbxPasswordFormat = String.Empty;
                        var options = await millenniumNet.CustomerOptions_GetListAsync(GalleLin.Common.CustomerOption.Intercom2NPasswordFormat, cancelTokenSource.Token).ConfigureAwait(false);
                        
                        // Uses the first option's value as a password template; with no option the
                        // template is empty and the default password rule applies.
                        PbxPasswordFormat = options.FirstOrDefault()?.Value ?? String.Empty;

                        // Each row is a cardholder chosen by the database for this intercom; the
                        // loop checks for cancellation before each one.
                        foreach (var item in await millenniumNet.Intercom2N_GetCardholdersDownloadAsync(intercom.ID, cancelTokenSource.Token).ConfigureAwait(false))
                        {
                            if (cancelTokenSource.IsCancellationRequested)
                            {
                                return;
                            }

                            // E.g. with MaxCardholders 50, users 0 to 49 are written and the 51st
                            // raises TooManyUsers and ends the loop. The file is still closed and
                            // uploaded with those 50.
                            if (userCount + 1 > MaxCardholders)
                            {
                                ModulesHolder.SendEvent(new HardwareEventMessage
                                {
                                    CompanyID = company.ID,
                                    HardwareTypeID = HardwareType.Intercom2N,
                                    ObjectTypeID = ObjectType.Intercom2N,
                                    ObjectID = intercom.ID,
                                    ObjectName = intercom.Name,
                                    Tenants = new List<int> { intercom.TenantID },
                                    Time = DateTime.Now,
                                    TimeOffset = (short)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes,
                                    StateValueID = new EventStateValue.Intercom2N.DownloadStatus(EventStateValue.Intercom2N.DownloadStatus.ValueIDs.TooManyUsers),
                                    AdditionalInfo = $" Too many users in intercom. You are allowed {MaxCardholders} cardholders",
                                });
                                logger.LogError($"Download intercom license violation with id={intercom.ID}, CompanyID={company.ID} failed.");
                                break;
                            }
                            writer.WriteStartElement("User");

                            // At numbers users from 0 in write order.
                            writer.WriteAttributeString("At", userCount.ToString());
                            userCount++;

                            String middleName = item.MiddleName;
                            String email = item.CompanyEmail;

                            // Same name rule as LoadUsers; changing it in only one place breaks
                            // matching device users back to cardholders.
                            string fullName;
                            if (String.IsNullOrWhiteSpace(middleName))
                                fullName = item.LastName + ", " + item.FirstName;
                            else fullName = $"{item.LastName}, {middleName}. {item.FirstName}";

                            writer.WriteStartElement("Name");
                            writer.WriteString(fullName);
                            writer.WriteEndElement();

                            writer.WriteStartElement("TreePath");
                            writer.WriteString("/");
                            writer.WriteEndElement();

                            if (buttonCardholders.Contains(fullName))
                            {
                                writer.WriteStartElement("Buttons");
                                writer.WriteString("1");
                                writer.WriteEndElement();
                            }

                            if (!String.IsNullOrWhiteSpace(item.Phone))
                            {
                                // The phone becomes the peer of the first calling position, At 0.
                                writer.WriteStartElement("Calling");

                                writer.WriteStartElement("Position");
                                writer.WriteAttributeString("At", "0");
                                writer.WriteStartElement("Peer");
                                writer.WriteString(item.Phone);
                                writer.WriteEndElement();
                                writer.WriteEndElement();

                                writer.WriteEndElement();
                            }

                            if (!String.IsNullOrWhiteSpace(item.PIN))
                            {
                                writer.WriteStartElement("Access");

                                writer.WriteStartElement("Pin");
                                writer.WriteString(item.PIN);
                                writer.WriteEndElement();

                                writer.WriteEndElement();
                            }

                            if (!String.IsNullOrWhiteSpace(email))
                            {
                                writer.WriteStartElement("Email");
                                writer.WriteString(email);
                                writer.WriteEndElement();
                            }

                            // Photos are written only when an image folder is set and the
                            // cardholder has a photo file; a photo that fails to convert is left
                            // out.
                            if (String.IsNullOrEmpty(CardholderImagesPath) == false && String.IsNullOrWhiteSpace(item.Photo) == false)
                            {
                                String photo = ConvertImage(item.Photo);
                                if (String.IsNullOrWhiteSpace(photo) == false)
                                {
                                    writer.WriteStartElement("Photo");
                                    writer.WriteString(photo);
                                    writer.WriteEndElement();
                                }
                            }

                            // Closes the User element; the PBX data built below does not go into
                            // the XML.
                            writer.WriteEndElement();

                            // The converted license plate number serves as the PBX extension; a
                            // value of 0 or less adds no extension.
                            Int64 LicensePlateNo = Converter.ToInt64(item.LicensePlateNo);
                            if (LicensePlateNo > 0)
                            {
                                var firstName = item.FirstName;
                                var lastName = item.LastName;
                                String password;
                                // E.g. template "{FirstName}-{Phone}" with first name First and
                                // plate 1234 gives "First-1234". With no template, the same
                                // cardholder with last name Last gets "FirstLast_1234".
                                if (String.IsNullOrWhiteSpace(PbxPasswordFormat))
                                    password = $"{firstName}{lastName}_{LicensePlateNo}";
                                else password = PbxPasswordFormat.Replace("{FirstName}", firstName)
                                                                 .Replace("{LastName}", lastName)
                                                                 .Replace("{Phone}", LicensePlateNo.ToString());

                                pbxList.Add(new ExtentionData
                                {
                                    Extension = LicensePlateNo,
                                    Name = fullName,
                                    Secret = password,
                                    FollowMeList = item.FollowMeList == null ? String.Empty : String.Join<int>('-', Converter.StringToArrayOfInt(item.FollowMeList.Replace('-', ',')))
                                });
                            }
                        }
                        // Closes Directory and DeviceDatabase; the writer and stream are flushed
                        // and closed so the file is complete before the upload reads it.
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                        writer.Flush();
                        writer.Close();
                        stream.Flush();
                        stream.Close();
                    }

                    // A cancel during writing skips the upload, and the finally block still
                    // deletes the file.
                    if (cancelTokenSource.IsCancellationRequested)
                    {
                        return;
                    }

                    var result = await helper.UpdateCardholderConfiguration(filename, intercom.ID, cancelTokenSource.Token).ConfigureAwait(false);
                    // Only an Available result counts as success. It records the download date,
                    // reports Ok and reloads the user cache so the GUIDs match the new directory.
                    if (result.IsAvailable == ResponseResult.ResponseAvailability.Available)
                    {
                        await millenniumNet.Intercom2N_UpdateDownloadDateAsync(intercom.ID, DateTime.Now, cancelTokenSource.Token).ConfigureAwait(false);
                        ModulesHolder.SendEvent(new HardwareEventMessage
                        {
                            CompanyID = company.ID,
                            HardwareTypeID = HardwareType.Intercom2N,
                            ObjectTypeID = ObjectType.Intercom2N,
                            ObjectID = intercom.ID,
                            ObjectName = intercom.Name,
                            Tenants = new List<int> { intercom.TenantID },
                            Time = DateTime.Now,
                            TimeOffset = (short)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes,
                            StateValueID = new EventStateValue.Intercom2N.DownloadStatus(EventStateValue.Intercom2N.DownloadStatus.ValueIDs.Ok),
                        });

                        await LoadUsers(1).ConfigureAwait(false);
                    }
                    else
                    {
                        ModulesHolder.SendEvent(new HardwareEventMessage
                        {
                            CompanyID = company.ID,
                            HardwareTypeID = HardwareType.Intercom2N,
                            ObjectTypeID = ObjectType.Intercom2N,
                            ObjectID = intercom.ID,
                            ObjectName = intercom.Name,
                            Tenants = new List<int> { intercom.TenantID },
                            Time = DateTime.Now,
                            TimeOffset = (short)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes,
                            StateValueID = new EventStateValue.Intercom2N.DownloadStatus(EventStateValue.Intercom2N.DownloadStatus.ValueIDs.Failed),
                        });
                        // A failed upload is reported and logged with its error text; the user
                        // cache keeps its previous contents.
                        logger.LogError($"Download intercom with id={intercom.ID}, CompanyID={company.ID} failed.\r\n{result.ErrorText}");
                    }


                    // PBX sync runs after the upload whatever its outcome, but only when the proxy
                    // configuration turns it on.
                    var pbxConfig = scope.ServiceProvider.GetRequiredService<Intercom2NProxyServerConfig>();
                    if (pbxConfig.UsePBXServer)
                    {
                        // With no extensions collected, a PBXNoData event is sent instead of
                        // calling the server.
                        if (pbxList.Count > 0)
                        {
                            try
                            {
                                int updated = 0;
                                // The count the PBX send returns is reported as the event's only
                                // format argument.
                                updated = await scope.ServiceProvider.GetRequiredService<ISendDataToPBX>().Send(pbxConfig.PBXServer, pbxData, cancelTokenSource.Token).ConfigureAwait(false);

                                ModulesHolder.SendEvent(new HardwareEventMessage
                                {
                                    CompanyID = company.ID,
                                    HardwareTypeID = HardwareType.Intercom2N,
                                    ObjectTypeID = ObjectType.Intercom2N,
                                    ObjectID = intercom.ID,
                                    ObjectName = intercom.Name,
                                    Tenants = new List<int> { intercom.TenantID },
                                    Time = DateTime.Now,
                                    TimeOffset = (short)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes,
                                    StateValueID = new EventStateValue.Intercom2N.DownloadStatus(EventStateValue.Intercom2N.DownloadStatus.ValueIDs.PBXSyncOK),
                                    FormatArgs = new string[] { $"{updated}" },
                                });
                            }
                            catch (Exception ex)
                            {
                                // A PBX failure is logged and reported on its own and does not
                                // change the upload's reported outcome.
                                logger.LogError(ex, $"Intercom id={intercom.ID}, CompanyID={company.ID}. PBX synchronization failed");
                                ModulesHolder.SendEvent(new HardwareEventMessage
                                {
                                    CompanyID = company.ID,
                                    HardwareTypeID = HardwareType.Intercom2N,
                                    ObjectTypeID = ObjectType.Intercom2N,
                                    ObjectID = intercom.ID,
                                    ObjectName = intercom.Name,
                                    Tenants = new List<int> { intercom.TenantID },
                                    Time = DateTime.Now,
                                    TimeOffset = (short)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes,
                                    StateValueID = new EventStateValue.Intercom2N.DownloadStatus(EventStateValue.Intercom2N.DownloadStatus.ValueIDs.PBXSyncError),
                                });
                            }
                        }
                        else
                        {
                            ModulesHolder.SendEvent(new HardwareEventMessage
                            {
                                CompanyID = company.ID,
                                HardwareTypeID = HardwareType.Intercom2N,
                                ObjectTypeID = ObjectType.Intercom2N,
                                ObjectID = intercom.ID,
                                ObjectName = intercom.Name,
                                Tenants = new List<int> { intercom.TenantID },
                                Time = DateTime.Now,
                                TimeOffset = (short)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes,
                                StateValueID = new EventStateValue.Intercom2N.DownloadStatus(EventStateValue.Intercom2N.DownloadStatus.ValueIDs.PBXNoData),
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception that reaches here, cancellation included, is reported as Failed
                // with the exception message.
                ModulesHolder.SendEvent(new HardwareEventMessage
                {
                    CompanyID = company.ID,
                    HardwareTypeID = HardwareType.Intercom2N,
                    ObjectTypeID = ObjectType.Intercom2N,
                    ObjectID = intercom.ID,
                    ObjectName = intercom.Name ?? String.Empty,
                    Tenants = new List<int> { intercom.TenantID },
                    Time = DateTime.Now,
                    TimeOffset = (short)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes,
                    StateValueID = new EventStateValue.Intercom2N.DownloadStatus(EventStateValue.Intercom2N.DownloadStatus.ValueIDs.Failed),
                    AdditionalInfo = ex.Message,
                });
                logger.LogError(ex, $"Download intercom with id={intercom.ID}, CompanyID={company.ID} failed.");
            }
            finally
            {
                // Runs in every case, including the early returns on cancellation.
                filesHelper.DeleteFile(filename, false);
            }
        }


        /// <summary>
        /// Конвертация изображения
        /// </summary>
        private String ConvertImage(String filename)
        {
            String result = String.Empty;

            // filename is relative to the images folder.
            String fullImagePath = Path.Combine(CardholderImagesPath, filename);
            // A missing file yields the empty string, and no Photo element is written.
            if (File.Exists(fullImagePath))
            {
                try
                {
                    SKSamplingOptions samplingOptions = new SKSamplingOptions(SKFilterMode.Linear, SKMipmapMode.Linear);

                    // Scales to exactly 128 by 128 whatever the aspect ratio, with linear
                    // filtering and mipmaps, then encodes as JPEG at quality 90.
                    using (var loadedBitmap = SKBitmap.Decode(fullImagePath))
                    using (var scaledBitmap = loadedBitmap.Resize(new SKImageInfo(128, 128), samplingOptions))
                    using (var jpegData = scaledBitmap.Encode(SKEncodedImageFormat.Jpeg, 90))
                    {
                        // Returned as a data URI, the form written into the Photo element.
                        return "data:image/jpeg;base64," + Convert.ToBase64String(jpegData.ToArray());
                    }

                }
                catch { }

            }

            // Any failure while decoding, scaling or encoding is swallowed and yields the empty
            // string.
            return result;
        }

        /// <summary>
        /// Запрос на обновление конфигурации
        /// </summary>
        public void DownloadCardholders()
        {
            lock (lockObject)
            {
                logger.LogInformation($"Customer ID:{company.ID} Intercom: {intercom.ID}. Cardholder downloads command received");

                // Trace: a first request at 0 s schedules 20 s and opens a window ending at 120 s.
                // A request at 10 s moves it to 30 s, and one at 110 s would give 130 s but is
                // clamped to 120 s. When the download starts, the window is reset.
                var next = DateTime.Now.AddSeconds(delay);
                DownloadAt = next;

                // The first request of a burst sets the upper bound; it needs no clamp because 20
                // s is always before 120 s.
                if (MaxDownloadAt == DateTime.MaxValue)
                {
                    MaxDownloadAt = DateTime.Now.AddSeconds(maxDelay);
                }
                else if (DownloadAt > MaxDownloadAt)
                {
                    DownloadAt = MaxDownloadAt;
                }

                var delta = DownloadAt - DateTime.Now;
                int waitMsec;
                // When the clamp leaves the moment at or before now, the timer fires after 10 ms
                // instead of getting zero or a negative wait.
                if (delta > TimeSpan.Zero)
                {
                    waitMsec = (int)delta.TotalMilliseconds;
                }
                else
                {
                    waitMsec = 10;
                }

                try
                {
                    // A period of -1 makes the timer one-shot, and re-arming replaces the previous
                    // due time. Exceptions, such as on a disposed timer, are swallowed.
                    timer.Change(waitMsec, -1);
                }
                catch { }
            }
        }

        #region IDispose implementation

        /// <summary>
        /// IDisposable
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        bool isDisposed = false;

        /// <summary>
        /// Освободить ресурсы
        /// </summary>
        protected void Dispose(bool disposing)
        {
            // Only the disposing path releases anything; a call from the finalizer just marks the
            // object disposed.
            if (!isDisposed)
            {
                if (disposing)
                {
                    // Cancels before disposing the source, so a running loop or download sees the
                    // cancellation.
                    cancelTokenSource?.Cancel();
                    // Disarms the timer before disposing it, so no download starts during
                    // teardown.
                    timer.Change(-1, -1);
                    cancelTokenSource?.Dispose();
                    timer.Dispose();
                }
            }
            // Set on both paths, so a second Dispose does nothing.
            isDisposed = true;
        }

        /// <summary>
        /// Освободить ресурсы
        /// </summary>
        ~IntercomAction()
        {
            // Runs only if Dispose was never called, since Dispose suppresses finalization.
            Dispose(false);
        }

        #endregion

        /// <summary>
        /// Cached match of a device user to a database cardholder: the cardholder ID, the access
        /// group that SendOpenFloorCommand activates, and the full name FindUser returns.
        /// </summary>
        class CardholderInfo
        {
            public int ID { get; set; }
            public int GroupID { get; set; }
            public string Name { get; set; } = string.Empty;
        }
    }
}
