/*
 * Turns history answers from a DCD controller into hardware event messages and follow-up commands.
 * Process checks the packet, splits it into HISTORYACT records and passes each one to the
 * one-argument Translate. That Translate applies immediate device-online changes and queues one
 * HistoryQueueItem per matching EventMap entry. ProcessQueue then drains the queue through the
 * two-argument Translate, which resolves object IDs, the cardholder and the parent chain before
 * sending the event. Pending items survive a restart through the static PersistHistoryQueue: the
 * constructor claims its controller's items and Stop hands them back.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Threading;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Common.DCD;
using GalleLin.Communicators.DcdCommunicator.Driver;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.ServerCommon;
using static GalleLin.Communicators.DcdCommunicator.DCDSettings;
using static GalleLin.Communicators.DcdCommunicator.Driver.READERSETUP;
using static GalleLin.Communicators.DcdCommunicator.HistoryTranslator;
using CardFormatType = GalleLin.Common.CardFormatType;
using HardwareType = GalleLin.Common.HardwareType;
using CommunicatorType = GalleLin.Common.HardwareType;

namespace GalleLin.Communicators.DcdCommunicator
{
    internal class HistoryTranslator : DCDObject
    {
        /// <summary>
        /// Used by H_INVALID_USER handling: an event is acted on only if its time is within one
        /// minute of now, before or after, because Duration() drops the sign.
        /// </summary>
        private readonly TimeSpan MaxTimeDifference = new TimeSpan(0, 1, 0);

        /// <summary>
        /// Shared by all translator instances; items are told apart by the controller ID in their
        /// record, and every access here holds a lock on this object.
        /// </summary>
        private static DcdPersistQueue<HistoryQueueItem> PersistHistoryQueue = new DcdPersistQueue<HistoryQueueItem>("DcdCommunicator");

        /// <summary>
        /// Per-instance work list. ProcessQueue handles index 0 and removes it only after it was
        /// sent or dropped, so an item that raises a severe SqlException stays at the head for the
        /// next call.
        /// </summary>
        private List<HistoryQueueItem> HistoryQueue = new List<HistoryQueueItem>();

        /// <summary>
        /// Static lookup from history action and device type to zero or more EventMap.Item entries,
        /// so one history record can produce several events.
        /// </summary>
        protected static EventMap eventMap = new EventMap();

        private readonly ParkingCard parkingCard;
        private ILogger logger;

        /// <summary>
        /// Outcome of Process: None for an answer of one byte or less, Retry for a CRC failure,
        /// More when a batch of 16 records arrived, SqlError when a SqlException reached Process,
        /// and OK otherwise, including malformed packets that are only logged.
        /// </summary>
        public enum Result
        {
            None,
            OK,
            More,
            Retry,
            SqlError
        }


        /// <summary>
        /// Pairs a parsed record with one of its mapped events; marked Serializable because these
        /// items are stored in PersistHistoryQueue between runs.
        /// </summary>
        [Serializable]
        private struct HistoryQueueItem
        {
            public HISTORYACT HistoryAct;
            public EventMap.Item EventMapItem;
        }

        /// <summary>
        /// Holds only the most recently resolved card, so consecutive events from the same card
        /// skip the format and card lookups; it is replaced as a whole rather than changed in
        /// place.
        /// </summary>
        protected volatile CardholderCache cardholderCache = new CardholderCache();
        /// <summary>
        /// Card formats per (object ID, object type), each tuple holding user-code size, facility
        /// size, card format ID and card type; filled lazily by GetDoorCardFormats under
        /// DoorCardFormatsCacheLocker.
        /// </summary>
        protected Dictionary<Tuple<int, ObjectType>, List<Tuple<short, short, int, CardFormatType>>> DoorCardFormatsCache = new Dictionary<Tuple<int, ObjectType>, List<Tuple<short, short, int, CardFormatType>>>();
        protected SemaphoreSlim DoorCardFormatsCacheLocker = new SemaphoreSlim(1);

        public HistoryTranslator(ControllerObject controllerObject)
            : base(controllerObject)
        {
            logger = DCDSettings.Default.ServiceProvider
                .GetRequiredService<ILogger<HistoryTranslator>>();
            parkingCard = DCDSettings.Default.ServiceProvider
                .GetRequiredService<ParkingCard>();
            // Moves this controller's stored items out of the shared queue into the local list, so
            // work left by an earlier Stop is handled before anything added later.
            lock (PersistHistoryQueue)
            {
                var q = PersistHistoryQueue.GetRange(item => (item.HistoryAct.ControllerID == controllerObject.ID));
                HistoryQueue.AddRange(q);
                PersistHistoryQueue.RemoveRange(item => (item.HistoryAct.ControllerID == controllerObject.ID));
            }
        }

        public void Stop()
        {
            // Hands unfinished work back to the shared queue so Serialize can store it; the local
            // list is emptied so nothing is handled twice.
            lock (PersistHistoryQueue)
            {
                PersistHistoryQueue.AddRange(HistoryQueue);
                HistoryQueue.Clear();
            }
        }

        /// <summary>
        /// Static, so one call stores the pending items of all controllers; it takes the same lock
        /// as the constructor and Stop.
        /// </summary>
        public static void Serialize()
        {
            lock (PersistHistoryQueue)
            {
                PersistHistoryQueue.Serialize();
            }
        }

        public async Task<Result> Process(AnswerPacket answer)
        {
            try
            {
                // With no answer, only the queue is drained, which gives items left by an earlier
                // failure another attempt.
                if (answer == null)
                {
                    await ProcessQueue();
                    return Result.OK;
                }
                if (answer.Length <= 1)
                {
                    return Result.None;
                }
                this.logger.LogTrace("Recv {0}", answer);

                if (!answer.IsCrcOK)
                {
                    if (answer.Length > 0)
                    {
                        this.logger.LogWarning("Recv Invalid Crc {0}", answer);
                    }
                    return Result.Retry;
                }

                var pc = answer.GetProtocolChar(1);
                // Payload size leaves out the five header bytes skipped at the offset below and
                // three trailing bytes; for example a 488-byte answer leaves 480 bytes, which is
                // 16 records of 30.
                int DataLen = answer.Length - 5 - 3;
                Int32 itemLen = 0, Cnt = 0;
                bool Err = false;
                switch (pc)
                {
                    // Records are 30 bytes, or 26 if 30 does not divide the payload. A valid
                    // length returns at once, More when the division gives 16 and OK otherwise,
                    // without reaching the record loop below.
                    case ProtocolChar.MSOM31:
                        itemLen = 30;
                        Err = (0 != DataLen % itemLen);
                        if (Err)
                        {
                            itemLen = 26;
                            Err = (0 != DataLen % itemLen);
                        }
                        Cnt = DataLen / itemLen;
                        if (!Err)
                        {
                            return Cnt == 16 ? Result.More : Result.OK;
                        }
                        break;
                    case ProtocolChar.MSOM36:
                        itemLen = 33;
                        Err = (DataLen < itemLen);
                        // Record count is one more than the number of 0x1D bytes in the whole
                        // buffer, so 15 such bytes give 16 and More; only a payload shorter than
                        // one record is rejected.
                        Cnt = answer.Buffer.Count(item => item == 0x1D) + 1;
                        if (!Err)
                        {
                            return Cnt == 16 ? Result.More : Result.OK;
                        }
                        break;
                    // MSOM9 and MSOM35 go on to the record loop; Cnt is still zero here and is
                    // counted there.
                    case ProtocolChar.MSOM9:
                        itemLen = 30;
                        Err = (0 != DataLen % itemLen);
                        break;
                    case ProtocolChar.MSOM35:
                        itemLen = 33;
                        Err = (DataLen < itemLen);
                        break;
                    default:
                        this.logger.LogInformation("Recv Invalid history answer {0}", answer);
                        return Result.OK;
                }
                // A bad length is logged and answered with OK rather than Retry.
                if (Err)
                {
                    this.logger.LogInformation("Recv Invalid histoty length {0}", answer);
                    return Result.OK;
                }

                // Site ID is read once from the header and stamped on every record of this answer.
                ushort SiteId = answer.GetSite(2);

                answer.Offset = 5; // STX + CHK + CTRL + PROTOCOL CHAR + GLOBAL CTRL
                // Loop requires a full record plus the three trailing bytes to remain. Init
                // returns the bytes it consumed, which advances Offset. If each Init takes 30
                // bytes of a 488-byte answer, Offset runs 5, 35, … 455 and the loop stops at 485
                // after 16 records.
                while (answer.Length - answer.Offset >= itemLen + 3)
                {
                    var st = new HISTORYACT();
                    answer.Offset += st.Init(this.controllerObject, pc, answer, itemLen);
                    st.wSiteID = SiteId;
                    Translate(st);
                    Cnt++;
                }

                // Records queued above are sent before returning, so a severe SqlException
                // rethrown by ProcessQueue becomes SqlError for this answer.
                await ProcessQueue();
                return Cnt == 16 ? Result.More : Result.OK;
            }
            catch (SqlException e)
            {
                logger.LogError(e, "HistoryTranslator.Process() SQLException {0}", answer);
                return Result.SqlError;
            }
            catch (Exception ex)
            {
                // Any other failure, such as one while parsing, is logged and reported as OK.
                this.logger.LogError(ex, "Recv Invalid History {0}", answer);
                return Result.OK;
            }
        }

        private async Task ProcessQueue()
        {
            var item = new HistoryQueueItem();
            while (HistoryQueue.Count > 0)
            {
                try
                {
                    item = HistoryQueue[0];
                    await Translate(item.HistoryAct, item.EventMapItem);
                }
                catch (Exception ex)
                {
                    // Walks the InnerException chain, since the SqlException may arrive wrapped in
                    // another exception.
                    var sqlEx = ex;
                    while (sqlEx != null && !(sqlEx is SqlException))
                    {
                        sqlEx = sqlEx.InnerException;
                    }
                    if (sqlEx != null)
                    {
                        foreach (SqlError s in ((SqlException)sqlEx).Errors)
                        {
                            // In SQL Server, severity 20 and above marks fatal errors. Rethrowing
                            // skips RemoveAt, so the failed item is tried again on the next call.
                            // Any other error drops the item after logging it.
                            if (s.Class >= 20)
                            {
                                throw sqlEx;
                            }
                        }
                    }
                    this.logger.LogInformation(ex, "Process Invalid History {0}", item.HistoryAct.ToString());
                }
                HistoryQueue.RemoveAt(0);
            }
        }

        /// <summary>
        /// Applies the record's immediate effects and fans it out into queue items, one per mapped
        /// event. Polling fail and restore change the device's online state right away. A passback
        /// failure is rewritten as H_VALID_USER_OUT when antipassback is disabled, so it maps to
        /// that action's events. An unmapped action and device pair is logged as unknown and queues
        /// nothing.
        /// </summary>
        private void Translate(HISTORYACT ha)
        {
            switch (ha.HistoryAction)
            {
                case HistoryActionType.H_POLLING_FAIL:
                    controllerObject.SetDeviceOnline(ha.BoardNumber, false);
                    break;
                case HistoryActionType.H_POLLING_RESTORED:
                    controllerObject.SetDeviceOnline(ha.BoardNumber, true);
                    break;
                case HistoryActionType.H_PASSBACK_FAIL:
                    if (!controllerObject.Config.EnabledAntipassback)
                    {
                        ha.HistoryAction = HistoryActionType.H_VALID_USER_OUT;
                    }
                    break;
            }
            var em = eventMap.GetMap(ha.HistoryAction, ha.DeviceType);
            var str = ha.ToString();
            if (!em.MoveNext())
            {
                this.logger.LogWarning("Receive unknown history data{1}{0}", str, Environment.NewLine);
                return;
            }
            this.logger.LogInformation("Receive history data{1}{0}", str, Environment.NewLine);
            do
            {
                var item = new HistoryQueueItem { HistoryAct = ha, EventMapItem = em.Current };
                HistoryQueue.Add(item);
            } while (em.MoveNext());
        }

        /// <summary>
        /// Builds and sends one event for a record and one mapping entry. It returns without
        /// sending when the device cannot be found, or, for Surrogate events, when the cardholder
        /// cannot be found.
        /// </summary>
        private async Task Translate(HISTORYACT ha, EventMap.Item mapItem)
        {
            var em = new HardwareEventMessage();

            em.Time = controllerObject.ControllerTimeToLocalTime(ha.HistoryTime);
            em.TimeOffset = controllerObject.GetTimeOffset(em.Time);
            em.Tenants = new List<int>() { controllerObject.Config.TenantID };
            em.StateValueID = mapItem.StateValueID;
            em.ObjectTypeID = mapItem.TypeID;
            // A mapping address other than -1 redirects the event to a fixed device of the
            // mapping's type. The record's DeviceID and DeviceType are overwritten, so the lookups
            // below use them.
            if (mapItem.Address != -1)
            {
                ha.DeviceID = mapItem.Address;
                ha.DeviceType = mapItem.TypeID;
            }

            // When the event concerns something other than the board itself, the board becomes the
            // origin; a non-positive lookup result leaves OriginTypeID unset.
            if (ha.DeviceType != ha.BoardType)
            {
                em.OriginID = deviceMap.Millennium2iAccess(
                    ha.BoardType,
                    controllerObject.ID,
                    ha.BoardID,
                    ha.BoardID,
                    ha.BoardType,
                    true);
                if (em.OriginID > 0)
                {
                    em.OriginTypeID = ha.BoardType;
                }
            }

            var ObjectID = deviceMap.Millennium2iAccess(
                ha.DeviceType,
                controllerObject.ID,
                ha.BoardID,
                ha.DeviceID,
                ha.BoardType,
                true);

            // A lookup result of -1 drops the event without sending anything.
            if (ObjectID == -1)
            {
                return;
            }

            // The alternative state is used only when the first alarm row for the object is in
            // Ajar mode with a nonzero ajar time.
            if (mapItem.AlternativeStateValueID != null)
            {
                var dd = (await sqlAccess.DCDDoorAlarms_GetListAsync(ObjectID)).First();
                if ((dd.AlarmPointMode == AlarmPointMode.Ajar) && (dd.AjarTime != 0))
                {
                    em.StateValueID = mapItem.AlternativeStateValueID;
                }
            }

            // Resolves the card in the record against the card formats stored for ObjectID under
            // the board type.
            var cache = await GetCardholder(ha, ObjectID, ha.BoardType);

            em.ObjectID = ObjectID;

            // For Surrogate events the cardholder becomes the object and the device the origin,
            // and without a known cardholder nothing is reported. For other events a known
            // cardholder is attached as the origin instead.
            if (em.ObjectTypeID == ObjectType.Surrogate)
            {
                em.OriginTypeID = ha.BoardType;
                em.OriginID = ObjectID;
                em.ObjectID = cache.CardholderID;
                if (cache.CardholderID == -1)
                {
                    return;
                }
            }
            else if (cache.CardholderID != -1)
            {
                em.OriginTypeID = ObjectType.Surrogate;
                em.OriginID = cache.CardholderID;
            }

            // With no user code both values are -1. When no format covers the signifier, the raw
            // full code is used as the card number and the facility stays -1.
            em.CardNumber = (long)cache.UserCode.CardNumber;
            em.FacilityCode = (short)cache.UserCode.Facility;
            // ParentInfo is a comma list of type:id pairs from communicator down to object. For
            // example, controller 7, board origin 3 and door 12 give DCD:7,Board:3,Door:12, with
            // the type names written as their integer enum values. Surrogate origins and DCDSite
            // or Surrogate objects are left out.
            em.ParentInfo = string.Format("{0}:{1}", (int)(CommunicatorType.DCD), this.controllerObject.ID);
            if ((em.OriginID > 0) && (em.OriginTypeID != ObjectType.Surrogate))
            {
                em.ParentInfo += string.Format(",{0}:{1}", (int)em.OriginTypeID, em.OriginID);
            }
            if ((em.ObjectTypeID != ObjectType.DCDSite) && (em.ObjectTypeID != ObjectType.Surrogate))
            {
                em.ParentInfo += string.Format(",{0}:{1}", (int)em.ObjectTypeID, em.ObjectID);
            }

            switch (ha.HistoryAction)
            {
                // After a cold reset a full online download is scheduled for the object, carrying
                // the FirstRelayMode parameter with a null value.
                case HistoryActionType.H_COLD_RESET:
                    {
                        var msg = new CommandMessage();
                        msg.CommandID = HardwareCommands.SERIAL_CONTROLLER_ONLINE_DOWNLOAD;
                        msg.ObjectID = em.ObjectID;
                        msg.ObjectType = em.ObjectTypeID;
                        msg.AdditionalParameters.Add(CommandMessage.AdditionalParametersEnum.FirstRelayMode, null);
                        controllerObject.DelayCommands.Add(msg, 1);
                        break;
                    }

                // Restoration is scheduled with a delay of 10 rather than sent at once, so a later
                // H_POLLING_FAIL can still withdraw it below.
                case HistoryActionType.H_POLLING_RESTORED:
                    {
                        var msg = new CommandMessage();
                        msg.CommandID = HardwareCommands.CONTROLLER_ONLINE_RESTORED;
                        msg.ObjectID = em.ObjectID;
                        msg.ObjectType = em.ObjectTypeID;
                        controllerObject.DelayCommands.Add(msg, 10);
                        break;
                    }

                case HistoryActionType.H_POLLING_FAIL:
                    {
                        // Cancels a pending restore for the same object, so a controller that
                        // dropped again is not handled as restored.
                        controllerObject.DelayCommands.Remove(new CommandMessage()
                        {
                            CommandID = HardwareCommands.CONTROLLER_ONLINE_RESTORED,
                            ObjectID = em.ObjectID,
                            ObjectType = em.ObjectTypeID
                        });
                        break;
                    }

                case HistoryActionType.H_FLASH_STATED:
                case HistoryActionType.H_FLASH_ABORTED:
                    {
                        controllerObject.SetFirmwareDownloadStarted();
                        break;
                    }
                // Only events on a cardholder with a known card ID, and only near-real-time ones,
                // start invalid-card handling; older history is not acted on.
                case HistoryActionType.H_INVALID_USER:
                    {
                        if ((cache.CardID > 0) && (em.ObjectTypeID == ObjectType.Surrogate))
                        {
                            if ((DateTime.Now - em.Time).Duration() < MaxTimeDifference)
                            {
                                await ProcessInvalidUser(em, cache.CardID);
                            }
                        }
                        break;
                    }
                // Toggle mode is checked for door unlock events only; the event itself is still
                // sent afterwards.
                case HistoryActionType.H_UNLOCK:
                case HistoryActionType.H_UNLOCK_END:
                    {
                        if (em.ObjectTypeID == ObjectType.DCDDoor)
                        {
                            await ProcessToggleMode(em, ha.HistoryAction);
                        }
                        break;
                    }
            }

            // Reached by every record not dropped above, after any command side effects.
            em.SendEvent();
        }

        /// <summary>
        /// Implements door toggle mode: successive unlock events within the toggle time period
        /// switch the stored status between Unlock and Regular, and the relay is commanded to
        /// match. Example: stored Regular, an H_UNLOCK inside the period gives Unlock and
        /// SERIAL_SET_RELAY_UNLOCK. The next H_UNLOCK gives Regular and SERIAL_SET_RELAY_NORMAL. An
        /// H_UNLOCK_END while already Regular changes nothing and sends nothing.
        /// </summary>
        private async Task ProcessToggleMode(HardwareEventMessage em, HistoryActionType action)
        {
            var doorsTogleStatuses = await sqlAccess.DCDDoors_GetToggleStatusAsync(em.ObjectID);

            var doorsTogleStatus = doorsTogleStatuses.FirstOrDefault();

            // Doors without a toggle row, or with toggle mode off, are left alone.
            if (doorsTogleStatus == null || !doorsTogleStatus.ToggleMode)
            {
                return;
            }

            var toggleTimePeriod = doorsTogleStatus.ToggleTimePeriod;
            var currentStatus = EventStateValue.DCDDoor.ToggleStatus.ValueIDs.NoEvent;
            var lastStatus = (EventStateValue.DCDDoor.ToggleStatus.ValueIDs)doorsTogleStatus.ToggleStatus;
            var isNotForUnlockEvent = false;

            // A Lock status is never changed by unlock events in this method.
            if (lastStatus == EventStateValue.DCDDoor.ToggleStatus.ValueIDs.Lock)
            {
                return;
            }

            switch (action)
            {
                case HistoryActionType.H_UNLOCK:
                    {
                        // use controller's time to activeTime
                        var activeTime = controllerObject.LocalTimeToControllerTime(em.Time);

                        // Period check uses controller time, because em.Time was already converted
                        // to local time.
                        var isActive = DcdCommunicator.Instance.TimePeriodManager.IsActive(toggleTimePeriod, HardwareType.DCD, activeTime, controllerObject.Config.TenantID);

                        if (!isActive)
                        {
                            return;
                        }

                        var timeDiff = DateTime.Now - em.Time;

                        // History older than the configured number of seconds is logged and does
                        // not change the toggle status or the relay.
                        if (timeDiff.TotalSeconds > DCDSettings.Default.ToggleModeMaxTimeDifferent)
                        {
                            logger.LogWarning("Skip toggle event for door ID={0}. Event Time={1}, Current Time={2}", em.ObjectID, em.Time, DateTime.Now);
                            return;
                        }

                        // Any status other than Unlock, including NoEvent, moves to Unlock.
                        if (lastStatus == EventStateValue.DCDDoor.ToggleStatus.ValueIDs.Unlock)
                        {
                            currentStatus = EventStateValue.DCDDoor.ToggleStatus.ValueIDs.Regular;
                            isNotForUnlockEvent = false;
                        }
                        else
                        {
                            currentStatus = EventStateValue.DCDDoor.ToggleStatus.ValueIDs.Unlock;
                            isNotForUnlockEvent = true;
                        }

                        break;
                    }
                case HistoryActionType.H_UNLOCK_END:
                    {
                        // End of unlock returns the door to Regular; if it is already Regular, the
                        // check below skips all work.
                        currentStatus = EventStateValue.DCDDoor.ToggleStatus.ValueIDs.Regular;
                        isNotForUnlockEvent = false;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            // Status is written before the command goes out; the relay is set to unlock when the
            // new status is Unlock and to normal otherwise.
            if (currentStatus != EventStateValue.DCDDoor.ToggleStatus.ValueIDs.NoEvent && currentStatus != lastStatus)
            {
                var statusState = new EventStateValue.DCDDoor.ToggleStatus(currentStatus);
                await sqlAccess.ObjectStatus_UpdateAsync(em.ObjectID, statusState.StateID, ObjectType.DCDDoor, Convert.ToInt16(statusState.ValueID));

                var commands = new CommandMessage[]
                {
                    new CommandMessage() { ObjectID = em.ObjectID, ObjectType = em.ObjectTypeID, CompanyID = DcdCommunicator.Instance.CustomerID, CommandID = isNotForUnlockEvent ? HardwareCommands.SERIAL_SET_RELAY_UNLOCK : HardwareCommands.SERIAL_SET_RELAY_NORMAL }
                };

                await DcdCommunicator.Instance.SendCommandMessageAsync(commands);
            }
        }

        /// <summary>
        /// Decides whether an invalid card at a door or elevator should lead to a resend, sent as
        /// CONTROLLER_ONLINE_RESTORED with controller, card and object IDs as parameters. For
        /// doors, parking handling may claim the card first; a door qualifies when its first relay
        /// is not in Elevator mode. An elevator qualifies when any of its car floors has a
        /// non-Elevator relay mode. Other origin types do nothing.
        /// </summary>
        private async Task ProcessInvalidUser(HardwareEventMessage em, int CardID)
        {
            bool tryDownload = false;
            if (em.OriginTypeID == ObjectType.DCDDoor)
            {
                if(await parkingCard.ProcessInvalidCard(em))
                {
                    // Parking process the invalid card
                    return;
                }

                var dd = (await sqlAccess.DCDDoors_GetListAsync(em.OriginID)).First();
                if (FirstRelayMode.Elevator != dd.FirstRelayMode)
                {
                    tryDownload = true;
                }
            }
            else if (em.OriginTypeID == ObjectType.DCDElevator)
            {
                var ddCars = (await sqlAccess.DCDElevatorCarFloor_GetListAsync(em.OriginID));
                foreach (var ddCar in ddCars)
                {
                    var floor = (await sqlAccess.DCDFloors_GetListAsync(ddCar.FloorID)).FirstOrDefault();
                    if (floor != null && FloorRelayMode.Elevator != floor.RelayMode)
                    {
                        tryDownload = true;
                        break;
                    }
                }
            }

            if (tryDownload)
            {
                var msg = new CommandMessage();
                msg.CommandID = HardwareCommands.CONTROLLER_ONLINE_RESTORED;
                msg.ObjectID = em.OriginID;
                msg.ObjectType = em.OriginTypeID;
                msg.AdditionalParameters.Add(CommandMessage.AdditionalParametersEnum.ControllerID, controllerObject.ID);
                msg.AdditionalParameters.Add(CommandMessage.AdditionalParametersEnum.CardID, CardID);
                msg.AdditionalParameters.Add(CommandMessage.AdditionalParametersEnum.AdvancedDoorID, em.ObjectID);
                await DcdCommunicator.Instance.SendCommandMessageAsync(new CommandMessage[] { msg }).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Resolved card data for one code; -1 in any field means unknown. Compare treats two
        /// entries as the same card when the signifier and full code match, ignoring the resolved
        /// IDs.
        /// </summary>
        protected class CardholderCache
        {
            public SENDUSERCODE UserCode = new SENDUSERCODE { CardNumber = -1, Facility = -1 };
            public int CardholderID = -1;
            public int CardID = -1;

            public bool Compare(CardholderCache src)
            {
                if (src == null) {
                    return false;
                }
                return (UserCode.bSignifier == src.UserCode.bSignifier) && (UserCode.FullCardNumber == src.UserCode.FullCardNumber);
            }
        }

        /// <summary>
        /// Makes the next event resolve its card again from the database.
        /// </summary>
        public void ClearCardholderCache()
        {
            cardholderCache = new CardholderCache();
        }

        /// <summary>
        /// Decodes the raw user code into facility and card number using the object's card formats,
        /// looks up the card, and stores the result as the last cardholder. A zero code returns a
        /// blank entry and leaves the cache untouched. A repeat of the last code returns the cached
        /// entry.
        /// </summary>
        private async Task<CardholderCache> GetCardholder(HISTORYACT ha, int ObjectID, ObjectType TypeID)
        {
            var cache = new CardholderCache();
            cache.UserCode.FullCardNumber = ha.UserCode;
            cache.UserCode.bSignifier = ha.bCodeSignifier;
            if (ha.UserCode == 0)
            {
                return cache;
            }
            if (cache.Compare(cardholderCache))
            {
                return cardholderCache;
            }
            cache.UserCode.CardNumber = cache.UserCode.FullCardNumber;
            var cardFormats = await GetDoorCardFormats(ObjectID, TypeID);
            // Signifier number picks the format slot: 1 gives 0, 2 gives 1, 3 gives 2, 4 gives 3;
            // any other signifier uses slot 0.
            int cardIndex = 0;
            switch (ha.bCodeSignifier)
            {
                case Signifier.Wiegand1:
                case Signifier.ABA1:
                case Signifier.ABA1Invert:
                    cardIndex = 0;
                    break;
                case Signifier.Wiegand2:
                case Signifier.ABA2:
                case Signifier.ABA2Invert:
                    cardIndex = 1;
                    break;
                case Signifier.Wiegand3:
                case Signifier.ABA3:
                case Signifier.ABA3Invert:
                    cardIndex = 2;
                    break;
                case Signifier.Wiegand4:
                case Signifier.ABA4:
                case Signifier.ABA4Invert:
                    cardIndex = 3;
                    break;
            }
            // When the object has fewer formats than the slot needs, no card is looked up and the
            // raw code stays the card number; the entry is still cached.
            if (cardFormats.Count > cardIndex)
            {
                var cardFormat = cardFormats[cardIndex];
                int numBits = cardFormat.Item1;
                int fcBits = cardFormat.Item2;
                switch (ha.bCodeSignifier)
                {
                    case Signifier.Wiegand1:
                    case Signifier.Wiegand2:
                    case Signifier.Wiegand3:
                    case Signifier.Wiegand4:
                        // Wiegand facility bits sit just above the card bits. Example with 16 card
                        // bits and 8 facility bits: 0x12ABCD gives facility 0x12 (18) and card
                        // 0xABCD (43981).
                        if (fcBits > 0)
                        {
                            cache.UserCode.Facility = cache.UserCode.FullCardNumber >> numBits;
                            cache.UserCode.Facility &= ((BigInteger.One) << fcBits) - 1;
                        }
                        cache.UserCode.CardNumber &= ((BigInteger.One) << numBits) - 1;

                        // Bcd1 and Bcd2 both decode the two values from BCD and differ only in the
                        // flag passed to Util.FromBcd.
                        switch (cardFormat.Item4)
                        {
                            case CardFormatType.Bcd1:
                                cache.UserCode.Facility = Util.FromBcd(cache.UserCode.Facility, true);
                                cache.UserCode.CardNumber = Util.FromBcd(cache.UserCode.CardNumber, true);
                                break;
                            case CardFormatType.Bcd2:
                                cache.UserCode.Facility = Util.FromBcd(cache.UserCode.Facility, false);
                                cache.UserCode.CardNumber = Util.FromBcd(cache.UserCode.CardNumber, false);
                                break;
                        }

                        break;
                    case Signifier.ABA1:
                    case Signifier.ABA1Invert:
                    case Signifier.ABA2:
                    case Signifier.ABA2Invert:
                    case Signifier.ABA3:
                    case Signifier.ABA3Invert:
                    case Signifier.ABA4:
                    case Signifier.ABA4Invert:
                        // ABA codes are decimal, so the sizes count digits. The code is
                        // zero-padded to facility plus card digits, and the facility is the fcBits
                        // digits before the last numBits. Example with 3 and 5: 1234567 becomes
                        // 01234567, facility 12, card 34567. Longer codes keep only their trailing
                        // digits.
                        var cNumber = cache.UserCode.FullCardNumber.ToString("D" + (fcBits + numBits));
                        if (fcBits > 0)
                        {
                            var facilityInString = cNumber.Substring(cNumber.Length - fcBits - numBits, fcBits);
                            cache.UserCode.Facility = BigInteger.Parse(facilityInString);
                        }
                        cNumber = cNumber.Substring(cNumber.Length - numBits);
                        cache.UserCode.CardNumber = BigInteger.Parse(cNumber);
                        break;
                }

                // Values above long.MaxValue become -1, so the later casts to long and short start
                // from an in-range value.
                cache.UserCode.CardNumber = cache.UserCode.CardNumber > long.MaxValue ? -1L : (long)cache.UserCode.CardNumber;
                cache.UserCode.Facility = cache.UserCode.Facility > long.MaxValue ? -1L : (long)cache.UserCode.Facility;

                // Card lookup by format ID, facility and card number; the facility is passed as
                // null when it is unknown.
                var card = (await sqlAccess.Cards_GetListAsync(null, cardFormat.Item3,
                             cache.UserCode.Facility != -1 ? (short?)(short)cache.UserCode.Facility : null,
                             (long)cache.UserCode.CardNumber)).FirstOrDefault();
                if (card != null)
                {
                    cache.CardholderID = card.CardholderID;
                    cache.CardID = card.ID;
                }
            }
            // Failed lookups are cached too, so a repeated unknown card is not looked up again
            // until the cache changes or is cleared.
            cardholderCache = cache;
            return cache;
        }

        /// <summary>
        /// Returns the card formats for an object, loading them once and caching them by (ObjectID,
        /// TypeID). Doors load by door ID and any other type by ECD ID. The semaphore lets one
        /// caller at a time check and fill the cache, so two concurrent callers do not both add the
        /// same key, which Dictionary.Add would reject.
        /// </summary>
        private async Task<List<Tuple<short, short, int, CardFormatType>>> GetDoorCardFormats(int ObjectID, ObjectType TypeID)
        {
            List<Tuple<short, short, int, CardFormatType>> cardFormats;
            try
            {
                await DoorCardFormatsCacheLocker.WaitAsync();
                Tuple<int, ObjectType> objectTypeID = new Tuple<int, ObjectType>(ObjectID, TypeID);
                if (!DoorCardFormatsCache.TryGetValue(objectTypeID, out cardFormats))
                {
                    IList<DCDCardFormatByDevice> CardFmt = null;
                    if (ObjectType.DCDDoor == TypeID)
                    {
                        CardFmt = await sqlAccess.DCDCardFormats_GetListByDoorIDAsync(ObjectID);
                    }
                    else
                    {
                        CardFmt = await sqlAccess.DCDCardFormats_GetListByECDIDAsync(ObjectID);
                    }
                    cardFormats = new List<Tuple<short, short, int, CardFormatType>>();
                    cardFormats.AddRange(CardFmt.Select(item => Tuple.Create<short, short, int, CardFormatType>(
                        item.UserCodeSize, item.FacilitySize, item.CardFormatID, item.CardTypeID)));
                    DoorCardFormatsCache.Add(objectTypeID, cardFormats);
                }
            }
            finally
            {
                DoorCardFormatsCacheLocker.Release();
            }
            return cardFormats;
        }
        /// <summary>
        /// Drops all cached formats and the last cardholder, so both are rebuilt from the database
        /// on the next event.
        /// </summary>
        public void ClearCardFormatCache()
        {
            DoorCardFormatsCache = new Dictionary<Tuple<int, ObjectType>, List<Tuple<short, short, int, CardFormatType>>>();
            this.cardholderCache = new CardholderCache();
        }
    }
}
