/*
 * Downloads cardholder cards to the boards of one controller. ProcessCommand turns full,
 * incremental and synchronize commands into calls of the download(cmndMsg, mode, checkResult)
 * overload. That overload pauses the refresh timer, picks cards from the static CardsMap through
 * UpdateCardMap, and passes them to the context overload. The context overload folds each card's
 * access levels into one SITEDUPDATEUSER packet per signifier and time period, and sendCard
 * resolves overlapping doors and sends those packets. Afterwards the success time is stored on the
 * controller, and the timer is rearmed from getRefreshCardholderTime, the earliest upcoming
 * activation or expiration in the database.
 */
using System;
using System.Data;
using System.Linq;
using System.Numerics;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;
using ServerCommon;
using GalleLin.Common;
using GalleLin.Communicators.DcdCommunicator.Driver;
using GalleLin.Communicators.DcdCommunicator.Interfaces;
using GalleLin.DataProvider;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.DataProvider.MSSQL;
using static GalleLin.Common.EventStateValue.DCDSite;

namespace GalleLin.Communicators.DcdCommunicator
{   
    internal class CardholderObjectEx : DCDObject, ICardholderObject
    {
        #region Protected vars
        /// <summary>
        /// Static, so it is shared by every instance in the process. getRefreshCardholderTime
        /// returns the cached LastExpirationDate whenever the stored command's Time equals this
        /// value.
        /// </summary>
        protected static DateTime LastUpdateTime = DateTime.MinValue;
        /// <summary>
        /// One slot, so only one getRefreshCardholderTime call at a time reads or writes the
        /// LastUpdateTime and LastExpirationDate pair.
        /// </summary>
        protected static SemaphoreSlim UpdateSemafore = new SemaphoreSlim(1);

        /// <summary>
        /// Held by UpdateCardMap around every load and query of the shared CardsMap, and acquired
        /// with the command priority cast to int.
        /// </summary>
        protected static PriorityLock wait = new PriorityLock(6);
        protected static DateTime LastExpirationDate;
        /// <summary>
        /// Static and shared by all instances. UpdateCardMap loads it and picks cards from it, and
        /// the context download reads each card's access entries from it.
        /// </summary>
        protected static CardsMapObject CardsMap = new CardsMapObject();
        
        protected readonly Dashboard dashboard;
        /// <summary>
        /// Its DoorMap collects the door indices whose board answered a packet with
        /// NoRoomException. The context download resets it at the start of each pass, and sendCard
        /// then stops counting those indices.
        /// </summary>
        protected Driver.SITEDUPDATEUSER noRoom;
        protected readonly ParkingCard ParkingCard;
        private ILogger logger;

        #endregion

        #region Protected classes

        /// <summary>
        /// Tuple gives value equality and ordering. Levels with the same signifier and time period
        /// therefore share one packet in the download dictionary, and sendCard's OrderBy sorts
        /// packets by signifier and then by period.
        /// </summary>
        protected class CardKey : Tuple<Driver.READERSETUP.Signifier, int>
        {
            public CardKey(Driver.READERSETUP.Signifier signifier, int timezoneID) : base(signifier, timezoneID)
            {
            }
        }

        /// <summary>
        /// Per-card outcome of sendCard; each count is either 0 or 1.
        /// </summary>
        protected class Result
        {
            public Result(int added, int deleted)
            {
                Added = added;
                Deleted = deleted;
            }

            public int Added { get; private set; }
            public int Deleted { get; private set; }
        }

        /// <summary>
        /// Inputs and running counters for one pass of the context download. The rerun in download
        /// gets a fresh instance, so the reported counts come from the first pass only.
        /// </summary>
        protected class DownloadContext
        {
            public int AddedCount = 0;
            public int RemovedCount = 0;
            public int SkippedCount = 0;
            public DateTime StartTime;
            public CommandMessageEx CmndMsg;
            public int DeviceAddress;
            public bool IsSingle;
            public Mode Mode;
            public IEnumerable<CardItem> CardList;
        }

        #endregion

        #region Protected enums

        /// <summary>
        /// Single limits levels to the commanded door or elevator. Incremental also sends entries
        /// with period 255 for inactive or parking-blocked cards, which full and single downloads
        /// drop.
        /// </summary>
        protected enum Mode
        {
            Full,
            Incremental,
            Single
        }

        protected enum StateEnum
        {
            Downloaded,
            New,
            Deleted
        }

        #endregion

        /// <summary>
        /// Fires Refresh at the time getRefreshCardholderTime returns. download switches it off
        /// while cards are sent and back on when they are done.
        /// </summary>
        public RefreshTimer RefreshTimer { get; } = new();
        /// <summary>
        /// ID of the last incremental command that finished. It starts at -1 so the first command
        /// always runs.
        /// </summary>
        protected int lastIncremantalDownloadCmndID = -1;
        
        /// <summary>
        /// Wires the timer to this object's refresh callback and to its next-time query, then
        /// resolves the parking and logger services from the shared service provider.
        /// </summary>
        public CardholderObjectEx(ControllerObject controllerObject) : base(controllerObject)
        {
            RefreshTimer.RefreshAction = Refresh;
            RefreshTimer.GetNextRefresh = getRefreshCardholderTime;
            dashboard = new Dashboard(controllerObject);
            ParkingCard = DCDSettings.Default.ServiceProvider.GetRequiredService<ParkingCard>();
            logger = DCDSettings.Default.ServiceProvider.GetRequiredService<ILogger<CardholderObject>>();
        }
        
