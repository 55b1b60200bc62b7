/*
 * Downloads cardholder cards from the database to one controller as per-card packets, in full,
 * single-device and incremental modes. ProcessCommand picks a mode. FullDownload first clears the
 * site's users, or one point's users, and download then reads card rows, builds one
 * SITEDUPDATEUSER per signifier and timezone for each card, and hands each finished card to
 * sendCard while the next card is built. GetFullCardNumber turns facility and card number into the
 * value written to the controller, and returns 0 when they cannot fit, which makes download skip
 * the card. The refresh timer is off while a download runs, and its action, Refresh, posts a new
 * incremental download.
 */
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;
using GalleLin.Common;
using GalleLin.Communicators.DcdCommunicator.Driver;
using GalleLin.DataProvider.Models.MillenniumNet;
using System.Xml;
using System.Text;
using static GalleLin.Common.EventStateValue.DCDSite;
using static GalleLin.Common.CommandMessage;
using GalleLin.Communicators.DcdCommunicator.Interfaces;
using System.Numerics;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace GalleLin.Communicators.DcdCommunicator
{
    class CardholderObject: DCDObject, ICardholderObject
    {
        /// <summary>
        /// Groups a card's access entries by signifier and hardware timezone. As a Tuple it
        /// compares the signifier first and then the timezone, which sets the order sendCard walks
        /// the packets in. Within one signifier a timezone of 0xFF therefore sorts after every
        /// other byte value.
        /// </summary>
        protected class CardKey: Tuple<READERSETUP.Signifier, int>
        {
            public CardKey(READERSETUP.Signifier signifier, int timezoneID) : base(signifier, timezoneID) { }
        }
        /// <summary>
        /// Counts returned by sendCard for one card. sendCard sets each to 0 or 1, so one card adds
        /// at most one to each total.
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
        protected enum StateEnum
        {
            Downloaded = 0,
            New = 1,
            Deleted = 2
        }
        /// <summary>
        /// Full covers all devices after a whole-site clear, and Single covers one door or elevator
        /// after clearing that point. Incremental passes the stored last download time, or a given
        /// card ID, to the row query.
        /// </summary>
        protected enum Mode
        {
            Full = 0,
            Incremental = 1,
            Single = 2,
        }
        /// <summary>
        /// download calls Refresh(false) at its start and Refresh(true) when it ends, and calls
        /// RefreshAdd for each door or elevator it writes to.
        /// </summary>
        protected readonly Dashboard dashboard;
        private Microsoft.Extensions.Logging.ILogger logger;
        /// <summary>
        /// Its DoorMap marks addresses whose controller reported no room. It is recreated at each
        /// download start, and sendCard stops counting those doors for the rest of that download.
        /// </summary>
        protected SITEDUPDATEUSER noRoom;
        /// <summary>
        /// Resolved from the service provider. A card blocked for a device is written there with
        /// timezone 0xFF.
        /// </summary>
        protected readonly ParkingCard ParkingCard;
        /// <summary>
        /// ID of the last incremental command that finished. It is set only after download returns
        /// without throwing, so a command that failed can run again under the same ID.
        /// </summary>
        protected int lastIncremantalDownloadCmndID = -1;
        protected RefreshTimer refreshTimer = new RefreshTimer();

        /// <summary>
        /// Wires the timer: when it fires it runs Refresh, and getRefreshCardholderTime gives it
        /// the next time a card activation or expiration is due.
        /// </summary>
        public CardholderObject(ControllerObject controllerObject) : base(controllerObject)
        {
            refreshTimer.RefreshAction = Refresh;
            refreshTimer.GetNextRefresh = getRefreshCardholderTime;
            dashboard = new Dashboard(controllerObject);
            ParkingCard = DCDSettings.Default.ServiceProvider.GetRequiredService<ParkingCard>();
            logger = DCDSettings.Default.ServiceProvider.GetRequiredService<ILogger<CardholderObject>>();
        }

        /// <summary>
        /// Stamps the event time and the download status before dispatching. A command ID not
        /// listed here is left unhandled without an error. UpdateUser and access-level changes take
        /// the incremental path, and synchronization ends in the exception thrown by Synhronize.
        /// </summary>
        public override async Task ProcessCommand(CommandMessageEx cmndMsg)
        {
            cmndMsg.eventMessage.Time = DateTime.Now;
            switch (cmndMsg.CommandID)
            {
                case HardwareCommands.IncrementalCardholderDownload:
                    cmndMsg.eventMessage.StateValueID = DownloadStatus.IncrementalDownload;
                    await IncrementalDownload(cmndMsg);
                    break;
                case HardwareCommands.DownloadCardholders:
                    cmndMsg.eventMessage.StateValueID = DownloadStatus.DownloadAllCards;
                    await FullDownload(cmndMsg);
                    break;
                case HardwareCommands.DownloadCardholdersWithAccessLevels:
                    cmndMsg.eventMessage.StateValueID = DownloadStatus.ChangeAccessLevels;
                    await IncrementalDownload(cmndMsg);
                    break;
                case HardwareCommands.UpdateUser:
                    cmndMsg.eventMessage.StateValueID = DownloadStatus.NewCardIncrementalDownload;
                    await IncrementalDownload(cmndMsg);
                    break;
                case HardwareCommands.SynhronizeCardholders:// Full Cardholders;
                    cmndMsg.eventMessage.StateValueID = DownloadStatus.SyncCards;
                    await Synhronize(cmndMsg);
                    break;
            }
        }   
        /// <summary>
        /// When called for a card-format reload it does nothing unless the setting allows downloads
        /// on a format change. The message is kept in cmndMsg because GetFullCardNumber and
        /// sendCard write their warnings to it. A door or elevator target clears only that point's
        /// users and downloads in Single mode; any other target clears the whole site and downloads
        /// everything.
        /// </summary>
        public async Task FullDownload(CommandMessageEx cmndMsg, bool reloadCardFormat = false)
        {
            if (reloadCardFormat && !DCDSettings.Default.DoDownloadCardsWhenChangingTheFormat)
            {
                return;
            }
            if (cmndMsg == null)
            {
                return;
            }
            this.cmndMsg = cmndMsg;
            if (cmndMsg.ObjectType == ObjectType.DCDDoor || cmndMsg.ObjectType == ObjectType.DCDElevator)
            {
                await Clear(cmndMsg, cmndMsg.ObjectID, cmndMsg.ObjectType);
                await download(cmndMsg, Mode.Single);
            }
            else
            {
                await Clear(cmndMsg);
                await download(cmndMsg, Mode.Full);
            }
        }
        /// <summary>
        /// Ignores a message whose ID matches the last completed incremental download, so the same
        /// command delivered twice downloads once.
        /// </summary>
        public async Task IncrementalDownload(CommandMessageEx cmndMsg)
        {
            this.cmndMsg = cmndMsg;
            if (cmndMsg.ID == lastIncremantalDownloadCmndID)
            {
                return;
            }
            await download(cmndMsg, Mode.Incremental);
            lastIncremantalDownloadCmndID = cmndMsg.ID;
        }

        /// <summary>
        /// Always throws DCDObjectException, so the synchronize command never downloads anything.
        /// </summary>
        public Task Synhronize(CommandMessageEx cmndMsg) => throw new DCDObjectException("This command is not supported");
        public async Task Reset(CommandMessageEx cmndMsg)
        {
            await Clear(cmndMsg);
        }
        /// <summary>
        /// Sends SITEDCLEARUSERS for this controller's site address at the message priority;
        /// FullDownload and Reset use it before a whole-site download.
        /// </summary>
        protected Task Clear(CommandMessageEx cmndMsg)
        {
            var cmnd = new SITEDCLEARUSERS();
            cmnd.wSiteNumber = controllerObject.Config.Address;
            return cmndMsg.SendPacket(cmnd, cmndMsg.Priority);
        }
        /// <summary>
        /// Clears the users of one door or elevator. The object ID is mapped through deviceMap to
        /// the device number, which is narrowed to a byte for bDeviceNumber.
        /// </summary>
        protected Task Clear(CommandMessageEx cmndMsg, int objectID, ObjectType objectType)
        {
            var cmnd = new CLEARAPOINTUSERS();
            cmnd.wSiteNumber = controllerObject.Config.Address;
            cmnd.bDeviceNumber = (byte)deviceMap.iAccess2Millennium(objectID, cmndMsg.ObjectType);
            return cmndMsg.SendPacket(cmnd, cmndMsg.Priority);
        }
        /// <summary>
        /// Removes the message from the download manager and stops if it was canceled, rebuilds the
        /// card maps and refreshes access levels. It then reads card rows once per cardholder pass.
        /// Consecutive rows with the same CardID form one card, and when the ID changes the
        /// previous card's packets go to sendCard, which runs while the next card is built.
        /// </summary>
        protected async Task download(CommandMessageEx cmndMsg, Mode mode)
        {
            controllerObject.DownloadManager.Remove(cmndMsg);
            if (controllerObject.DownloadManager.IsCanceled(cmndMsg))
            {
                return;
            }
            cmndMsg.cancellationToken.ThrowIfCancellationRequested();
            // Cached cardholder data in the history translator is dropped before the card maps are
            // rebuilt below.
            controllerObject.historyTranslator.ClearCardholderCache();

            await UpdateCardMap(cmndMsg);
            // Completed placeholder, so the first await on sendCardTask returns zero counts before
            // any card has been sent.
            var sendCardTask = Task.FromResult<Result>(new Result(0, 0));
            DateTime startTime = DateTime.Now;

            // The refresh timer stays off for the download. The early return, the abort and the
            // normal end each turn it back on with startTime.
            refreshTimer.Off();
            dashboard.Refresh(false);

            int AddedCount = 0;
            int RemovedCount = 0;
            int Skipped = 0;
            int SkipedID = 0;

            // Fresh no-room map for this download; sendCard adds doors to it on NoRoomException.
            noRoom = new SITEDUPDATEUSER();

            var accessLevelMap = controllerObject.AccessLevelMap as AccessLevelMap;
            await accessLevelMap.Refresh(cmndMsg);

            // A DownloadCardID parameter is passed to the row query, and in incremental mode it
            // also skips the last-update-time lookup.
            int? DownloadCardID = null;
            if (cmndMsg.AdditionalParameters.ContainsKey(AdditionalParametersEnum.DownloadCardID))
            {
                DownloadCardID = (int)cmndMsg.AdditionalParameters[AdditionalParametersEnum.DownloadCardID];
            }

            int LastCardID = 0;
            // An incremental command aimed at a door or elevator is treated like Single for level
            // filtering and counting. Unlike Mode.Single, it does not set typeID and objectID for
            // the row query. DeviceAddr stays -1 otherwise, which makes sendCard count every send.
            bool isSingle = (mode == Mode.Single) || (mode == Mode.Incremental && (cmndMsg.ObjectType == ObjectType.DCDDoor || cmndMsg.ObjectType == ObjectType.DCDElevator));
            int DeviceAddr = isSingle ? deviceMap.iAccess2Millennium(cmndMsg.ObjectID, cmndMsg.ObjectType) : -1;
            var commands = new Dictionary<CardKey, SITEDUPDATEUSER>();
            DateTime? lastUpdateTime = null;
            int cardholderID = 0;
            ObjectType? typeID = null;
            int? objectID = null;

            var onlineMap = controllerObject.DeviceOnlineEnumerator();
            // A cardholder command with a nonzero ID limits the passes to that cardholder and its
            // affected cardholders. Otherwise one pass runs with no cardholder filter.
            if (cmndMsg.ObjectType == ObjectType.Cardholder && cmndMsg.ObjectID != 0)
            {
                cardholderID = cmndMsg.ObjectID;
            }

            if (mode == Mode.Incremental)
            {
                if (DownloadCardID == null)
                {
                    lastUpdateTime = await GetLastUpdateTime(onlineMap);
                }
                // GetLastUpdateTime turns a missing stored time into DateTime.MinValue. That case
                // ends the download at once, restoring the timer and dashboard without reading any
                // rows. With a DownloadCardID the time stays null, so this check does not apply.
                if (lastUpdateTime == DateTime.MinValue)
                {
                    await refreshTimer.On(startTime);
                    dashboard.Refresh(true);
                    return;
                }
            }
            else if (mode == Mode.Single)
            {
                // Single mode passes the target object to the row query, so only its rows are
                // read.
                objectID = cmndMsg.ObjectID;
                typeID = cmndMsg.ObjectType;
            }

            // The list starts with cardholderID itself. A value of 0 yields one unfiltered pass,
            // because 0 is sent to the query as null. For cardholder 15 with affected cardholders
            // 20 and 31, the passes are 15, 20 and 31.
            IEnumerable<int> list = Enumerable.Range(cardholderID, 1);
            if (cardholderID != 0)
            {
                list = list.Concat(cmndMsg.AffectedCardholders);
            }
            foreach (var affectedCard in list)
            {
                var cardRowList = await sqlAccess.DCDCardsMap_GetListAsync(controllerObject.ID, lastUpdateTime, typeID, objectID, affectedCard == 0 ? null : affectedCard, DownloadCardID);
                
                // Opens the updated-card set for this pass; for commands at or below
                // IncremetalDownloadCommand this also clears it.
                InitUpdateCardSet(true, cmndMsg);
                foreach (var cardRow in cardRowList) 
                {
                    int CardID = cardRow.CardID;
                    // During a pass at or below IncremetalDownloadCommand, cards already recorded
                    // by other commands are skipped.
                    if(IsCardUpdated(CardID, cmndMsg))
                    {
                        continue;
                    }
                    int AccessLevelID = cardRow.AccessLevelID;
                    int CardFormatID = cardRow.CardFormat;
                    BigInteger CardNumber = cardRow.EncodedCardNumber;
                    BigInteger Facility = cardRow.FacilityCode;
                    // A card counts as active only when both the card and its access level are
                    // active. Inactive cards get timezone 0xFF below.
                    bool IsActive = cardRow.CardActive && cardRow.AccessLevelActive;
                    BigInteger FullCardNumber = GetFullCardNumber(cardRow);
                    // A zero full number means the card cannot be encoded for its format, so it is
                    // skipped. SkipedID makes several consecutive rows of the same card count once
                    // in Skipped.
                    if (FullCardNumber == 0)
                    {
                        if (SkipedID != CardID)
                        {
                            Skipped++;
                            SkipedID = CardID;
                        }
                        continue;
                    }
                    else
                    {
                        if (LastCardID != CardID) //  Если карточка сменила номер
                        {
                            if (LastCardID > 0) // Если это не первая карточка
                            {
                                // Waits for the previous card's send before starting the next one,
                                // so at most one card's send is pending, and then adds its counts.
                                Result rA = await sendCardTask;
                                AddedCount += rA.Added;
                                RemovedCount += rA.Deleted;
                                // sendCard orders the dictionary into a buffered sequence before
                                // its first await, so clearing commands right after the call
                                // leaves the pending send intact.
                                sendCardTask = sendCard(commands, LastCardID, DeviceAddr);
                                commands.Clear();
                            }

                            LastCardID = CardID;
                            // Cancellation is checked at each card change. The updated-card set,
                            // timer and dashboard are reset before the abort exception is thrown.
                            if (controllerObject.DownloadManager.IsCanceled(cmndMsg))
                            {
                                InitUpdateCardSet(false, cmndMsg);
                                await refreshTimer.On(startTime);
                                dashboard.Refresh(true);
                                throw new DCDObjectException("Card download aborted");
                            }
                        }
                        // An access level expands into per-device entries; only entries with the
                        // card's own format are used.
                        foreach (var level in accessLevelMap.GetLevel(AccessLevelID))
                        {
                            if (level.CardFormatID != CardFormatID)
                            {
                                continue;
                            }

                            // For a single elevator, an entry must be a floor whose owning
                            // elevator is the target. For a single door, the entry must be that
                            // exact object and type.
                            if (isSingle)
                            {
                                if (cmndMsg.ObjectType == ObjectType.DCDElevator)
                                {
                                    if (level.ObjectTypeID != ObjectType.DCDFloor)
                                    {
                                        continue;
                                    }
                                    int? elevator = deviceMap.GetOwnerItemByObjectId(level.ObjectID, level.ObjectTypeID)?.ObjectID;
                                    if (elevator != cmndMsg.ObjectID)
                                    {
                                        continue;
                                    }
                                }
                                else if (level.ObjectID != cmndMsg.ObjectID || level.ObjectTypeID != cmndMsg.ObjectType)
                                {
                                    continue;
                                }
                            }                           
                            // 0xFF marks the card for removal on that device, and sendCard counts
                            // such a packet as deleted.
                            byte timezoneID = level.TimePeriod;

                            if (!IsActive)
                            {
                                timezoneID = 0xFF;
                            }

                            // A card blocked for this device by ParkingCard is also written as
                            // 0xFF, even when it is active.
                            if (ParkingCard.IsBlocked(CardID, level.ObjectID, level.ObjectTypeID))
                            {
                                timezoneID = 0xFF;
                            }

                            // Entries with timezone 0xFF are kept only in incremental mode without
                            // a card ID, so removals are sent then; every other download drops
                            // them.
                            if ((DownloadCardID == null && mode == Mode.Incremental) || // Incremental
                                (timezoneID != 0xFF))//All Doors
                            {
                                // One packet per signifier and timezone collects every door of
                                // that kind for the card. For example, two doors in timezone 3 and
                                // one in timezone 5 under the same signifier produce two packets.
                                var signifier = level.GetSignifier();
                                var key = new CardKey(signifier, timezoneID);
                                if (!commands.TryGetValue(key, out SITEDUPDATEUSER command))
                                {
                                    command = new SITEDUPDATEUSER();
                                    command.wSiteNumber = controllerObject.Config.Address;
                                    command.suc.FullCardNumber = FullCardNumber;
                                    command.suc.CardNumber = CardNumber;
                                    command.suc.Facility = Facility;
                                    command.suc.bSignifier = signifier;
                                    command.suc.bTimezone = timezoneID;
                                    command.suc.wUserPIN = (ushort)cardRow.Pin;
                                    command.suc.CardNumber = CardNumber;
                                    command.suc.Facility = Facility;

                                    commands.Add(key, command);
                                }
                                // level.ObjectAddress is the index set in the packet's DoorMap,
                                // for doors and floors alike.
                                command.DoorMap[level.ObjectAddress] = true;
                                // Marks the door, or for a floor its owning elevator, in the
                                // dashboard and through SetUpdateDevice. In Single mode only the
                                // target object is marked.
                                if (level.ObjectTypeID == ObjectType.DCDDoor) // Door case
                                {
                                    if (mode != Mode.Single || level.ObjectID == cmndMsg.ObjectID)
                                    {
                                        dashboard.RefreshAdd(level.ObjectID, ObjectType.DCDDoor, startTime);
                                        await SetUpdateDevice(level.ObjectID, ObjectType.DCDDoor, false);
                                    }
                                }
                                else //Floor Case
                                {
                                    var objItem = deviceMap.GetOwnerItemByObjectId(level.ObjectID, ObjectType.DCDFloor);
                                    if (objItem != null)
                                    {
                                        if (mode != Mode.Single || objItem.ObjectID == cmndMsg.ObjectID)
                                        {
                                            dashboard.RefreshAdd(objItem.ObjectID, ObjectType.DCDElevator, startTime);
                                            await SetUpdateDevice(objItem.ObjectID, ObjectType.DCDElevator, false);
                                        }
                                    }
                                }
                            }

                        }
                    }
                }

                // Sends the last card of this pass. This block runs once per cardholder pass, so
                // LastCardID, the pending send and the packets are reset before the next pass.
                if (LastCardID > 0)
                {
                    // Awaits the pending send first, then sends the last card directly instead of
                    // leaving it pending.
                    Result r = await sendCardTask;
                    AddedCount += r.Added;
                    RemovedCount += r.Deleted;

                    r = await sendCard(commands, LastCardID, DeviceAddr);
                    AddedCount += r.Added;
                    RemovedCount += r.Deleted;
                    commands.Clear();
                    sendCardTask = Task.FromResult<Result>(new Result(0, 0));
                    LastCardID = 0;
                }
                // Closes the updated-card set for this pass.
                InitUpdateCardSet(false, cmndMsg);

            }

            // Reached after all passes; the timer restarts from startTime.
            await refreshTimer.On(startTime);
            dashboard.Refresh(true);

            TimeSpan delta = DateTime.Now - startTime;
            // Stores startTime, when the download began, as the last download time for the devices
            // in onlineMap.
            await SetLastUpdateTime(onlineMap, startTime);
            string skippedInfo = string.Empty;
            if (Skipped > 0)
            {
                skippedInfo = string.Format(", {0} card(s) skipped", Skipped);
                await cmndMsg.SendEvent(EventType.Starting);
            }
            // The summary is a warning when earlier messages flagged an error. Rate example: 90
            // added and 30 removed in 60 seconds gives 2.00 cards/sec.
            if (cmndMsg.AdditionalInfo.IsError == true)
            {
                cmndMsg.AdditionalInfo.Insert(LogLevel.Warning, "{0} card(s) downloaded, {1} card(s) removed{2}. Download time: {3} ({4:.00} cards/sec).\n", AddedCount, RemovedCount, skippedInfo, delta.ToString(@"hh\:mm\:ss"), (AddedCount + RemovedCount) / delta.TotalSeconds);
            }
            else if (cmndMsg.ObjectType == ObjectType.Cardholder || AddedCount + RemovedCount + SkipedID > 0)
            {
                cmndMsg.AdditionalInfo.Insert(LogLevel.Information, "{0} card(s) successfully downloaded, {1} card(s) removed{2}. Download time: {3} ({4:.00} cards/sec).", AddedCount, RemovedCount, skippedInfo, delta.ToString(@"hh\:mm\:ss"), (AddedCount + RemovedCount) / delta.TotalSeconds);
            }
        }

        /// <summary>
        /// Static and shared by every instance, so UpdateCardMap calls run one at a time, each
        /// taking the lock with its command priority.
        /// </summary>
        protected static PriorityLock wait = new PriorityLock(6);
        /// <summary>
        /// IDs of commands whose map update already ran. They are shared across instances so each
        /// command rebuilds the maps once, and the set is trimmed at 5000 entries.
        /// </summary>
        protected static HashSet<int> CommandsID = new HashSet<int>();
        /// <summary>
        /// Card IDs recorded by commands with priority above IncremetalDownloadCommand, guarded by
        /// locking the set itself.
        /// </summary>
        protected HashSet<int> updatedCardSet = new HashSet<int>();
        /// <summary>
        /// True while a pass at or below IncremetalDownloadCommand is running; only then are cards
        /// recorded.
        /// </summary>
        protected bool IsInitializedUpdateCardSet = false;
        /// <summary>
        /// Builds the number written to the controller from facility and card number using the
        /// format's type and field sizes, or returns 0 when a part does not fit. Warnings are added
        /// only for active cards. Internal formats combine in decimal: user size 5, facility 12 and
        /// card 345 give 12 * 10^5 + 345 = 1200345. Other types combine in binary after Universal
        /// and Short values pass through Util.ToBcd: user size 16, facility 3 and card 100 give (3
        /// &lt;&lt; 16) + 100 = 196708.
        /// </summary>
        protected BigInteger GetFullCardNumber(DCDCardsMap cardRow)
        {
            int CardTypeID = cardRow.CardFormat;
            BigInteger CardNumber = cardRow.EncodedCardNumber;
            BigInteger EncodedCardNumber = CardNumber;
            BigInteger FullCardNumber = 0;
            BigInteger Facility = cardRow.FacilityCode;
            BigInteger EncodedFacility = Facility;

            int iFacilityIDSize = 0;
            int iUserIDSize = 0;
            bool bActiveCard = cardRow.CardActive;
            CardFormatType eCardTypeID = CardFormatType.Other;
            // When no format row is returned, both sizes stay 0 and the type stays Other. The
            // binary checks then reject any nonzero card or facility, so the result is always 0.
            CardFormatItem cardFormatRow = DcdCommunicator.Instance.CardFormatMap[CardTypeID];
            if (cardFormatRow != null)
            {
                eCardTypeID = cardFormatRow.CardTypeID;
                iFacilityIDSize = cardFormatRow.FacilityIDSize;
                iUserIDSize = cardFormatRow.UserIDSize;
            }

            switch (eCardTypeID)
            {
                case CardFormatType.Internal:
                    {
                        // These checks count decimal digits: with user size 5, card 123456 has 6
                        // digits and is rejected. A facility of 0 passes whatever its size.
                        if (CardNumber.ToString().Length > iUserIDSize)
                        {
                            if (bActiveCard)
                            {
                                cmndMsg.AdditionalInfo.Append(LogLevel.Warning, "Card number is large for {0}-{1}", Facility, CardNumber);
                            }
                        }
                        else if (Facility != 0 && Facility.ToString().Length > iFacilityIDSize)
                        {
                            if (bActiveCard)
                            {
                                cmndMsg.AdditionalInfo.Append(LogLevel.Warning, "Facility code is large for {0}-{1}", Facility, CardNumber);
                            }
                        }
                        else
                        {
                            FullCardNumber = Facility * (BigInteger)Math.Pow(10, iUserIDSize) + CardNumber;
                        }
                    }
                    return FullCardNumber;

                case CardFormatType.Universal:
                    CardNumber = Util.ToBcd(CardNumber, true);
                    Facility = Util.ToBcd(Facility, true);
                    break;

                case CardFormatType.Short:
                    CardNumber = Util.ToBcd(CardNumber, false);
                    Facility = Util.ToBcd(Facility, false);
                    break;

                case CardFormatType.Other:
                    break;
            }

            
            // Binary limits: the card must be below 2^user size, so 65535 fits 16 bits and 65536
            // does not, and the facility must likewise be below 2^facility size. Warnings show the
            // values from before the BCD conversion.
            if (CardNumber >= (BigInteger.One << iUserIDSize))//UniversalCard)
            {
                if (bActiveCard)
                {
                    cmndMsg.AdditionalInfo.Append(LogLevel.Warning, "Card number is large for {0}-{1}", EncodedFacility, EncodedCardNumber);
                }
            }
            else if (Facility >= (BigInteger.One << iFacilityIDSize))//UniversalCardFacility)
            {
                if (bActiveCard)
                {
                    cmndMsg.AdditionalInfo.Append(LogLevel.Warning, "Facility code is large for {0}-{1}", EncodedFacility, EncodedCardNumber);
                }
            }
            else
            {
                FullCardNumber = (Facility << iUserIDSize) + CardNumber;
            }
 
            return FullCardNumber;
        }
        /// <summary>
        /// Sends one card's packets in CardKey order and reports whether the card was added or
        /// removed. For each signifier, check collects the doors that already have a timezone. A
        /// later non-0xFF packet for such a door is warned about and dropped for that door, so the
        /// timezone seen first in key order stays. A later 0xFF packet is dropped for that door
        /// when the card numbers match, so it does not undo the grant.
        /// </summary>
        protected async Task<Result> sendCard(Dictionary<CardKey, SITEDUPDATEUSER> commands, int LastCardID, int DeviceAddress)
        {
            int added = 0;
            int deleted = 0;
            SITEDUPDATEUSER check = new SITEDUPDATEUSER();
            READERSETUP.Signifier iSignifier = READERSETUP.Signifier.None;

            BigInteger FullCardNumber = 0;
            foreach (var pair in commands.OrderBy(item => item.Key))
            {
                SITEDUPDATEUSER command = pair.Value;
                if (iSignifier != command.suc.bSignifier)
                {
                    check = new SITEDUPDATEUSER();
                    iSignifier = command.suc.bSignifier;
                }

                if (command.suc.bTimezone != 0xFF)
                {//clear full card number for remove command
                    FullCardNumber = command.suc.FullCardNumber;
                }

                // count is the number of doors this packet still sets after filtering. Address
                // ends as the highest such door and is used to name the door in a no-room error.
                int count = 0;
                int Address = -1;

                for (int i = 0; i <= 99; i++)
                {
                    // Скомпенсируем попытку записать одну и ту же карту в одну и ту же сигнатуру, но с разными TimezoneID
                    if (check.DoorMap[i] && command.DoorMap[i])
                    {
                        if (command.suc.bTimezone != 0xFF)
                        {
                            // The warning names the door; if the address maps to no door, it is
                            // reported as a floor through the ECU map.
                            int OID = deviceMap.Millennium2iAccess(ObjectType.DCDDoor, controllerObject.ID, i, i, ObjectType.DCDDoor);
                            if (OID < 0)
                            {
                                int afAddr = controllerObject.EcuMap.GetEcuAddress(i);
                                int anRelayNumber = controllerObject.EcuMap.GetEcuRelay(i);
                                OID = deviceMap.Millennium2iAccess(ObjectType.DCDFloor, controllerObject.ID, afAddr, anRelayNumber, ObjectType.DCDElevator, false);
                                cmndMsg.AdditionalInfo.Append(LogLevel.Warning, "The floor with ID={0}(Address={1}) is assigned a card {2}-{3} with different time intervals. TimezoneID {4} will be used", OID, anRelayNumber, command.suc.Facility, command.suc.CardNumber, timePeriodMap.HardwareID2TimePeriodID(check.suc.bTimezone)); // NO LOC
                            }
                            else
                            {
                                cmndMsg.AdditionalInfo.Append(LogLevel.Warning, "The door with ID={0}(Address={1}) is assigned a card {2}-{3} with different time intervals. TimezoneID {4} will be used", OID, i, command.suc.Facility, command.suc.CardNumber, timePeriodMap.HardwareID2TimePeriodID(check.suc.bTimezone)); // NO LOC
                            }
                        }
                        if (command.suc.FullCardNumber == FullCardNumber)
                        { //one card include again - skip
                            command.DoorMap[i] = false;
                        }
                    }
                    // Doors marked in noRoom are not counted. The first packet to claim a door
                    // within this signifier sets it in check.
                    if (command.DoorMap[i] && !noRoom.DoorMap[i])
                    {
                        Address = i;
                        count++;

                        if (!check.DoorMap[i])
                        {
                            check.DoorMap[i] = true;
                            check.suc.bTimezone = command.suc.bTimezone;
                        }
                    }
                }
                if (count > 0) // False, если карта повторяется, и её не нужно отправлять
                {
                    // When a single device was given, the card counts only if the packet touches
                    // it. added and deleted are flags, not sums, so a card with three packets
                    // still adds 1.
                    if (DeviceAddress == -1 || IsUsed(command.DoorMap, DeviceAddress))
                    {
                        if (command.suc.bTimezone != 0xFF)
                        {
                            added = 1;
                        }
                        else
                        {
                            deleted = 1;
                        }
                    }
                    // A NoRoomException marks the door, or a block of floor addresses for an
                    // elevator, in noRoom and logs an error. The remaining packets are still sent.
                    try
                    {
                        await cmndMsg.SendPacket(command, cmndMsg.Priority);
                    }
                    catch (NoRoomException)
                    {
                        int OID = deviceMap.Millennium2iAccess(ObjectType.DCDDoor, controllerObject.ID, Address, Address, ObjectType.DCDDoor);
                        if (OID < 0)
                        {
                            int afAddr = controllerObject.EcuMap.GetEcuAddress(Address);
                            OID = deviceMap.Millennium2iAccess(ObjectType.DCDElevator, controllerObject.ID, afAddr, afAddr, ObjectType.DCDElevator);
                            // Worked values: for ECU address 5, (6 - 5) * 16 - 12 = 4, marking
                            // addresses 4 to 19. For address 6 the index starts at -12, so only 0
                            // to 3 are marked because negative indexes are skipped.
                            int idx = 6 - afAddr;
                            idx = idx * 16 - 12;
                            for (int i = 0; i < 16; i++)
                            {
                                if (idx >= 0)
                                {
                                    noRoom.DoorMap[idx] = true;
                                }
                                idx++;
                            }
                            cmndMsg.AdditionalInfo.Append(LogLevel.Error, "The Elevator with ID={0}(Address={1}) is no room", OID, afAddr);
                        }
                        else
                        {
                            noRoom.DoorMap[Address] = true;
                            cmndMsg.AdditionalInfo.Append(LogLevel.Error, "The Door with ID={0}(Address={1}) is no room", OID, Address);
                        }
                    }
                }
            }
            return new Result(added, deleted);
        }
        
        /// <summary>
        /// Tells whether a packet's door map touches the device at address. If the address maps to
        /// an ECU that carries an elevator, NumEcuRelays relay addresses are checked from that
        /// ECU's first floor address. Otherwise only the single door bit is read.
        /// </summary>
        protected bool IsUsed(bool[] map, int address)
        {
            bool used = false;
            int nEcu = controllerObject.EcuMap.EcuNumber2Address(address);
            if (deviceMap.IsDeviceExist(ObjectType.DCDElevator, controllerObject.ID, nEcu))
            {
                int nRelay = controllerObject.EcuMap.GetFloorAddress(nEcu, 0);
                for (int i = nRelay + controllerObject.EcuMap.NumEcuRelays, relayAddress = nRelay; relayAddress < i; ++relayAddress)
                {
                    if (relayAddress >= 0 && map[relayAddress])
                    {
                        used = true;
                        break;
                    }
                }
            }
            else
            {
                used = map[address];
            }

            return used;
        }
        protected Task updateCardsOnController(bool deleteAll, int? CardID = null)
        {
            return sqlAccess.DCDCardsOnControllers_UpdateAsync(controllerObject.ID, deleteAll ? 1 : 0, CardID);
        }

        /// <summary>
        /// Timer action: posts an incremental download for this controller's cardholders, stamped
        /// with the refresh time. ObjectID 0 makes download run one pass with no cardholder filter.
        /// </summary>
        protected void Refresh(DateTime refreshTime)
        {
            logger.LogInformation("Refresh cardRow  on Controller ID {0}", controllerObject.ID);
            var cmndMsg = new CommandMessageID()
            {
                Time = refreshTime,
                HardwareType = HardwareType.DCDMillennium,
                CompanyID = DcdCommunicator.Instance.CustomerID,
                CommandID = HardwareCommands.IncrementalCardholderDownload,
                ObjectID = 0,
                ObjectType = ObjectType.Cardholder,
            };
            controllerObject.SendCommandMessage(cmndMsg);
        }

        /// <summary>
        /// Next timer wake-up: the earliest of the four activation and expiration values returned
        /// for nowTime. DateTime.MinValue means none and becomes MaxValue, so when all four are
        /// missing the result is DateTime.MaxValue. Example: an expiration two hours away and an
        /// activation time ninety minutes away, with the others missing, give the ninety-minute
        /// one.
        /// </summary>
        protected async Task<DateTime> getRefreshCardholderTime(DateTime nowTime)
        {
            var refreshTime = await sqlAccess.DCDCards_GetRefreshTimeAsync(nowTime, controllerObject.ID);

            DateTime expirationDate = refreshTime.ExpirationDate;
            DateTime activationDate = refreshTime.ActivationDate;
            DateTime expirationTime = refreshTime.ExpirationTime;
            DateTime activationTime = refreshTime.ActivationTime;
            if (expirationDate == DateTime.MinValue)
            {
                expirationDate = DateTime.MaxValue;
            }
            if (activationDate == DateTime.MinValue)
            {
                activationDate = DateTime.MaxValue;
            }
            if (expirationTime == DateTime.MinValue)
            {
                expirationTime = DateTime.MaxValue;
            }
            if (activationTime == DateTime.MinValue)
            {
                activationTime = DateTime.MaxValue;
            }

            expirationDate = (expirationDate < activationDate) ? expirationDate : activationDate;
            expirationDate = (expirationDate < expirationTime) ? expirationDate : expirationTime;
            expirationDate = (expirationDate < activationTime) ? expirationDate : activationTime;
            return expirationDate;
        }
        /// <summary>
        /// Rebuilds the database card map and card access-level map once per command ID, under the
        /// shared static lock. The ID is recorded before the filters, so a command that does not
        /// qualify is not considered again either. Only cardholder commands, DownloadCardholders,
        /// or a control-panel command with ID 0 qualify. A nonzero object ID limits the update to
        /// that object, and the update is skipped when OnlyForControllerID is present.
        /// </summary>
        protected async Task UpdateCardMap(CommandMessageEx cmndMsg)
        {
            using (await wait.LockAsync((int)cmndMsg.Priority))
            {
                if (!CommandsID.Add(cmndMsg.ID))
                {
                    return;
                }
                if (CommandsID.Count >= 5000)
                {
                    // HashSet order is unspecified, so the entry removed is not necessarily the
                    // oldest ID.
                    CommandsID.Remove(CommandsID.First());
                }
                if (!(cmndMsg.ObjectType == ObjectType.Cardholder || cmndMsg.CommandID == HardwareCommands.DownloadCardholders ||
                    (cmndMsg.ObjectType == ObjectType.ControlPanel && cmndMsg.ObjectID == 0)))
                {
                    return;
                }

                int? objectID = null;
                if (cmndMsg.ObjectID != 0)
                {
                    objectID = cmndMsg.ObjectID;
                    if (cmndMsg.AdditionalParameters.ContainsKey(AdditionalParametersEnum.OnlyForControllerID))
                    {
                        return;
                    }
                }
                await sqlAccess.DCDCardsMap_UpdateAsync(objectID);
                await sqlAccess.DCDCardAccessLevelsMap_UpdateAsync(objectID);
            }
        }

        /// <summary>
        /// Serializes the online devices as Root/row elements with ObjectID and ObjectTypeID
        /// attributes, with no XML declaration, and asks the database for this controller's last
        /// download time. A null result becomes default(DateTime), equal to DateTime.MinValue,
        /// which makes download return without reading rows.
        /// </summary>
        public async Task<DateTime> GetLastUpdateTime(IEnumerable<OnlineState> onlineEnumerator)
        {
            StringBuilder sb = new StringBuilder();
            var settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;
            XmlWriter writer = XmlWriter.Create(sb, settings);
            writer.WriteStartElement("Root");
            foreach (var item in onlineEnumerator)
            {
                writer.WriteStartElement("row");
                writer.WriteAttributeString("ObjectID", item.ObjectID.ToString());
                writer.WriteAttributeString("ObjectTypeID", ((int)item.DeviceType).ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.Close();

            return await sqlAccess.DCDCardDownloadDate_GetAsync(controllerObject.ID, sb.ToString()) ?? default(DateTime);
        }
        /// <summary>
        /// Writes the same device XML with updateTime; download passes its start time.
        /// </summary>
        protected Task SetLastUpdateTime(IEnumerable<OnlineState> onlineEnumerator, DateTime updateTime)
        {
            StringBuilder sb = new StringBuilder();
            var settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;
            XmlWriter writer = XmlWriter.Create(sb, settings);
            writer.WriteStartElement("Root");
            foreach (var item in onlineEnumerator)
            {
                writer.WriteStartElement("row");
                writer.WriteAttributeString("ObjectID", item.ObjectID.ToString());
                writer.WriteAttributeString("ObjectTypeID", ((int)item.DeviceType).ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            writer.Close();

            return sqlAccess.DCDCardDownloadDate_UpdateAsync(controllerObject.ID, updateTime, sb.ToString(), 0);
        }
        /// <summary>
        /// Card count from the database map for one object on this controller.
        /// </summary>
        public async Task<DCDCardsMapCount> GetCardsCount(int objectID, ObjectType typeID)
        {
            return await sqlAccess.DCDCardsMap_GetCountAsync(controllerObject.ID, objectID, typeID);
        }
        public RefreshTimer RefreshTimer
        {
            get { return refreshTimer; }
        }
        /// <summary>
        /// Commands above IncremetalDownloadCommand never skip a card. Below PriorityUpdateRec they
        /// record it, but only while a pass at or below IncremetalDownloadCommand has opened the
        /// set. Commands at or below IncremetalDownloadCommand only test the set, so they skip
        /// cards recorded by those other commands during their own pass.
        /// </summary>
        protected bool IsCardUpdated(int ID, CommandMessageEx cmnd)
        {
            bool result = false;
            lock (updatedCardSet)
            {
                if (cmnd.Priority > CommandPriority.IncremetalDownloadCommand)
                {
                    if (IsInitializedUpdateCardSet && cmnd.Priority < CommandPriority.PriorityUpdateRec)
                    {
                        updatedCardSet.Add(ID);
                    }
                }
                else
                {
                    result = updatedCardSet.Contains(ID);
                }
            }

            return result;
        }
        /// <summary>
        /// Only commands at or below IncremetalDownloadCommand change the set. They clear it and
        /// open recording at pass start (true), and close it at pass end or abort (false); other
        /// commands leave it unchanged here.
        /// </summary>
        protected void InitUpdateCardSet(bool isActivate, CommandMessageEx cmnd)
        {
            lock (updatedCardSet)
            {
                if (cmnd.Priority <= CommandPriority.IncremetalDownloadCommand)
                {
                    updatedCardSet.Clear();
                    IsInitializedUpdateCardSet = isActivate;
                }
            }
        }
    }
}
