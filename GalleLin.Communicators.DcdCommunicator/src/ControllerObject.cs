/*
 * Runs one controller site: SetConfigure fills the configuration and creates helper objects, Start
 * launches a background polling loop, and Stop cancels that loop and reports the site offline.
 * Each polling cycle announces the host to the controller, sends site events and the device map,
 * queues update commands, starts a clock-sync loop and then keeps requesting event history for the
 * history translator. SendCommandMessage picks a handler object and a priority for each command,
 * runs it through the shared priority queue and reports the outcome as an event. Full, incremental
 * and firmware downloads stop polling and restart it afterwards, and SetState turns state changes
 * into communication-status events.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using GalleLin.Common;
using GalleLin.Common.DCD;
using GalleLin.Communicators.DcdCommunicator.Driver;
using GalleLin.ServerCommon;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.Communicators.DcdCommunicator.Interfaces;

namespace GalleLin.Communicators.DcdCommunicator
{
    internal partial class ControllerObject
    {
        /// <summary>
        /// Every helper built here receives this instance, and the SQL access and device map are
        /// shared from the communicator singleton.
        /// </summary>
        public ControllerObject()
        {
            State = StateEnum.Unknown;
            controllerChannell = new ControllerChannell(this);
            sqlAccess = DcdCommunicator.Instance.SqlAccess;
            deviceMap = DcdCommunicator.Instance.DeviceMap;
            historyTranslator = new HistoryTranslator(this);
            boardState = new BoardStates(this, deviceMap);
            EcuMap = new EcuMap(this);
            logger = DCDSettings.Default.ServiceProvider.GetRequiredService<ILogger<ControllerObject>>();
        }
        public DebugLogger DebugLogger { get; private set; }

        /// <summary>
        /// Applies one site row to Config and can run again on a live object. NeedUpdateAll is set
        /// only when the site is not online, and a site disabled while online is reported offline
        /// first. State is then reset to Unknown without an event, so the next SetState to any
        /// other state takes effect. Helper objects are created only while siteObject is still
        /// null.
        /// </summary>
        public async Task SetConfigure(DCDSite dataRow)
        {
            Config.OwnerName = DcdCommunicator.Instance.OwnerID;
            Config.NeedUpdateAll = !IsOnline;
            Config.Enabled = dataRow.OnLine;
            if (!Config.Enabled && IsOnline) await SetState(StateEnum.Offline);

            State = StateEnum.Unknown;
            Config.Name = dataRow.Name;
            DebugLogger = new DebugLogger(this);
            HistoryTranslator translator = new HistoryTranslator(this);

            Config.Address = (ushort)dataRow.Address;
            // Anti-passback counts as enabled only for mode values above 1.
            Config.EnabledAntipassback = (int)(dataRow.AntiPassbackMode) > 1;
            Config.DayLightSavingEnabled = dataRow.DayLightSavingEnabled;
            string timeZoneID = dataRow.TimeZoneID;
            Config.timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(timeZoneID);
            // With daylight saving off, the zone is rebuilt from its base offset with no
            // adjustment rules, so conversions and GetTimeOffset use the standard offset all year.
            if (!Config.DayLightSavingEnabled)
                Config.timeZoneInfo = TimeZoneInfo.CreateCustomTimeZone(
                Config.timeZoneInfo.Id, Config.timeZoneInfo.BaseUtcOffset, Config.timeZoneInfo.DisplayName, Config.timeZoneInfo.StandardName);

            Config.TenantID = dataRow.TenantID;
            Config.IpAddress = dataRow.IPAddress;
            Config.IpPort = dataRow.IPPort;
            Config.ControllerToHost = dataRow.ControllerToHost;
            Config.UseEncryption = dataRow.UseEncryption;
            Config.EncryptionKey = Config.UseEncryption ? dataRow.EncryptionKey : string.Empty;


            // siteObject is assigned last, so this block runs once per instance and later calls
            // only refresh Config.
            if (siteObject == null)
            {
                HolidayMap = new HolidayObject(this);
                TimePeriodsMap = new TimePeriodsMapObject(this);

                // Holiday and time-period data are initialised only for enabled sites, but the
                // objects exist either way so Stop and the command paths can reach them.
                if (Config.Enabled)
                {
                    HolidayMap.Init();
                    TimePeriodsMap.Init();
                }

                DownloadManager = new CardDownloadManager();

                // The setting chooses between two cardholder and access-level implementations that
                // share the interfaces used by the download paths.
                if (DCDSettings.Default.DisableNewCardholderDownload)
                {
                    Cardholder = new CardholderObject(this);
                    AccessLevelMap = new AccessLevelMap(this);
                }
                else
                {
                    Cardholder = new CardholderObjectEx(this);
                    AccessLevelMap = new AccessLevelMapEx(this);
                }
                await AccessLevelMap.Init();
                siteObject = new SiteObject(this);
            }
        }

        public StateEnum State { get; private set; }

        public DateTime GetSuccessCardDownloadTime(bool allBoard)
        {
            return boardState.GetSuccessCardDownloadTime(allBoard);
        }

        public DateTime GetSuccessCardDownloadTime(int address)
        {
            return boardState.GetSuccessCardDownloadTime(address);
        }

        public void SetSuccessCardDownloadTime(DateTime downloadTime, bool synhronized, IEnumerable<OnlineState> onlineMap)
        {
            boardState.SetSuccessDownloadTime(downloadTime, synhronized, onlineMap);
        }

        /// <summary>
        /// Registers the command with the download manager, picks the object that handles its
        /// ObjectType and runs it in the priority queue at the priority from GetCommandPriority.
        /// Success sends a Completed event; each exception type becomes a Failed event with its own
        /// message, and only unexpected ones are logged. An unrecognised ObjectType returns at
        /// once.
        /// </summary>
        public async Task SendCommandMessage(CommandMessageID cmnd)
        {
            DCDObject dcdObject = null;
            CommandMessageEx cmndEx = new CommandMessageEx(cmnd, this);
            DownloadManager.Add(cmndEx);
            try
            {
                switch (cmnd.ObjectType)
                {
                    case ObjectType.DCDSite:
                        // Site commands with a numeric CommandID of 4 or less stop polling first,
                        // unless they carry ColdReset, which FullDownload handles while polling
                        // keeps running.
                        if ((int)cmnd.CommandID <= 4 && !cmnd.AdditionalParameters.ContainsKey(CommandMessage.AdditionalParametersEnum.ColdReset))
                            await StopPolling();
                        dcdObject = siteObject;
                        break;
                    case ObjectType.DCDDoor:
                        dcdObject = new DoorObject(this);
                        break;
                    case ObjectType.DCDRcd:
                    case ObjectType.CardReaderDevice:
                        dcdObject = new RCDObject(this);
                        break;
                    case ObjectType.DCDElevator:
                        dcdObject = new ElevatorObject(this);
                        break;
                    case ObjectType.DCDFloor:
                        dcdObject = new FloorObject(this);
                        break;
                    case ObjectType.DCDEcd:
                        dcdObject = new ElevatorControlObject(this);
                        break;
                    case ObjectType.AccessLevel:
                        // Access levels, cardholders, time periods, holidays and the site reuse
                        // the objects created in SetConfigure; every other type gets a new handler
                        // for each command.
                        dcdObject = AccessLevelMap as DCDObject;
                        break;
                    case ObjectType.Cardholder:
                        dcdObject = Cardholder as DCDObject;
                        break;
                    case ObjectType.CardFormat:
                        dcdObject = new CardFormatObject(this);
                        break;
                    case ObjectType.TimePeriod:
                        dcdObject = TimePeriodsMap;
                        break;
                    case ObjectType.Holiday:
                        dcdObject = HolidayMap;
                        break;
                    case ObjectType.DCDDoorAlarm:
                        dcdObject = new DoorAlarmObject(this);
                        break;
                    case ObjectType.DCDElevatorAlarm:
                        dcdObject = new ElevatorAlarmObject(this);
                        break;
                    default:
                        return;
                }
                CommandMessageEx.PriorityEnum priority = GetCommandPriority(cmnd);
                cmndEx.Priority = priority;

                try
                {
                    await sinhronize.Execute(priority, dcdObject, cmndEx);
                    cmndEx.CheckOnlineStatus(false);
                    await cmndEx.SendEvent(HardwareEventMessage.EventType.Completed, cmndEx.eventMessage.AdditionalInfo);
                }
                catch (AggregateException)
                {
                    await cmndEx.SendEvent(HardwareEventMessage.EventType.Failed, "Command Canceled");
                }
                catch (OperationCanceledException)
                {
                    await cmndEx.SendEvent(HardwareEventMessage.EventType.Failed, "Command Canceled");
                }
                catch (ControllerObjectOffline)
                {
                    await cmndEx.SendEvent(HardwareEventMessage.EventType.Failed, $"DCD Site {Config.Name} is offline");
                }
                catch (DCDObjectException e)
                {
                    await cmndEx.SendEvent(HardwareEventMessage.EventType.Failed, e.Message);
                }
                catch (Exception e)
                {
                    await cmndEx.SendEvent(HardwareEventMessage.EventType.Failed, e.Message);
                    logger.LogError(e, "ControllerObject.SendCommandMessage unhandled exeption for {0}", cmnd.ToString());
                }
                // The inner catches do not rethrow, so removal follows every handled outcome; the
                // outer catch only logs.
                DownloadManager.Remove(cmndEx);
            }
            catch (Exception e)
            {
                logger.LogError(e, "ControllerObject.SendCommandMessage unhandled exeption for {0}", cmnd.ToString());
            }
        }


        /// <summary>
        /// For an enabled site the polling task is stored without being awaited, so Start returns
        /// while polling runs. A disabled site instead gets an Offline status written to the
        /// database and its devices marked offline; a database error in the first step is logged
        /// and does not stop the second.
        /// </summary>
        public async Task Start()
        {
            if (Config.Enabled)
                PollingTask = DoPolling();
            else
            {
                try
                {
                    var state = new Common.EventStateValue.DCDSite.CommunicationStatus(Common.EventStateValue.DCDSite.CommunicationStatus.ValueIDs.Offline);
                    await sqlAccess.ObjectStatus_UpdateAsync(ID, state.StateID, ObjectType.DCDSite,
                        Convert.ToInt16(state.ValueID), null, null, default);
                }
                catch (Exception e)
                {
                    logger.LogError(e, "ControllerObject.Start() unhandled exeption");
                }
                await setAllDeviceOffine();
            }
        }

        /// <summary>
        /// Turns off the refresh timers, cancels and awaits polling, then frees the channel. State
        /// is forced to Unknown before SetState(Offline), so the Offline event is sent but the
        /// device-offline update inside SetState is skipped; a site already in Unknown sends
        /// nothing.
        /// </summary>
        public async Task Stop()
        {
            HolidayMap.RefreshTimer.Off();
            Cardholder.RefreshTimer.Off();
            await StopPolling();
            if (State != StateEnum.Unknown)
            {
                State = StateEnum.Unknown;
                await SetState(StateEnum.Offline);
            }
            historyTranslator.Stop();
            ChannelObject.ChannelFactory.FreeChannel(this);
        }

        /// <summary>
        /// Wakes UpdateDateTime to send the time; passing true also makes it resynchronise the
        /// holiday and cardholder refresh timers after the send.
        /// </summary>
        public void SetDateTime(bool bSinhronize)
        {
            needRefresh = bSinhronize;
            needUpdateTime.Set();
        }

        public TimePeriodsMapObject TimePeriodsMap { get; private set; }
        public HolidayObject HolidayMap { get; private set; }
        public CardDownloadManager DownloadManager { get; private set; }
        public ICardholderObject Cardholder { get; private set; }
        public IAccessLevelMap AccessLevelMap { get; private set; }

        public bool IsDeviceOnline(int ObjectID, ObjectType TypeID)
        {
            return boardState.IsDeviceOnline(ObjectID, TypeID);
        }

        public IEnumerable<OnlineState> DeviceOnlineEnumerator()
        {
            return boardState.DeviceOnlineEnumerator();
        }

        public void SetDeviceOnline(int Address, bool isOnline)
        {
            boardState.SetDeviceOnline(Address, isOnline, true);
        }

        public void SetDeviceVersion(int Address, string Vers)
        {
            boardState.SetDeviceVersion(Address, Vers);
        }

        public int CompareDeviceVersion(int Address, string Vers)
        {
            return boardState.CompareDeviceVersion(Address, Vers);
        }

        public string GetDeviceVersion(int Address)
        {
            return boardState.GetDeviceVersion(Address);
        }

        public bool IsOnline { get { return State == StateEnum.Online; } }

        /// <summary>
        /// Parses Digits ASCII characters starting at offset as one hexadecimal number, for example
        /// the bytes "1F" give 31; a non-hex character makes Convert throw.
        /// </summary>
        public static int ReadDigits(byte[] buffer, int offset, int Digits)
        {
            return Convert.ToInt32(Encoding.ASCII.GetString(buffer, offset, Digits), 16);
        }


        /// <summary>
        /// Sends the image as a series of FIRMWARESETUP chunks followed by a terminator packet. The
        /// chunk size is 1024 for address 127 and the mesh buffer setting for other addresses. An
        /// image starting with ";S" sent to address 127, or with ";D" sent to an address up to 99,
        /// uses the mesh setting, and the ";S" case is addressed to device 128. Any other image
        /// must start with 'S' or the method throws.
        /// </summary>
        public async Task FirmwareDownload(CommandMessageEx cmndMsg, byte Address, byte[] firmware)
        {
            FIRMWARESETUP cmnd = new FIRMWARESETUP();
            cmnd.wSiteNumber = Config.Address;
            cmnd.bDeviceNumber = Address;

            uint bufsize = (Address == 127) ? 1024 : DCDSettings.Default.MeshFirmwareBufferSize;

            // An older main board limits chunks to 40 bytes, but the ";S" and ";D" cases below
            // override that.
            if (CompareDeviceVersion(127, "2A") < 0)
                bufsize = 40;

            if (firmware[0] == ';' && firmware[1] == 'S' && Address == 127)
            {
                bufsize = DCDSettings.Default.MeshFirmwareBufferSize;
                cmnd.bDeviceNumber = 128;
            }
            else
                if (firmware[0] == ';' && firmware[1] == 'D' && Address <= 99)
                    bufsize = DCDSettings.Default.MeshFirmwareBufferSize;
                else
                    if (firmware[0] == 'S')
                    {
                        // Characters up to the first byte below '0', such as a line break, form
                        // the header record.
                        string firmwareID = string.Join("", firmware.TakeWhile(i => i >= '0').Select(i => (char)i));
                        if (firmwareID.StartsWith("S0070000"))
                        {
                            // Two hex pairs give the two-letter type and the next pair the high
                            // version; for example "4142" then "05" gives "AB" and 5, compared
                            // below as "AB.005". A device already reporting that version is
                            // skipped with only a Starting event.
                            string srecEcuType = string.Join("",
                                (char)int.Parse(firmwareID.Substring(8, 2), NumberStyles.HexNumber),
                                (char)int.Parse(firmwareID.Substring(10, 2), NumberStyles.HexNumber));
                            int srecEcuVersionH = int.Parse(firmwareID.Substring(12, 2), NumberStyles.HexNumber);
                            int srecEcuVersionL = int.Parse(firmwareID.Substring(14, 2), NumberStyles.HexNumber);

                            if (GetDeviceVersion(Address) == string.Format("{0}.{1:D3}", srecEcuType, srecEcuVersionH))
                            {
                                await cmndMsg.SendEvent(HardwareEventMessage.EventType.Starting);
                                cmndMsg.AdditionalInfo.Append(LogLevel.Debug, "Skipped");
                                return;
                            }
                        }
                    }
                    else
                        throw new DCDObjectException("The firmware is incorrect");

            cmnd.achData = new byte[bufsize];
            // Reset so that it is set again only after this transfer's first chunk has gone out.
            firmwareDownloadStarted.Reset();
            long sendProgress = 0;
            for (cmnd.offset = 0; cmnd.offset < firmware.Length; cmnd.offset += bufsize)
            {
                // Integer division gives steps of ten: offset 2500 of 10000 yields 25000/10000 =
                // 2, times 10 = 20%. A progress event is cloned only when the step rises, so each
                // tens value is reported once and 0% never is.
                long progress = cmnd.offset * 10 / firmware.Length * 10;
                if (progress > sendProgress)
                {
                    sendProgress = progress;
                    HardwareEventMessage progressEvent = cmndMsg.eventMessage.Clone();
                    progressEvent.AdditionalInfo = sendProgress + "%";
                    progressEvent.Time = DateTime.Now;
                    progressEvent.SendEvent();
                }
                // The last chunk is usually shorter and gets a buffer of exactly its size; 2500
                // bytes at 1024 per chunk go out as 1024, 1024 and 452.
                long size = Math.Min(firmware.Length - cmnd.offset, bufsize);
                if (size != cmnd.achData.Length)
                    cmnd.achData = new byte[size];
                Array.Copy(firmware, cmnd.offset, cmnd.achData, 0, size);
                await cmndMsg.SendPacket(cmnd, cmndMsg.Priority);
                firmwareDownloadStarted.Set();
            }
            // An offset of 0xffffff with no data closes the transfer after all chunks.
            cmnd.offset = 0xffffff;
            cmnd.achData = new byte[] { };
            await cmndMsg.SendPacket(cmnd, cmndMsg.Priority);
            cmndMsg.AdditionalInfo.Append(LogLevel.Debug, "100%");
        }

        /// <summary>
        /// For an enabled site it restarts polling, refreshes this site's device map from the
        /// database, switches the cardholder refresh timer on from now and asks for a clock update.
        /// For a disabled site polling stays stopped and the channel is detached and released.
        /// </summary>
        public async Task IncremantalDownload()
        {
            await StopPolling();
            if (Config.Enabled)
            {
                PollingTask = DoPolling();
                await deviceMap.Update(ID, ObjectType.DCDSite);
                await Cardholder.RefreshTimer.On(DateTime.Now);

                SetDateTime(false);
            }
            else
            {
                controllerChannell.Channel = null;
                ChannelObject.ChannelFactory.FreeChannel(this);
            }
        }


        /// <summary>
        /// Downloads each object category in turn; with ColdReset it leaves polling running and
        /// only sends an enable packet. Each category has its own try, so one failure does not stop
        /// the rest. Messages collect in AdditionalInfo, and a single exception carrying them all
        /// is thrown after the device map is refreshed.
        /// </summary>
        public async Task FullDownload(CommandMessageEx cmndMsg)
        {
            bool coldReset = cmndMsg.AdditionalParameters.ContainsKey(CommandMessage.AdditionalParametersEnum.ColdReset);

            if (!coldReset)
                await StopPolling();

            if (Config.Enabled)
            {
                // Cleared before polling restarts, so the first polling cycle does not queue
                // UpdateAll on top of this download.
                Config.NeedUpdateAll = false;
                if (!coldReset)
                {
                    PollingTask = DoPolling();
                    // DelayCommands holds the update commands queued by UpdateAll; clearing it
                    // keeps them from running after this download.
                    DelayCommands.Clear();
                }


                cmndMsg.ObjectID = 0;
                // DoPolling replaces cancellationTokenSource before its first await, so this is
                // the token of the run just started; with ColdReset it is the current run's token.
                cmndMsg.cancellationToken = cancellationTokenSource.Token;
                bool failed = false;

                SetDateTime(false);
                if (!coldReset)
                {
                    try
                    {
                        await HolidayMap.FullDownload(cmndMsg);
                    }
                    catch (Exception e)
                    {
                        failed = true;
                        cmndMsg.AdditionalInfo.Append(LogLevel.Error, e.Message);
                    }

                    try
                    {
                        await TimePeriodsMap.FullDownload(cmndMsg);
                    }
                    catch (Exception e)
                    {
                        failed = true;
                        cmndMsg.AdditionalInfo.Append(LogLevel.Error, e.Message);
                    }

                    try
                    {
                        var doorObject = new DoorObject(this);
                        await doorObject.FullDownload(cmndMsg);
                    }
                    catch (Exception e)
                    {
                        failed = true;
                        cmndMsg.AdditionalInfo.Append(LogLevel.Error, e.Message);
                    }

                    try
                    {
                        var rcdObject = new RCDObject(this);
                        await rcdObject.FullDownload(cmndMsg);
                    }
                    catch (Exception e)
                    {
                        failed = true;
                        cmndMsg.AdditionalInfo.Append(LogLevel.Error, e.Message);
                    }

                    try
                    {
                        var elevatorObject = new ElevatorObject(this);
                        await elevatorObject.FullDownload(cmndMsg);
                    }
                    catch (Exception e)
                    {
                        failed = true;
                        cmndMsg.AdditionalInfo.Append(LogLevel.Error, e.Message);
                    }

                    try
                    {
                        var floorObject = new FloorObject(this);
                        await floorObject.FullDownload(cmndMsg);
                    }
                    catch (Exception e)
                    {
                        failed = true;
                        cmndMsg.AdditionalInfo.Append(LogLevel.Error, e.Message);
                    }

                    try
                    {
                        var elevatorControlObject = new ElevatorControlObject(this);
                        await elevatorControlObject.FullDownload(cmndMsg);
                    }
                    catch (Exception e)
                    {
                        failed = true;
                        cmndMsg.AdditionalInfo.Append(LogLevel.Error, e.Message);
                    }
                    try
                    {
                        // Access levels and cardholders share one try, so a failed access-level
                        // download also skips the cardholders.
                        await AccessLevelMap.FullDownload(cmndMsg);
                        await Cardholder.FullDownload(cmndMsg, false);
                    }
                    catch (Exception e)
                    {
                        failed = true;
                        cmndMsg.AdditionalInfo.Append(LogLevel.Error, e.Message);
                    }
                }
                else
                {
                    ENABLENETDCD2 enablenetdcd2 = new ENABLENETDCD2();
                    enablenetdcd2.wSiteNumber = Config.Address;
                    await cmndMsg.SendPacket(enablenetdcd2, cmndMsg.Priority);
                }

                await deviceMap.Update(ID, ObjectType.DCDSite);

                if (failed)
                    throw new Exception(cmndMsg.AdditionalInfo.ToString());

            }
            else
            {
                controllerChannell.Channel = null;
                ChannelObject.ChannelFactory.FreeChannel(this);
            }
        }

        /// <summary>
        /// Converts a host local time into the site's zone, which keeps one fixed offset when
        /// daylight saving is disabled.
        /// </summary>
        public DateTime LocalTimeToControllerTime(DateTime time)
        {
            return TimeZoneInfo.ConvertTime(time, TimeZoneInfo.Local, Config.timeZoneInfo);
        }

        /// <summary>
        /// Times marked Local or Utc are returned unchanged; only Unspecified times are treated as
        /// controller time and converted.
        /// </summary>
        public DateTime ControllerTimeToLocalTime(DateTime time)
        {
            if (time.Kind != DateTimeKind.Unspecified)
                return time;
            return TimeZoneInfo.ConvertTime(time, Config.timeZoneInfo, TimeZoneInfo.Local);
        }

        /// <summary>
        /// Gives the site zone's UTC offset in whole minutes at the given time, for example 120 for
        /// UTC+2.
        /// </summary>
        public Int16 GetTimeOffset(DateTime time)
        {
            return (Int16)Config.timeZoneInfo.GetUtcOffset(time).TotalMinutes;
        }

        /// <summary>
        /// Runs alongside one polling run: it waits for the needUpdateTime signal, then sends the
        /// time. Cancellation of the run's token ends the loop with TaskCanceledException. Other
        /// errors are logged only once until a send succeeds again, and the loop then waits for the
        /// next signal.
        /// </summary>
        private async Task UpdateDateTime()
        {
            // Captured once, so this loop stops with the run that started it even after DoPolling
            // replaces the source.
            CancellationToken cancellationToken = cancellationTokenSource.Token;
            bool first = true;
            while (true)
            {
                try
                {
                    await Util.WaitOneAsync(needUpdateTime, cancellationToken);
                    DateTime start = DateTime.Now;

                    // Sending waits for the next whole minute unless the second is 0 or 1: at
                    // 10:15:42.300 the delay is (60-42)*1000-300 = 17700 ms, which ends at
                    // 10:16:00.
                    if (start.Second > 1)
                        await Task.Delay((60 - start.Second) * 1000 - start.Millisecond, cancellationToken);

                    SENDTIME cmnd = new SENDTIME();
                    cmnd.wSiteNumber = Config.Address;
                    cmnd.DayLightSavingEnabled = Config.DayLightSavingEnabled;
                    cmnd.TimeZone = Config.timeZoneInfo;

                    await controllerChannell.SendRequestPacket(cmnd, CommandMessageEx.PriorityEnum.FullDownload);
                    first = true;

                    if (needRefresh)
                    {
                        needRefresh = false;
                        HolidayMap.RefreshTimer.SinhronizeClock();
                        Cardholder.RefreshTimer.SinhronizeClock();
                    }
                }
                catch (TaskCanceledException)
                { break; }
                catch (Exception e)
                {
                    if (first)
                    {
                        logger.LogError(e, "UpdateDateTime() unhandled exception.");
                        first = false;
                    }
                }
            }
        }

        /// <summary>
        /// Requests a clock update and queues one Update command for each of nine object types,
        /// each tagged with this site's ID. The first call queues them with delay 0 and later calls
        /// with 60. Polling calls DelayCommands.Throw whenever the history result is None.
        /// </summary>
        public void UpdateAll()
        {
            SetDateTime(false);
            DateTime time = DateTime.Now;
            int customerId = DcdCommunicator.Instance.CustomerID;
            Array.ForEach(new CommandMessage[]
            {
                new CommandMessage{Time = time, CompanyID = customerId, CommandID = HardwareCommands.Update, ObjectType = ObjectType.Holiday },
                new CommandMessage{Time = time, CompanyID = customerId, CommandID = HardwareCommands.Update, ObjectType = ObjectType.TimePeriod },
                new CommandMessage{Time = time, CompanyID = customerId, CommandID = HardwareCommands.Update, ObjectType = ObjectType.DCDDoor },
                new CommandMessage{Time = time, CompanyID = customerId, CommandID = HardwareCommands.Update, ObjectType = ObjectType.DCDRcd },
                new CommandMessage{Time = time, CompanyID = customerId, CommandID = HardwareCommands.Update, ObjectType = ObjectType.DCDElevator },
                new CommandMessage{Time = time, CompanyID = customerId, CommandID = HardwareCommands.Update, ObjectType = ObjectType.DCDFloor },
                new CommandMessage{Time = time, CompanyID = customerId, CommandID = HardwareCommands.Update, ObjectType = ObjectType.DCDEcd  },
                new CommandMessage{Time = time, CompanyID = customerId, CommandID = HardwareCommands.Update, ObjectType = ObjectType.AccessLevel },
                new CommandMessage{Time = time, CompanyID = customerId, CommandID = HardwareCommands.Update, ObjectType = ObjectType.Cardholder }
            },
            c =>
            {
                c.AdditionalParameters.Add(CommandMessage.AdditionalParametersEnum.ObjectID, this.ID);
                this.DelayCommands.Add(c, firstUpdate ? 0 : 60);
            });
            firstUpdate = false;
        }

        /// <summary>
        /// Waits for the old run to finish before any caller starts a new one, because DoPolling
        /// replaces the source it cancels.
        /// </summary>
        private async Task StopPolling()
        {
            cancellationTokenSource.Cancel();
            await PollingTask;
        }

        /// <summary>
        /// Outer connection loop. It first waits in 30-second steps until the history translator
        /// returns OK for a null answer. Each cycle then sends StartingUp on a fresh start or waits
        /// 2 seconds, sends the system name packet, site events and device map, queues UpdateAll if
        /// needed and runs Polling until it throws. ControllerObjectOffline just retries, other
        /// errors are logged and set the state to Offline, and cancellation ends the loop.
        /// </summary>
        private async Task DoPolling()
        {
            cancellationTokenSource = new CancellationTokenSource();
            SYSTEMNAMEPACKET systemName = new SYSTEMNAMEPACKET();
            systemName.wSiteNumber = Config.Address;
            systemName.OwnerName = Config.OwnerName;
            systemName.ClockOffset = Config.ClockOffset;
            systemName.ClockSource = Config.ClockSource;

            Task updateClockTask = Task.FromResult(0);
            // States up to Offline in enum order (Unknown, Disabled, NetworkOffline,
            // InvalidOwnerID, Offline) count as a fresh start and are reset to Unknown.
            bool bFirst = (State <= StateEnum.Offline);
            if (bFirst)
                State = StateEnum.Unknown;

            while (await historyTranslator.Process(null) != HistoryTranslator.Result.OK)
                await Task.Delay(30000, cancellationTokenSource.Token);

            while (true)
            {
                try
                {
                    if (bFirst)
                    {
                        var evt = new HardwareEventMessage();
                        evt.TimeOffset = GetTimeOffset(evt.Time);
                        evt.ObjectID = ID;
                        evt.ObjectTypeID = ObjectType.DCDSite;
                        evt.Tenants = new List<int>(1) { Config.TenantID };
                        evt.ParentInfo = string.Format("{0}:{1}", (int)ObjectType.DCDSite, ID);
                        evt.StateValueID = new Common.EventStateValue.DCDSite.CommunicationStatus(Common.EventStateValue.DCDSite.CommunicationStatus.ValueIDs.StartingUp);
                        evt.Time = DateTime.Now;
                        evt.SendEvent();
                        bFirst = false;
                    }
                    else
                        await Task.Delay(2000, cancellationTokenSource.Token);

                    await controllerChannell.SendRequestPacket(systemName, CommandMessageEx.PriorityEnum.FullDownload);
                    await SetSiteEvents();
                    CommandMessageEx setDeviceMapCmnd = new CommandMessageEx(new CommandMessageID(), this);
                    setDeviceMapCmnd.DisableStartEvent();
                    await SetDeviceMap(true, setDeviceMapCmnd);
                    if (Config.NeedUpdateAll)
                        UpdateAll();
                    // Set after the check, so each later reconnect cycle queues UpdateAll unless
                    // FullDownload or SetConfigure resets the flag first.
                    Config.NeedUpdateAll = true;
                    // Only one clock loop runs at a time; a new one starts only once the previous
                    // one has ended.
                    if (updateClockTask.IsCompleted)
                        updateClockTask = UpdateDateTime();

                    await Polling();
                }
                catch (OperationCanceledException)
                { break; }
                catch (ControllerObjectOffline)
                { }
                catch (Exception e)
                {
                    logger.LogError(e, "ControllerObject.StartAsync() unhandled exception. Id={0}", ID);
                    await SetState(StateEnum.Offline);
                }
                // A clock request left pending from the failed cycle is discarded; UpdateAll in
                // the next cycle requests a new one.
                needUpdateTime.Reset();
            }
            try
            {
                // The clock loop shares the cancelled token, so it ends too; its exceptions are
                // ignored here.
                await updateClockTask;
            }
            catch { }
        }

        /// <summary>
        /// Inner loop that requests event history and acts on the translator's result. OK and None
        /// switch the request mode and then wait 500 ms times the Polling setting, or times
        /// DownloadPolling while the queue holds commands; Polling 4 gives 2000 ms. More skips the
        /// next two waits, and the third Retry in a row counts as More. SqlError waits in 30-second
        /// steps until the translator recovers, and unknown results re-request at once.
        /// </summary>
        private async Task Polling()
        {
            REQUESTEVENTHISTORY request = new REQUESTEVENTHISTORY();
            request.wSiteNumber = Config.Address;
            request.Mode = REQUESTEVENTHISTORY.ModeEnum.History;
            int smallSequence = 0;
            int skipDelay = 0;
            while (true)
            {
                // Settings are read on every pass, so a change takes effect without restarting
                // polling.
                int interval = DCDSettings.Default.Polling;
                int downloadInterval = DCDSettings.Default.DownloadPolling;
                AnswerPacket answer = await controllerChannell.SendRequestPacket(request, CommandMessageEx.PriorityEnum.OperatorCommand);
                switch (await historyTranslator.Process(answer))
                {
                    case HistoryTranslator.Result.More:
                        skipDelay = 2;
                        break;
                    case HistoryTranslator.Result.None:
                        DelayCommands.Throw();
                        break;
                    case HistoryTranslator.Result.OK:
                        break;
                    case HistoryTranslator.Result.Retry:
                        if (smallSequence++ == 2)
                            goto case HistoryTranslator.Result.More;
                        // The next request goes out in Resend mode at once, with no SwitchMode and
                        // no wait.
                        request.Mode = REQUESTEVENTHISTORY.ModeEnum.Resend;
                        continue;
                    default:
                        continue;
                    case HistoryTranslator.Result.SqlError:
                        do
                            await Task.Delay(30000, cancellationTokenSource.Token);
                        while (await historyTranslator.Process(null) != HistoryTranslator.Result.OK);
                        continue;
                }

                // Reached only by handled results; Retry, SqlError and unknown results continue
                // before it.
                request.SwitchMode();

                if (skipDelay == 0)
                    await Task.Delay(500 * (sinhronize.IsEmpty ? interval : downloadInterval), cancellationTokenSource.Token);
                else
                    skipDelay--;

                smallSequence = 0;
            }
        }

        /// <summary>
        /// Acts only on a change of state. NetworkOffline sends ConnectionFailed unless the
        /// previous state was Unknown, InvalidOwnerID sends InvalidOwner and Disabled sends its own
        /// event, and each then falls into the Offline case. Offline sends an Offline event and
        /// runs setAllDeviceOffine only when leaving Online. Unknown sends nothing but is still
        /// stored.
        /// </summary>
        public async Task SetState(StateEnum newState, string detail = null)
        {
            if (newState != State)
            {
                // One event object serves the fallthrough cases; each case overwrites StateValueID
                // before sending.
                var evt = new HardwareEventMessage();
                evt.TimeOffset = GetTimeOffset(evt.Time);
                evt.ObjectID = ID;
                evt.ObjectTypeID = ObjectType.DCDSite;
                evt.Tenants = new List<int>(1) { Config.TenantID };
                evt.ParentInfo = string.Format("{0}:{1}", (int)ObjectType.DCDSite, ID);
                evt.AdditionalInfo = detail;

                switch (newState)
                {
                    case StateEnum.NetworkOffline:
                        if (State != StateEnum.Unknown)
                        {
                            evt.StateValueID = new Common.EventStateValue.DCDSite.CommunicationStatus(Common.EventStateValue.DCDSite.CommunicationStatus.ValueIDs.ConnectionFailed);
                            evt.SendEvent();
                        }
                        // Intentional fallthrough
                        goto case StateEnum.Offline;
                    case StateEnum.InvalidOwnerID:
                        evt.StateValueID = new Common.EventStateValue.DCDSite.CommunicationStatus(Common.EventStateValue.DCDSite.CommunicationStatus.ValueIDs.InvalidOwner);
                        evt.SendEvent();
                        // Intentional fallthrough
                        goto case StateEnum.Offline;
                    case StateEnum.Offline:
                        evt.StateValueID = new Common.EventStateValue.DCDSite.CommunicationStatus(Common.EventStateValue.DCDSite.CommunicationStatus.ValueIDs.Offline);
                        evt.SendEvent();
                        if (State == StateEnum.Online)
                            await setAllDeviceOffine();
                        break;
                    case StateEnum.Online:
                        evt.StateValueID = new Common.EventStateValue.DCDSite.CommunicationStatus(Common.EventStateValue.DCDSite.CommunicationStatus.ValueIDs.Online);
                        evt.SendEvent();
                        break;
                    case StateEnum.Disabled:
                        evt.StateValueID = new Common.EventStateValue.DCDSite.CommunicationStatus(Common.EventStateValue.DCDSite.CommunicationStatus.ValueIDs.Online);
                        evt.SendEvent();
                        // Intentional fallthrough
                        goto case StateEnum.Offline;
                }
                State = newState;
            }
        }

        /// <summary>
        /// Passes this site's ID and the status IDs to one database update; an error is logged and
        /// swallowed, so the state change still completes.
        /// </summary>
        private async Task setAllDeviceOffine()
        {
            try
            {
                await sqlAccess.ObjectStatus_DcdUpdateAsync(ID,
                            EventStateIDs.AccessLevelStatus_DataChanged, EventStateIDs.DoorStatus_SensorOpen,
                            EventStateIDs.ElevatorControlDeviceStatus_OffLine,
                            EventStateIDs.ElevatorStatus_AtUnknown, default);
            }
            catch (Exception e)
            {
                logger.LogError(e, "ControllerObject.setAllDeviceOffine() unhandled exeption");
            }
        }

        /// <summary>
        /// Clears the controller's site events, then sends one SITEEVENTS packet for each event
        /// configured for this site in the database. Each event name is parsed into the driver's
        /// EventType, so a name with no matching member throws. Events at or above the main board's
        /// limit are not sent: 64 from version "0V", 35 from "0U", otherwise 33.
        /// </summary>
        private async Task SetSiteEvents()
        {
            CLEARSITEEVENTS cmnd = new CLEARSITEEVENTS();
            cmnd.wSiteNumber = Config.Address;
            await controllerChannell.SendRequestPacket(cmnd, CommandMessageEx.PriorityEnum.FullDownload);

            int SiteEventsCnt = 33;
            if (CompareDeviceVersion(127, "0V") >= 0)
                SiteEventsCnt = 64;
            else
                if (CompareDeviceVersion(127, "0U") >= 0)
                SiteEventsCnt = 35;

            IList<DCDSiteEvent> siteEvents = await sqlAccess.DCDSiteEvents_GetListAsync(ID, default);
            foreach (DCDSiteEvent row in siteEvents)
            {
                SiteEventType eventType = row.EventTypeID;
                SITEEVENTS cmnd2 = new SITEEVENTS();
                cmnd2.wSiteNumber = Config.Address;
                cmnd2.EventID = (byte)Enum.Parse(typeof(Driver.EventType), eventType.ToString());
                if (cmnd2.EventID < SiteEventsCnt)
                    await controllerChannell.SendRequestPacket(cmnd2, CommandMessageEx.PriorityEnum.FullDownload);
            }
        }

        /// <summary>
        /// Compares the doors, readers, elevator units and ECDs stored in the database with the
        /// DEVICEMAP bitmap, and sends the bitmap when anything changed or bSend is true. It also
        /// requests status for each existing device whose version is still unknown, only for the
        /// targeted type and address when the command names one; Undefined means all. An enable
        /// packet follows when the map was sent or a door was queried and the main board is at
        /// least "6D".
        /// </summary>
        public async Task SetDeviceMap(bool bSend, CommandMessageEx cmndMsg)
        {
            controllerMap.wSiteNumber = Config.Address;
            // -1 when there is no command, and the per-device checks treat it as any address.
            int cmndAddress = cmndMsg == null ? -1 : deviceMap.iAccess2Millennium(cmndMsg.ObjectID, cmndMsg.ObjectType);

            DeviceStatus deviceStatus = new DeviceStatus(this);

            // Status requests and the enable packet go through this separate command with its
            // start event disabled; only the bitmap is sent on cmndMsg.
            CommandMessageEx fakeCmnd = new CommandMessageEx(new CommandMessageID(), this);
            fakeCmnd.DisableStartEvent();

            if (bSend)
            {
                // A full send starts from an empty bitmap and cleared board states, with board 127
                // marked online without a version and the site status requested before the version
                // checks below read it.
                Array.Clear(controllerMap.DeviceMap, 0, controllerMap.DeviceMap.Length);
                boardState.Clear();
                boardState.SetDeviceOnline(127, true, true);
                boardState.SetDeviceVersion(127, null);
                await cmndMsg.RequestDeviceStatus(ID, ObjectType.DCDSite, false);
            }

            bool bEnableSend = false;
            // Holds the highest version among existing elevator units whose version is known,
            // starting from "0A"; it decides how ECD addresses are handled below.
            string ecuTopVers = "0A";

            int lastDoor = 99;
            for (int ecuAddr = 0; ecuAddr < EcuMap.NumEcu; ecuAddr++)
            {
                byte ecu = EcuMap.EcuAddress2Number(ecuAddr);
                bool isExist = deviceMap.IsDeviceExist(ObjectType.DCDElevator, ID, ecuAddr);

                if (controllerMap.DeviceMap[ecu] != isExist)
                {
                    controllerMap.DeviceMap[ecu] = isExist;
                    boardState.SetDeviceOnline(ecu, false, isExist);
                    bSend = true;
                }
                if (isExist && !boardState.IsVersionSet(ecu) &&
                    (cmndMsg.ObjectType == ObjectType.Undefined ||
                    (cmndMsg.ObjectType == ObjectType.DCDElevator && (cmndAddress == -1 || cmndAddress == ecu) ||
                    cmndMsg.ObjectType == ObjectType.DCDEcd)))
                {
                    await fakeCmnd.RequestDeviceStatus(
                        deviceMap.Millennium2iAccess(ObjectType.DCDElevator, ID, ecuAddr, ecuAddr, ObjectType.DCDElevator),
                        ObjectType.DCDElevator, false);
                }
                if (isExist && boardState.IsVersionSet(ecu) && CompareDeviceVersion(ecu, ecuTopVers) > 0)
                    ecuTopVers = GetDeviceVersion(ecu);
            }

            // Reader addresses 0 to 20 go through RCDObject.Address2Board before they index the
            // bitmap.
            for (int ecuAddr = 0; ecuAddr <= 20; ecuAddr++)
            {
                int ecu = RCDObject.Address2Board(ecuAddr);
                bool isExist = deviceMap.IsDeviceExist(ObjectType.DCDRcd, ID, ecuAddr);

                if (controllerMap.DeviceMap[ecu] != isExist)
                {
                    controllerMap.DeviceMap[ecu] = isExist;
                    boardState.SetDeviceOnline(ecu, false, isExist);
                    bSend = true;
                }

                if (isExist && !boardState.IsVersionSet(ecu) &&
                     (cmndMsg.ObjectType == ObjectType.Undefined ||
                     cmndMsg.ObjectType == ObjectType.DCDRcd && (cmndAddress == -1 || cmndAddress == ecu)))
                {
                    await fakeCmnd.RequestDeviceStatus(deviceMap.Millennium2iAccess(ObjectType.DCDRcd, ID, ecuAddr, ecuAddr, ObjectType.DCDRcd), ObjectType.DCDRcd, false);
                }
            }

            // Addresses 190 to 199 are ECDs 0 to 9. Above top version "2A." they are real devices:
            // above "3A." NetECU mode leaves the bitmap alone, otherwise UseEECU maps them to ECU
            // numbers and lowers lastDoor below the first of them so doors do not reuse those
            // bits. With older units they are only marked online with the top version; "3B.010"
            // selects NetECU and "2C.004" UseEECU.
            for (int ecuAddr = 190; ecuAddr <= 199; ecuAddr++)
            {
                if (ecuTopVers.CompareTo("2A.") > 0)
                {
                    int ecdAddr = ecuAddr - 190;
                    if (ecuTopVers.CompareTo("3A.") > 0)
                    {
                        Config.UseEECU = false;
                        Config.NetECU = true;
                    }
                    else
                    {
                        Config.UseEECU = true;
                        lastDoor = EcuMap.EcdAddress2EcuNumber(0) - 1;
                    }

                    bool isExist = deviceMap.IsDeviceExist(ObjectType.DCDEcd, ID, ecdAddr);
                    byte ecuAddr64 = EcuMap.EcdAddress2EcuNumber(ecdAddr);
                    if (Config.UseEECU && controllerMap.DeviceMap[ecuAddr64] != isExist)
                    {
                        controllerMap.DeviceMap[ecuAddr64] = isExist;
                        boardState.SetDeviceOnline(ecuAddr, false, isExist);
                        bSend = true;
                    }
                    if (isExist && !boardState.IsVersionSet(ecuAddr) &&
                         (cmndMsg.ObjectType == ObjectType.Undefined ||
                         cmndMsg.ObjectType == ObjectType.DCDEcd && (cmndAddress == -1 || cmndAddress == ecuAddr) ||
                         cmndMsg.ObjectType == ObjectType.DCDElevator))
                    {
                        await fakeCmnd.RequestDeviceStatus(deviceMap.Millennium2iAccess(ObjectType.DCDEcd, ID, ecdAddr, ecdAddr, ObjectType.DCDEcd), ObjectType.DCDEcd, false);
                    }
                }
                else
                {
                    boardState.SetDeviceOnline(ecuAddr, true, true);
                    boardState.SetDeviceVersion(ecuAddr, ecuTopVers);
                }
            }

            // Doors run from 0 to lastDoor, which is 99 unless the UseEECU case lowered it, and a
            // door status request also sets bEnableSend.
            for (int doorAddr = 0; doorAddr <= lastDoor; doorAddr++)
            {
                bool isExist = deviceMap.IsDeviceExist(ObjectType.DCDDoor, ID, doorAddr);
                if (controllerMap.DeviceMap[doorAddr] != isExist)
                {
                    controllerMap.DeviceMap[doorAddr] = isExist;
                    boardState.SetDeviceOnline(doorAddr, false, isExist);
                    bSend = true;
                }
                if (isExist && !boardState.IsVersionSet(doorAddr))
                {
                    if (cmndMsg.ObjectType == ObjectType.Undefined ||
                          cmndMsg.ObjectType == ObjectType.DCDDoor && (cmndAddress == -1 || cmndAddress == doorAddr))
                    {
                        bEnableSend = true;
                        await fakeCmnd.RequestDeviceStatus(deviceMap.Millennium2iAccess(ObjectType.DCDDoor, ID, doorAddr, doorAddr, ObjectType.DCDDoor), ObjectType.DCDDoor, false);
                    }
                }
            }

            if (bSend)
            {
                await cmndMsg.SendPacket(controllerMap, cmndMsg.Priority);
                bEnableSend = true;
            }

            if (bEnableSend && CompareDeviceVersion(127, "6D") >= 0)
            {
                ENABLENETDCD2 cmnd = new ENABLENETDCD2();
                cmnd.wSiteNumber = Config.Address;
                await fakeCmnd.SendPacket(cmnd, cmndMsg.Priority);
            }
        }

        /// <summary>
        /// Insert, Update and Removed for cardholders or access levels give CardUpdate when
        /// ObjectID is not 0, then CardDownload if that parameter is present, otherwise
        /// CardsUpdate; for other object types they give FullDownload. Download and reset commands
        /// give FullDownload, firmware download its own priority, and every other command
        /// OperatorCommand.
        /// </summary>
        private static CommandMessageEx.PriorityEnum GetCommandPriority(CommandMessage cmnd)
        {
            switch (cmnd.CommandID)
            {
                case HardwareCommands.Insert:
                case HardwareCommands.Update:
                case HardwareCommands.Removed:
                    if (cmnd.ObjectType == ObjectType.Cardholder || cmnd.ObjectType == ObjectType.AccessLevel)
                    {
                        if (cmnd.ObjectID != 0)
                            return CommandMessageEx.PriorityEnum.CardUpdate;
                        if (cmnd.AdditionalParameters.ContainsKey(CommandMessage.AdditionalParametersEnum.CardDownload))
                            return CommandMessageEx.PriorityEnum.CardDownload;
                        return CommandMessageEx.PriorityEnum.CardsUpdate;
                    }
                    return CommandMessageEx.PriorityEnum.FullDownload;
                case HardwareCommands.FullDownload:
                case HardwareCommands.IncrementalDownload:
                case HardwareCommands.Reset:
                    return CommandMessageEx.PriorityEnum.FullDownload;
                case HardwareCommands.FirmwareDownload:
                    return CommandMessageEx.PriorityEnum.FirmareDownload;
                default:
                    return CommandMessageEx.PriorityEnum.OperatorCommand;
            }
        }

        /// <summary>
        /// Lets other code mark the firmware transfer as started; FirmwareDownload sets the same
        /// event after each chunk.
        /// </summary>
        public void SetFirmwareDownloadStarted()
        {
            firmwareDownloadStarted.Set();
        }

        public HistoryTranslator historyTranslator { get; private set; }
    }
}