        /// <summary>
        /// Stamps the event time and status, then dispatches the command. GetRecentCards and
        /// GetCardsReceived take the same incremental path as GetIncrementalCards, and any other
        /// command ID is ignored.
        /// </summary>
        public override async Task ProcessCommand(CommandMessageEx cmndMsg)
        {
            cmndMsg.eventMessage.Time = DateTime.Now;
            
            switch (cmndMsg.CommandID)
            {
                case HardwareCommands.GetIncrementalCards:
                    cmndMsg.eventMessage.StateValueID = new DownloadStatus(DownloadStatus.ValueIDs.IncrementalCardDownload);
                    await IncrementalDownload(cmndMsg);
                break;
                case HardwareCommands.GetAllCards:
                    cmndMsg.eventMessage.StateValueID = new DownloadStatus(DownloadStatus.ValueIDs.FullCardDownload);
                    await FullDownload(cmndMsg);
                    break;
                case HardwareCommands.GetRecentCards:
                    cmndMsg.eventMessage.StateValueID = new DownloadStatus(DownloadStatus.ValueIDs.ChangeCardDownload);
                    await IncrementalDownload(cmndMsg);
                    break;
                case HardwareCommands.GetCardsReceived:
                    cmndMsg.eventMessage.StateValueID = new DownloadStatus(DownloadStatus.ValueIDs.ReceivedCardDownload);
                    await IncrementalDownload(cmndMsg);
                    break;
                
                case HardwareCommands.Synchronize:
                    cmndMsg.eventMessage.StateValueID = new DownloadStatus(DownloadStatus.ValueIDs.Synchronize);
                    await Synhronize(cmndMsg);
                    break;
            }
        }

        public async Task FullDownload(CommandMessageEx cmndMsg, bool reloadCardFormat = false)
        {
            // A call caused by a card-format reload does nothing when the setting disables
            // downloads on format change.
            if (reloadCardFormat && !DCDSettings.Default.DoDownloadCardsWhenChangingTheFormat)
                return;
            
            if (cmndMsg == null)
                return;

            // The stored command is what getRefreshCardholderTime compares against LastUpdateTime.
            this.cmndMsg = cmndMsg;

            // For a door or elevator, only that board is cleared and a Single download follows.
            // Anything else clears the whole site and runs a Full download. AutoSynhronize decides
            // whether download checks the dashboard and runs a second pass.
            if (cmndMsg.ObjectType == ObjectType.DCDDoor || cmndMsg.ObjectType == ObjectType.DCDElevator)
            {
                await Clear(cmndMsg, cmndMsg.ObjectID, cmndMsg.ObjectType);
                await download(cmndMsg, Mode.Single, DCDSettings.Default.AutoSynhronize);
            }
            else
            {
                await Clear(cmndMsg);
                await download(cmndMsg, Mode.Full, DCDSettings.Default.AutoSynhronize);
            }
        }

        public async Task IncrementalDownload(CommandMessageEx cmndMsg)
        {
            this.cmndMsg = cmndMsg;
            // A repeated command ID is skipped. The ID is recorded only after download returns, so
            // a command whose download threw can run again.
            if (cmndMsg.ID == lastIncremantalDownloadCmndID)
                return;
            await download(cmndMsg, Mode.Incremental, false);
            lastIncremantalDownloadCmndID = cmndMsg.ID;
        }

        public async Task Synhronize(CommandMessageEx cmndMsg)
        {
            Mode mode;
            IEnumerable<Tuple<int, ObjectType>> online;

            // A site command targets every online board in Full mode. Any other command maps its
            // object to one board address and runs in Single mode, returning quietly when the
            // mapping gives -1.
            if (cmndMsg.ObjectType == ObjectType.DCDSite)
            {
                online = controllerObject.DeviceOnlineEnumerator().Select(o => Tuple.Create(o.Address, o.DeviceType));
                mode = Mode.Full;
            }
            else
            {
                int Address = deviceMap.iAccess2Millennium(cmndMsg.ObjectID, cmndMsg.ObjectType);
                if (Address == -1)
                    return;
                online = new List<Tuple<int, ObjectType>>() { Tuple.Create(Address, cmndMsg.ObjectType) };
                mode = Mode.Single;
            }

            // Keeps doors whose version compares at or above "6G". Elevators are kept in the range
            // from "2A.008" up to but not including "3A", or at or above "3A.004". For example, an
            // elevator at "3A.002" is dropped.
            var boards = online.Where(b =>
                b.Item2 == ObjectType.DCDDoor && controllerObject.CompareDeviceVersion(b.Item1, "6G") >= 0 ||
                b.Item2 == ObjectType.DCDElevator && ((controllerObject.CompareDeviceVersion(b.Item1, "2A.008") >= 0 && controllerObject.CompareDeviceVersion(b.Item1, "3A") < 0) || controllerObject.CompareDeviceVersion(b.Item1, "3A.004") >= 0)).Select(b => b.Item1);      
            if (boards.Any() == false)
                throw new Exception("Board(s) do not support this command");

            // Every kept board gets a Begin marker before any card is sent, and the End marker
            // only after download returns.
            foreach (var addr in boards)
            {
                var clearAPointUsers = new Driver.CLEARAPOINTUSERS()
                {
                    Action = Driver.CLEARAPOINTUSERS.ActionType.Begin,
                    wSiteNumber = controllerObject.Config.Address,
                    bDeviceNumber = (byte)addr
                };
                await cmndMsg.SendPacket(clearAPointUsers, cmndMsg.Priority);
            }

            this.cmndMsg = cmndMsg;
            // No Clear precedes this download, unlike FullDownload; the Begin and End markers
            // frame it instead.
            await download(cmndMsg, mode, false);

            foreach (var addr in boards)
            {
                var clearAPointUsers = new Driver.CLEARAPOINTUSERS()
                {
                    Action = Driver.CLEARAPOINTUSERS.ActionType.End,
                    wSiteNumber = controllerObject.Config.Address,
                    bDeviceNumber = (byte)addr
                };
                await cmndMsg.SendPacket(clearAPointUsers, cmndMsg.Priority);
            }
        }
        
        public async Task Reset(CommandMessageEx cmndMsg)
        {
            await Clear(cmndMsg);
        }

        /// <summary>
        /// Clears the user table of the whole site, addressed by the controller's site number.
        /// </summary>
        protected Task Clear(CommandMessageEx cmndMsg)
        {
            var SPUD = new Driver.SITEDCLEARUSERS { wSiteNumber = controllerObject.Config.Address };
            return cmndMsg.SendPacket(SPUD, cmndMsg.Priority);
        }

        /// <summary>
        /// Clears a single board, whose address comes from the device map and is narrowed to a
        /// byte.
        /// </summary>
        protected Task Clear(CommandMessageEx cmndMsg, int objectID, ObjectType objectType)
        {
            var SPUD = new Driver.CLEARAPOINTUSERS
            {
                wSiteNumber = controllerObject.Config.Address,
                bDeviceNumber = (byte)deviceMap.iAccess2Millennium(objectID, cmndMsg.ObjectType)
            };
            return cmndMsg.SendPacket(SPUD, cmndMsg.Priority);
        }

        /// <summary>
        /// Walks the cards and their access entries, building packets for one card at a time. The
        /// queued packets are flushed through sendCard when an entry of a different card is
        /// reached, and once more after the loop for the last card.
        /// </summary>
        protected async Task download(DownloadContext context)
        {
            int DeviceAddr = context.DeviceAddress;
            Mode mode = context.Mode;
            bool isSingle = context.IsSingle;
            IEnumerable<CardItem> cardList = context.CardList;
            DateTime startTime = context.StartTime;
            CommandMessageEx cmndMsg = context.CmndMsg;
            
            noRoom = new Driver.SITEDUPDATEUSER();
            var accessLevelMap = controllerObject.AccessLevelMap as AccessLevelMapEx;

            // An optional DownloadCardID parameter narrows the pass to one card, and entries of
            // every other card are skipped.
            cmndMsg.AdditionalParameters.TryGetValue(CommandMessage.AdditionalParametersEnum.DownloadCardID, out object compareObject);
            var DownloadCardID = (int?)compareObject;

            CardItem lastCardItem = null;

            Dictionary<CardKey, Driver.SITEDUPDATEUSER> commands = new();

            foreach (var cardItem in cardList)
            {
                foreach (var cardAcl in CardsMap.GetCardAcl(cardItem))
                {
                    if (DownloadCardID != null)
                    {
                        if (DownloadCardID != cardItem.ID)
                            continue;
                    }
                    
                    // This parses as (no DownloadCardID and Incremental) or IsActive. Inactive
                    // entries are therefore only handled in an incremental pass over all cards.
                    if (DownloadCardID == null && mode == Mode.Incremental || cardAcl.IsActive)
                    {
                        if (lastCardItem?.ID != cardItem.ID)
                        {
                            if (lastCardItem != null)
                            {
                                var c = await sendCard(commands, lastCardItem.ID, DeviceAddr, cmndMsg); 
                                context.AddedCount += c.Added;
                                context.RemovedCount += c.Deleted;
                                commands.Clear();
                            }
                            
                            lastCardItem = cardItem;
                            
                            // Checked once per new card, after the previous card's packets have
                            // gone out, so an abort never splits a card.
                            if (controllerObject.DownloadManager.IsCanceled(cmndMsg))
                                throw new DCDObjectException("Card download aborted");
                        }

                        bool isSkiped = false;

                        foreach (var level in await accessLevelMap.GetLevel(cardAcl.AccessLevelID))
                        {
                            // A level applies only to cards of the same card format.
                            if (level.CardFormatID == cardItem.CardFormatID)
                            {
                                // In single mode, an elevator command keeps only floor levels
                                // whose owning elevator is the commanded one. Other commands keep
                                // only the commanded object itself.
                                if (isSingle)
                                {
                                    if (cmndMsg.ObjectType == ObjectType.DCDElevator)
                                    {
                                        if (level.ObjectTypeID != ObjectType.DCDFloor)
                                            continue; 
                                        else
                                        if (deviceMap.GetOwnerItemByObjectId(level.ObjectID, level.ObjectTypeID)?.ObjectID != cmndMsg.ObjectID)
                                            continue; 
                                    }
                                    else if (level.ObjectID != cmndMsg.ObjectID || level.ObjectTypeID != cmndMsg.ObjectType)
                                        continue; 
                                }

                                // Period 255 marks an entry that removes access: sendCard counts
                                // it as deleted. In Full or Single mode such levels are dropped at
                                // the next check; in Incremental mode they are sent.
                                byte timePeriod = level.TimePeriod;
                                if (!cardAcl.IsActive)
                                    timePeriod = 255;
                                if (ParkingCard.IsBlocked(cardItem.ID, level.ObjectID, level.ObjectTypeID))
                                    timePeriod = 255;

                                if (mode == Mode.Incremental || timePeriod != 255)
                                {
                                    var signifier = level.GetSignifier();
                                    var cardKey = new CardKey(signifier, timePeriod);

                                    // Each signifier and period pair gets one packet, created on
                                    // first use. The full number depends only on the card's
                                    // numbers and format, so a zero shows up before any packet of
                                    // this card is queued. The whole card is then skipped and
                                    // counted once, and isSkiped breaks the outer entry loop as
                                    // well.
                                    if (!commands.TryGetValue(cardKey, out var scSendCmd))
                                    {
                                        BigInteger fullCardNumber = GetFullCardNumber(cardItem, cardAcl, cmndMsg);
                                        if (fullCardNumber == BigInteger.Zero)
                                        {
                                            isSkiped = true;
                                            context.SkippedCount++;
                                            break;
                                        }
                                        scSendCmd = new Driver.SITEDUPDATEUSER();
                                        scSendCmd.wSiteNumber = controllerObject.Config.Address;
                                        scSendCmd.suc.FullCardNumber = fullCardNumber;
                                        scSendCmd.suc.CardNumber = cardItem.EncodeCardNumber;
                                        scSendCmd.suc.Facility = cardItem.FacilityCode;
                                        scSendCmd.suc.bSignifier = signifier;
                                        scSendCmd.suc.bTimezone = timePeriod;
                                        scSendCmd.suc.wUserPIN = cardItem.PinCode;
                                        commands.Add(cardKey, scSendCmd);
                                    }

                                    // DoorMap is indexed by the level's object address; sendCard
                                    // scans indices 0 to 99.
                                    scSendCmd.DoorMap[level.ObjectAddress] = true;
                                    // The dashboard entry and the update flag go to the door
                                    // itself, or to the elevator that owns the floor. In Single
                                    // mode only the commanded device is marked.
                                    if (level.ObjectTypeID == ObjectType.DCDDoor)
                                    {
                                        if (mode != Mode.Single || level.ObjectID == cmndMsg.ObjectID)
                                        {
                                            dashboard.RefreshAdd(level.ObjectID, ObjectType.DCDDoor, startTime);
                                            await SetUpdateDevice(level.ObjectID, ObjectType.DCDDoor, false);
                                        }
                                    }
                                    else
                                    {
                                        var ownerItem = deviceMap.GetOwnerItemByObjectId(level.ObjectID, ObjectType.DCDFloor);
                                        if (ownerItem != null)
                                        {
                                            if (mode != Mode.Single || ownerItem.ObjectID == cmndMsg.ObjectID)
                                            {
                                                dashboard.RefreshAdd(ownerItem.ObjectID, ObjectType.DCDElevator, startTime);
                                                await SetUpdateDevice(ownerItem.ObjectID, ObjectType.DCDElevator, false);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        if (isSkiped)
                            break;
                    }
                }
            }

            // Flushes the packets of the final card, which the loop only sends when a later card
            // starts.
            if (lastCardItem != null)
            {
                var r = await sendCard(commands, lastCardItem.ID, DeviceAddr, cmndMsg);
                context.AddedCount += r.Added;
                context.RemovedCount += r.Deleted;
            }
        }
        
        protected async Task download(CommandMessageEx cmndMsg, Mode mode, bool checkResult)
        {
            // Takes the command off the download manager's queue before checking for cancellation,
            // so a canceled command is dropped rather than left queued.
            controllerObject.DownloadManager.Remove(cmndMsg);

            if (controllerObject.DownloadManager.IsCanceled(cmndMsg))
                throw new DCDObjectException("Card download skipped");

            cmndMsg.cancellationToken.ThrowIfCancellationRequested();

            controllerObject.historyTranslator.ClearCardholderCache();

            DateTime startTime = DateTime.Now;
            // The timer and dashboard are paused for the whole download. The finally block turns
            // them back on if an exception skips the normal re-enable below.
            RefreshTimer.Off();
            dashboard.Refresh(false);
            bool isRefreshOn = false;
            try
            {
            
            var accessLevelMap = controllerObject.AccessLevelMap as AccessLevelMapEx;
            // Incremental commands aimed at a door or elevator are also treated as single-board
            // downloads.
            bool isSingle = mode == Mode.Single || (mode == Mode.Incremental && (cmndMsg.ObjectType == ObjectType.DCDDoor || cmndMsg.ObjectType == ObjectType.DCDElevator));
            
            // -1 means all boards. sendCard then counts every sent packet instead of checking it
            // against one board.
            int DeviceAddr = isSingle ? deviceMap.iAccess2Millennium(cmndMsg.ObjectID, cmndMsg.ObjectType) : -1;
            
            DateTime successCardDownloadTime;
            // The last success time of the board, or of the whole controller. UpdateCardMap uses
            // it to pick cards changed since then.
            if (isSingle && DeviceAddr >= 0)
                successCardDownloadTime = controllerObject.GetSuccessCardDownloadTime(DeviceAddr);
            else
                successCardDownloadTime = controllerObject.GetSuccessCardDownloadTime(false);

            // Boards online before the download starts; these are the boards whose success time is
            // stamped at the end.
            var onlineMap = controllerObject.DeviceOnlineEnumerator().ToList();
            
            var cardList = await UpdateCardMap(successCardDownloadTime, cmndMsg);

            var context = new DownloadContext
            {
                DeviceAddress = DeviceAddr,
                IsSingle = isSingle,
                Mode = mode,
                CardList = cardList,
                StartTime = startTime,
                CmndMsg = cmndMsg
            };
            await download(context);

            // проверяем, возможно что когда происхоила загрузка, перешла полночь
            int synhronizeCount = 0;
            // When enabled, RefreshAction reports how many cards need syncing. A nonzero count
            // reruns the same card list in a new context whose counts are not added to the report.
            if (checkResult)
            {
                synhronizeCount = await dashboard.RefreshAction(startTime);
                if (synhronizeCount != 0)
                {
                    var c = new DownloadContext
                    {
                        DeviceAddress = DeviceAddr,
                        IsSingle = isSingle,
                        Mode = mode,
                        CardList = cardList,
                        StartTime = startTime,
                        CmndMsg = cmndMsg
                    };
                    await download(c);
                }
            }

            await RefreshTimer.On(startTime);
            dashboard.Refresh(true);
            isRefreshOn = true;

            // Rate is added plus removed over elapsed seconds. For example, 300 cards in 12
            // seconds gives 25.00 cards/sec.
            TimeSpan delta = DateTime.Now - startTime;
            string skippedInfo = string.Empty;
            if (context.SkippedCount > 0)
            {
                skippedInfo = string.Format(", {0} card(s) skipped", context.SkippedCount);
                await cmndMsg.SendEvent(EventType.Starting);
            }
            string synhronizeInfo = string.Empty;
            if (synhronizeCount > 0)
                synhronizeInfo = string.Format(", {0} card(s) synhronized", synhronizeCount);

            // The summary is a warning when errors were already recorded. Otherwise it is logged
            // for DCDEvents commands, or when anything was added, removed or skipped.
            if (cmndMsg.AdditionalInfo.IsError)
                cmndMsg.AdditionalInfo.Insert(LogLevel.Warning, "{0} card(s) downloaded, {1} card(s) removed{2}{3}. Download time: {4} ({5:.00} cards/sec).\n", context.AddedCount, context.RemovedCount, skippedInfo, synhronizeInfo, delta.ToString("hh\\:mm\\:ss"), (context.AddedCount + context.RemovedCount) / delta.TotalSeconds);
            else if (cmndMsg.ObjectType == ObjectType.DCDEvents || context.AddedCount + context.RemovedCount + context.SkippedCount > 0)
                cmndMsg.AdditionalInfo.Insert(LogLevel.Information, "{0} card(s) successfully downloaded, {1} card(s) removed{2}{3}. Download time: {4} ({5:.00} cards/sec).", context.AddedCount, context.RemovedCount, skippedInfo, synhronizeInfo, delta.ToString("hh\\:mm\\:ss"), (context.AddedCount + context.RemovedCount) / delta.TotalSeconds);

            bool isSetNextRefreshTime = false;
            // A single download stamps only its own board and passes true. A site-wide download
            // passes true only when ObjectID is 0.
            if (isSingle)
            {
                isSetNextRefreshTime = true;
                onlineMap = onlineMap.Where(m => m.Address == DeviceAddr).ToList();
            }
            else if (cmndMsg.ObjectID == 0)
                isSetNextRefreshTime = true;

            controllerObject.SetSuccessCardDownloadTime(startTime, isSetNextRefreshTime, onlineMap);

            // Passes the controller-wide success time just stored above.
            await accessLevelMap.RemoveUnused(controllerObject.GetSuccessCardDownloadTime(false));
            }
            finally
            {
                if (!isRefreshOn)
                {
                    await RefreshTimer.On(startTime);
                    dashboard.Refresh(true);
                }
            }
        }
        
        protected BigInteger GetFullCardNumber(CardItem cardItem, CardAcl cardAcl, CommandMessageEx cmndMsg)
        {
            // Builds the number the board stores. Zero means the card does not fit its format, and
            // the caller treats zero as a reason to skip the card. Warnings are only written for
            // active entries.
            BigInteger EncodeCardNumber = cardItem.EncodeCardNumber;
            BigInteger fullCardNumber = BigInteger.Zero;

            BigInteger FacilityCode = cardItem.FacilityCode;

            int facilityIDSize = 0;
            int userIDSize = 0;
            bool isActive = cardAcl.IsActive;

            CardFormatType cardTypeID = CardFormatType.Wiegand;

            // Without a format item the card is treated as Wiegand with both sizes 0. Any nonzero
            // card number then fails the size check and yields zero.
            CardFormatItem item = DcdCommunicator.Instance.CardFormatMap[cardItem.CardFormatID];

            if(item != null)
            {
                cardTypeID = item.CardTypeID;
                facilityIDSize = item.FacilityIDSize;
                userIDSize = item.UserIDSize;
            }

            switch (cardTypeID)
            {
                case CardFormatType.HexIdMode:
                    //Special case to support communication and application at HexidMode
                    //To MillenniumNET the card is total ReadCard, Facility and UserID without any format, so we need arrange to support
                    //the Card Format selected for the card.
                    if (EncodeCardNumber.ToString().Length > userIDSize)
                    {
                        if(isActive)
                            cmndMsg.AdditionalInfo.Append(LogLevel.Warning, "Card number is large for {0}-{1}", FacilityCode, EncodeCardNumber);
                        return fullCardNumber;
                    }
                    if (FacilityCode != 0 && FacilityCode.ToString().Length > facilityIDSize)
                    {
                        if (isActive)
                            cmndMsg.AdditionalInfo.Append(LogLevel.Warning, "Facility code is large for {0}-{1}", FacilityCode, EncodeCardNumber);
                        return fullCardNumber;
                    }
                    fullCardNumber = (FacilityCode * (BigInteger)Math.Pow(10, userIDSize)) + EncodeCardNumber;
                    return fullCardNumber;
                case CardFormatType.BCDEncodedMode:
                    EncodeCardNumber = Util.ToBcd(EncodeCardNumber, true);
                    FacilityCode = Util.ToBcd(FacilityCode, true);
                    break;
                case CardFormatType.HidMode:
                    EncodeCardNumber = Util.ToBcd(EncodeCardNumber, false);
                    FacilityCode = Util.ToBcd(FacilityCode, false);
                    break;
                default:
                    break;
            }

            // Sizes are bit counts here. For example, facilityIDSize 8, userIDSize 16, facility 12
            // and card 345 pass because 345 < 65536 and 12 < 256, giving (12 << 16) + 345 =
            // 786777. The warnings print the card's stored values, not the BCD-converted ones.
            if (EncodeCardNumber >= BigInteger.One << userIDSize)
            {
                if (isActive)
                    cmndMsg.AdditionalInfo.Append(LogLevel.Warning, "Card number is large for {0}-{1}", cardItem.FacilityCode, cardItem.EncodeCardNumber);
            }
            else if (FacilityCode >= BigInteger.One << facilityIDSize)
            {
                if (isActive)
                    cmndMsg.AdditionalInfo.Append(LogLevel.Warning, "Facility code is large for {0}-{1}", cardItem.FacilityCode, cardItem.EncodeCardNumber);
            }
            else
                fullCardNumber = (FacilityCode << userIDSize) + EncodeCardNumber;       

            return fullCardNumber;
        }

        /// <summary>
        /// Packets are sorted by signifier, then period. Within a signifier, check records the
        /// doors already claimed, and a later packet with the same full number loses any door
        /// claimed earlier, so the lowest period wins. Period 255 sorts last and so never overrides
        /// a granted door. For example, with periods 3 and 7 on door 5, the packet with period 3
        /// keeps the door, and the packet with period 7 warns and drops it.
        /// </summary>
        protected async Task<Result> sendCard(Dictionary<CardKey, Driver.SITEDUPDATEUSER> commands, int LastCardID, int DeviceAddress, CommandMessageEx cmndMsg)
        {
            int added = 0;
            int deleted = 0;

            Driver.SITEDUPDATEUSER check = new Driver.SITEDUPDATEUSER();
            Driver.READERSETUP.Signifier iSignifier = Driver.READERSETUP.Signifier.None;
            BigInteger FullCardNumber = 0;

            foreach (var pair in commands.OrderBy(item => item.Key))
            {
                var scSendCmd = pair.Value;
                 
                // check starts over at each new signifier, so doors only conflict within the same
                // signifier.
                if (iSignifier != scSendCmd.suc.bSignifier)
                {
                    check = new Driver.SITEDUPDATEUSER();
                    iSignifier = scSendCmd.suc.bSignifier;
                }

                // FullCardNumber follows the last packet that grants access. A removal packet
                // therefore only loses doors to a granting packet with the same number.
                if (scSendCmd.suc.bTimezone != 255)
                    FullCardNumber = scSendCmd.suc.FullCardNumber;

                int doorCount = 0;
                int deviceAddr = -1;

                for (int i = 0; i <= 99; ++i)
                {
                    if (check.DoorMap[i] && scSendCmd.DoorMap[i])
                    {
                        if (scSendCmd.suc.bTimezone != 255)
                        {
                            int device = deviceMap.Millennium2iAccess(ObjectType.DCDDoor, controllerObject.ID, i, i, ObjectType.DCDDoor);
                            if (device < 0)
                            {
                                int deviceAddr2 = controllerObject.EcuMap.GetEcuAddress(i);
                                int doorAddr2 = controllerObject.EcuMap.GetEcuRelay(i);
                                device = deviceMap.Millennium2iAccess(ObjectType.DCDFloor, controllerObject.ID, deviceAddr2, doorAddr2, ObjectType.DCDElevator);
                                cmndMsg.AdditionalInfo.Append(LogLevel.Warning, "The floor with ID={0}(Address={1}) is assigned a card {2}-{3} with different time intervals. TimezoneID {4} will be used",
                                    device, doorAddr2, scSendCmd.suc.Facility, scSendCmd.suc.CardNumber, timePeriodMap.HardwareID2TimePeriodID(check.suc.bTimezone));
                            }
                            else
                                cmndMsg.AdditionalInfo.Append(LogLevel.Warning, "The door with ID={0}(Address={1}) is assigned a card {2}-{3} with different time intervals. TimezoneID {4} will be used",
                                    device, i, scSendCmd.suc.Facility, scSendCmd.suc.CardNumber, timePeriodMap.HardwareID2TimePeriodID(check.suc.bTimezone));
                        }
                        if (scSendCmd.suc.FullCardNumber == FullCardNumber)
                        {
                            scSendCmd.DoorMap[i] = false;
                        }
                    }
                    // Counts doors still set that are not marked as full. deviceAddr ends as the
                    // highest such index, and that index is used to name the board if the send
                    // fails.
                    if (scSendCmd.DoorMap[i] && !noRoom.DoorMap[i])
                    {
                        deviceAddr = i;
                        ++doorCount;
                        if (!check.DoorMap[i])
                        {
                            check.DoorMap[i] = true;
                            check.suc.bTimezone = scSendCmd.suc.bTimezone;
                        }
                    }
                }

                // added and deleted are set to 1, not summed, so one card counts at most once
                // each. The packet is sent whenever doorCount is positive, even when IsUsed says
                // it misses the target board.
                if (doorCount > 0)
                {
                    if (DeviceAddress == -1 || IsUsed(scSendCmd.DoorMap, DeviceAddress))
                    {
                        if (scSendCmd.suc.bTimezone != 255)
                            added = 1;
                        else
                            deleted = 1;
                    }
                    try
                    {
                        await cmndMsg.SendPacket(scSendCmd, cmndMsg.Priority);
                    }
                    catch (NoRoomException)
                    {
                        // If the index maps to no door, it is treated as an elevator relay. A
                        // block of 16 indices starting at (6 − ECU address) × 16 − 12 is marked
                        // full, skipping negative indices. For example, ECU address 5 marks 4 to
                        // 19, and address 6 marks only 0 to 3.
                        int device2 = deviceMap.Millennium2iAccess(ObjectType.DCDDoor, controllerObject.ID, deviceAddr, deviceAddr, ObjectType.DCDDoor);
                        if (device2 < 0)
                        {
                            int deviceAddr2 = controllerObject.EcuMap.GetEcuAddress(deviceAddr);
                            device2 = deviceMap.Millennium2iAccess(ObjectType.DCDElevator, controllerObject.ID, deviceAddr2, deviceAddr2, ObjectType.DCDElevator);
                            int i = (6 - deviceAddr2) * 16 - 12;
                            for (int k = 0; k < 16; ++k)
                            {
                                if (i >= 0)
                                    noRoom.DoorMap[i] = true;
                                ++i;
                            }
                            cmndMsg.AdditionalInfo.Append(LogLevel.Error, "The Elevator with ID={0}(Address={1}) is no room", device2, deviceAddr2);
                            continue;
                        }

                        noRoom.DoorMap[deviceAddr] = true;
                        cmndMsg.AdditionalInfo.Append(LogLevel.Error, "The Door with ID={0}(Address={1}) is no room", device2, deviceAddr);
                    }
                }
            }
            return new Result(added, deleted);
        }

        /// <summary>
        /// For an elevator at the ECU's address, the map is used if any of its relay indices, from
        /// the first floor address up to NumEcuRelays of them, is set. Otherwise the plain index is
        /// checked.
        /// </summary>
        protected bool IsUsed(bool[] map, int address)
        {
            bool used = false;
            int deviceAddr = controllerObject.EcuMap.EcuNumber2Address(address);
            if (deviceMap.IsDeviceExist(ObjectType.DCDElevator, controllerObject.ID, deviceAddr))
            {
                int floor = controllerObject.EcuMap.GetFloorAddress(deviceAddr, 0);
                int last = floor + controllerObject.EcuMap.NumEcuRelays;
                for (int i = floor; i < last; ++i)
                {
                    if (i >= 0 && map[i])
                    {
                        used = true;
                        break;
                    }
                }
            }
            else
                used = map[address];
            return used;
        }

        /// <summary>
        /// Timer callback. It queues a GetRecentCards command for DCDEvents with ObjectID 0, the
        /// command ProcessCommand maps to IncrementalDownload, and the ObjectID 0 lets download set
        /// the next refresh time.
        /// </summary>
        protected void Refresh(DateTime refreshTime)
        {
            logger.LogInformation("Refresh cardRow  on Controller ID {0}", controllerObject.ID);
            CommandMessageID command = new CommandMessageID
            {
                Time = refreshTime,
                HardwareType = HardwareType.DcdTgwB,
                CompanyID = DcdCommunicator.Instance.CustomerID,
                CommandID = HardwareCommands.GetRecentCards,
                ObjectID = 0,
                ObjectType = ObjectType.DCDEvents
            };

            controllerObject.SendCommandMessage(command).ConfigureAwait(false);
        }
        
        /// <summary>
        /// gets a date when cardRow will be refreshed for the upcomming activation and expiration
        /// </summary>
        /// <returns></returns>
        protected async Task<DateTime> getRefreshCardholderTime(DateTime nowTime)
        {
            // A database value of MinValue means no such date and becomes MaxValue. The result is
            // the earliest of the four values, or MaxValue when all are missing. For example, an
            // expiration of 10:00, an activation of 08:00 and two missing values give 08:00.
            try
            {
                await UpdateSemafore.WaitAsync();
                // Hit when the stored command is the one that filled the cache.
                if (cmndMsg?.Time == LastUpdateTime)
                    return LastExpirationDate;
                
                var result = await sqlAccess.DCDCards_GetUpdateTimeAsync(nowTime);
                
                var dtActivationDate = result.ExpirationDate;
                var dtDeactivationDate = result.ActivationDate;
                var dtDeactivationTime = result.ExpirationTime;
                var dtActivationTime = result.ActivationTime;
                
                if (dtActivationDate == DateTime.MinValue)
                    dtActivationDate = DateTime.MaxValue;
                if (dtDeactivationDate == DateTime.MinValue)
                    dtDeactivationDate = DateTime.MaxValue;
                if (dtDeactivationTime == DateTime.MinValue)
                    dtDeactivationTime = DateTime.MaxValue;
                if (dtActivationTime == DateTime.MinValue)
                    dtActivationTime = DateTime.MaxValue;

                dtActivationDate = dtActivationDate < dtDeactivationDate ? dtActivationDate : dtDeactivationDate;
                dtActivationDate = dtActivationDate < dtDeactivationTime ? dtActivationDate : dtDeactivationTime;
                dtActivationDate = dtActivationDate < dtActivationTime ? dtActivationDate : dtActivationTime;

                // The earliest date is cached, so a cache hit returns the same value as a fresh
                // query.
                LastExpirationDate = dtActivationDate;
                if (cmndMsg != null)
                    LastUpdateTime = cmndMsg.Time;
                return dtActivationDate;
            }
            finally
            {
                UpdateSemafore.Release();
            }
        }

        
        
        /// <summary>
        /// Loads the cards into memory and returns the cards to download
        /// </summary>
        protected async Task<IEnumerable<CardItem>> UpdateCardMap(DateTime successCardDownloadTime, CommandMessageEx cmndMsg)
        {
            // Reloads CardsMap only for DCDEvents commands without a cardholder parameter, and for
            // GetAllCards and Synchronize; other commands read what is already loaded. Loads pass
            // the communicator-wide success time and the command's time and ID.
            using (await wait.LockAsync((int)cmndMsg.Priority))
            {
                var downloadTime = DcdCommunicator.Instance.AllSuccessDownloadTime;

                cmndMsg.AdditionalParameters.TryGetValue(CommandMessage.AdditionalParametersEnum.CardholderID, out var cardholderID);

                if (cmndMsg.ObjectType == ObjectType.DCDEvents && cardholderID == null)
                {   // прислали запрос на добавление карты или card access
                    await CardsMap.Load(cmndMsg.ObjectID, downloadTime, cmndMsg.Time, cmndMsg.ID);
                }
                else if ((cmndMsg.CommandID == HardwareCommands.GetAllCards) ||  (cmndMsg.CommandID == HardwareCommands.Synchronize))
                {   // utility get all cards || Device reset or logerror31
                    await CardsMap.Load(0, downloadTime, cmndMsg.Time, cmndMsg.ID);
                }

                // Cards are chosen in this order: an explicit cardholder parameter first. Next, a
                // nonzero ObjectID picks that cardholder plus every affected cardholder for
                // DCDEvents, or one access level's cards for AccessLevel. Otherwise command IDs
                // ordered below GetAllCards get the cards changed since the success time, and any
                // other command gets all cards.
                if (cardholderID != null)
                    return CardsMap.GetCardsByCardholder((int)cardholderID);

                if (cmndMsg.ObjectID != 0)
                {
                    if (cmndMsg.ObjectType == ObjectType.DCDEvents)
                    {
                        IEnumerable<CardItem> cards = CardsMap.GetCardsByCardholder(cmndMsg.ObjectID);
                        foreach (int affectedCardholderID in cmndMsg.AffectedCardholders)
                            cards = cards.Concat(CardsMap.GetCardsByCardholder(affectedCardholderID));
                        return cards;
                    }
                    if (cmndMsg.ObjectType == ObjectType.AccessLevel)
                        return CardsMap.GetCardsByAcl(cmndMsg.ObjectID);
                }

                if (cmndMsg.CommandID < HardwareCommands.GetAllCards)
                    return CardsMap.GetCards(successCardDownloadTime);
                return CardsMap.GetAllCards();
            }
        }

        /// <summary>
        /// The earliest successful card download among the given boards, from the controller's
        /// board states (this download keeps its times there, not in the database); now when the
        /// list is empty.
        /// </summary>
        public Task<DateTime> GetLastUpdateTime(IEnumerable<OnlineState> onlineEnumerator)
        {
            return Task.FromResult(onlineEnumerator
                .Select(state => controllerObject.GetSuccessCardDownloadTime(state.Address))
                .DefaultIfEmpty(DateTime.Now)
                .Min());
        }

        public async Task<DCDCardsMapCount> GetCardsCount(int objectID, ObjectType typeID)
        {
            return await sqlAccess.Cards_DCDGetCountAsync(objectID, typeID);
        }
    }
}
