/*
 * Keeps the cards stored on a MobileLockOne lock in step with the cards the database lists for
 * download to that lock, using a database map that pairs each database card ID with the ID the
 * lock gave the card. ProcessDownload reads that map, reads the cards on the lock through the
 * paged client API, loads the cards to download and merges in each card's first access level and
 * time period. It then splits the cards into sets to delete, add, modify and, on a full run,
 * rewrite. Each lock change refreshes the client token first and updates the map once the lock
 * side succeeds. Per-card failures are collected and reported in one final status event, while a
 * status event also goes out at the start and on each multiple access level or time period
 * warning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Communicators.MobileLockOneCommon;
using GalleLin.Communicators.MobileLockOneCommon.API.Models;
using GalleLin.Communicators.MobileLockOneCommon.API.Models.Cards;
using GalleLin.Communicators.MobileLockOneCommon.API.Models.TimePeriods;
using GalleLin.Communicators.MobileLockOneCommunicator.Common;
using GalleLin.Communicators.MobileLockOneCommunicator.Models;
using GalleLin.DataProvider.Models.MillenniumNet;

namespace GalleLin.Communicators.MobileLockOneCommunicator
{
    class Card
    {
        class IDsCardComparer : IEqualityComparer<CardItem>
        {
            public bool Equals(CardItem x, CardItem y)
            {
                return (x.CardID == y.CardID) && (x.LockCardID == y.LockCardID);
            }

            public int GetHashCode(CardItem obj)
            {
                return obj.CardID.GetHashCode() ^ obj.LockCardID.GetHashCode();
            }
        }

        /// <summary>
        /// Treats two cards as equal only when both IDs, the number and both dates match. Example:
        /// same CardID, LockCardID and number, but Expiration one day apart, gives false, so Except
        /// keeps that card in the modify set.
        /// </summary>
        class ModifyCardComparer : IEqualityComparer<CardItem>
        {
            public bool Equals(CardItem x, CardItem y)
            {
                return (x.CardID == y.CardID)
                    && (x.LockCardID == y.LockCardID)
                    && (x.CardNumber == y.CardNumber)
                    && (x.Activation == y.Activation)
                    && (x.Expiration == y.Expiration);
            }

            /// <summary>
            /// The hash uses only CardID, LockCardID and CardNumber. Items that Equals calls equal
            /// always share these three, so leaving the dates out keeps the hash consistent with
            /// Equals.
            /// </summary>
            public int GetHashCode(CardItem obj)
            {
                return obj.CardID.GetHashCode() ^ obj.LockCardID.GetHashCode() ^ obj.CardNumber.GetHashCode();
            }
        }

        /// <summary>
        /// cmd is passed unchanged to every status event. When full is true, matched cards that
        /// need no change are also deleted and added again. Any exception outside the per-card try
        /// blocks ends the run in the outer catch with an Error status.
        /// </summary>
        public static async Task ProcessDownload(CommandMessage cmd, int lockId, bool full)
        {
            StringBuilder strError = new StringBuilder();

            try
            {
                await MobileLockOneCommunicator.Instance.EventSender.SendLockDownloadStatus(
                        cmd,
                        lockId,
                        GalleLin.Common.EventStateValue.MobileLockOneLock.DownloadStatus.ValueIDs.InProgress
                    );

                // Cards on the device
                var cardsMap = await Card.Map.GetList(lockId);
                // The map is passed in so each lock card gets its database CardID. Lock cards with
                // no map row keep CardID 0.
                var cardsInLock = await _GetLockCards(cmd, lockId, cardsMap);


                // Wrong map - cleanup
                var wrongMap = cardsMap.Except(cardsInLock,
                    a => a.LockCardID,
                    b => b.LockCardID
                )?.Select(a => a.LockCardID);
                // A map row whose lock card ID is not on the lock is stale. Each such row is
                // deleted from the database and then dropped from cardsMap. Its database card then
                // gets no LockCardID in _GetDownloadCards, so it lands in the add set and is
                // placed on the lock again.
                if (wrongMap != null && wrongMap.Any())
                {
                    foreach (int c in wrongMap)
                        await Card.Map.Remove(lockId, c);

                    // cardsMap is filtered in memory rather than reloaded. wrongMap holds plain
                    // IDs, which is why the key selector for the second sequence is the value
                    // itself.
                    cardsMap = cardsMap.Except(wrongMap,
                        a => a.LockCardID,
                        b => b
                    );
                }



                // LockCardID is filled in from the cleaned map. A value of 0 from here on means
                // the card has no placement on this lock.
                var cardsToDownload = await _GetDownloadCards(lockId, cardsMap);
                // This must run before the filter below. It merges the access level dates into
                // Activation and Expiration, and endDate is computed from Expiration.
                cardsToDownload = await _SetCardsTimePeriod(cmd, cardsToDownload, lockId);


                // Filter active cards, cards with unix end time of 0 and with expired time
                var unixNow = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                // Keeps only active cards whose end is open (0) or still ahead of the current UTC
                // time in Unix milliseconds. Example: a mapped card whose endDate is one second
                // before unixNow drops out here, and its lock card is then deleted.
                cardsToDownload = cardsToDownload
                    .Where(c => c.Active 
                        && (
                            c.endDate == 0 
                            || unixNow < c.endDate
                        )
                    );

                // First delete source: cards on the lock with no map row.
                var toDeleteIDs = cardsInLock
                    .Except(cardsMap,
                        a => a.LockCardID,
                        b => b.LockCardID
                    )?.Select(v => v.LockCardID);
                // Second delete source: mapped cards that are no longer in the download set, such
                // as inactive or expired ones.
                toDeleteIDs = toDeleteIDs.Concat(cardsMap
                    .Except(cardsToDownload,
                       a => a.LockCardID,
                       b => b.LockCardID
                    )?.Select(v => v.LockCardID)
                );

                // Deletion works from the cards actually read from the lock, so only IDs present
                // there are sent. ToArray fixes the set before any lock call runs.
                var toDelete = cardsInLock.Where(x => toDeleteIDs.Contains(x.LockCardID)).ToArray();



                // Cards without a lock card ID are new to this lock. The array is taken now
                // because _AddCard later sets LockCardID on these same objects.
                var toAdd = cardsToDownload.Where(c => c.LockCardID == 0).ToArray();
                cardsToDownload = cardsToDownload.Where(v => v.LockCardID != 0);

                
                

                // Pairs download cards with lock cards by database CardID, which the lock cards
                // got from the map.
                var toIntersect = cardsToDownload.Intersect(cardsInLock,
                        a => a.CardID, 
                        b => b.CardID);
                // A matched card is modified when its lock copy differs in any field that
                // ModifyCardComparer checks.
                var toModify = toIntersect
                      .Except(cardsInLock, new ModifyCardComparer()).ToArray();
                // These matched cards need no change and are only rewritten on a full run. Like
                // the other sets, they are fixed as an array before the loops change any
                // LockCardID.
                var toFull = toIntersect.Except(toModify,
                        a => a.CardID,
                        b => b.CardID
                    )?.ToArray();






                // Results
                List<string> strAdded = new List<string>();
                List<string> strDeleted = new List<string>();
                List<string> strUpdated = new List<string>();
                List<string> strFulled = new List<string>();


                // Counts every failed card for the event detail. strError holds one message line
                // per failure.
                int resultErrorCardsDownload = 0;


                // The planned counts are logged before any lock call. The results can still differ
                // if some cards fail.
                var logMsg = $"LockID:{lockId} Cards changes:\r\n" +
                             $"\tDelete........: {toDelete.Length}\r\n" +
                             $"\tAdd...........: {toAdd.Length}\r\n" +
                             $"\tModify........: {toModify.Length}";
                // The full count appears only on a full run, matching the condition on the full
                // update loop below.
                if (full)
                    logMsg += $"\r\n\tFULL..........: {toFull.Length}"; 
                CompanyLog.Instance.Log.Information(logMsg);




                // Changes: Delete, Add, Modify
                if (toDelete.Any() || toAdd.Any() || toModify.Any())
                {
                    // Delete invalid
                    for (int i = 0; i < toDelete.Length; i++)
                    {
                        // A failing card is logged and counted, and the loop moves on, so one bad
                        // card does not stop the rest.
                        try
                        {
                            using (new StopwatchUsing($"LockID:{lockId} - {i + 1}/{toDelete.Length} - Deleting card {toDelete[i]}"))
                            {
                                // _DeleteCard also removes the map row once the lock confirms the
                                // delete or reports the card missing.
                                await _DeleteCard(lockId, toDelete[i].LockCardID);
                                strDeleted.Add(toDelete[i].AsRow());
                            }
                        }
                        catch (Exception ex)
                        {
                            _AddError($"Remove: LockId {lockId}, Card {toDelete[i]}", ex, ref strError);
                            resultErrorCardsDownload++;
                        }
                    }


                    // Add new
                    for (int i = 0; i < toAdd.Length; i++)
                    {
                        try
                        {
                            using (new StopwatchUsing($"LockID:{lockId} - {i + 1}/{toAdd.Length} - Adding card {toAdd[i]}"))
                            {
                                // On success, _AddCard stores the new lock card ID on the item and
                                // in the map, so the AsRow line shows it.
                                await _AddCard(lockId, toAdd[i]);
                                strAdded.Add(toAdd[i].AsRow());
                            }
                        }
                        catch (MLOException mlxEx)
                        {
                            _AddError($"Add: LockId {lockId}, Card {toAdd[i]}", mlxEx, ref strError);
                            resultErrorCardsDownload++;

                            // When the lock reports it is out of memory, an Error status with the
                            // lock's message is sent at once and the add loop stops. The modify
                            // loop still runs afterwards. strError already has this failure, so
                            // the final status sent below is Error as well.
                            if (mlxEx.ErrorCode == ErrorCode.RunOutOfMemory)
                            {
                                // Could be overwritten with the Full download
                                await MobileLockOneCommunicator.Instance.EventSender.SendLockDownloadStatus(
                                        cmd,
                                        lockId,
                                        GalleLin.Common.EventStateValue.MobileLockOneLock.DownloadStatus.ValueIDs.Error,
                                        mlxEx.Message
                                    );

                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any other add failure is counted, and the loop continues with the
                            // next card.
                            _AddError($"Add: LockId {lockId}, Card {toAdd[i]}", ex, ref strError);
                            resultErrorCardsDownload++;
                        }
                    }


                    // Modify rest
                    for (int i = 0; i < toModify.Length; i++)
                    {
                        try
                        {
                            using (new StopwatchUsing($"LockID:{lockId} - {i + 1}/{toModify.Length} - Updating card {toModify[i]}"))
                            {
                                // A modify deletes the card from the lock and adds it again with
                                // the current data. See _ModifyCard for what a failure between the
                                // two steps leaves behind.
                                await _ModifyCard(lockId, toModify[i]);
                                strUpdated.Add(toModify[i].AsRow());
                            }
                        }
                        catch (Exception ex)
                        {
                            _AddError($"Modify: LockId {lockId}, Card {toModify[i]}", ex, ref strError);
                            resultErrorCardsDownload++;
                        }
                    }
                }


                // Full update
                if (full && toFull.Any())
                {
                    // This loop runs whether or not any delete, add or modify happened above. Each
                    // unchanged card is rewritten the same way as a modify.
                    for (int i = 0; i < toFull.Length; i++)
                    {
                        try
                        {
                            using (new StopwatchUsing($"LockID:{lockId} - {i + 1}/{toFull.Length} - Full updating card {toFull[i]}"))
                            {
                                await _ModifyCard(lockId, toFull[i]);
                                strFulled.Add(toFull[i].AsRow());
                            }
                        }
                        catch (Exception ex)
                        {
                            // The message names CardID and number explicitly instead of using
                            // ToString. After a failed delete and add, LockCardID may no longer
                            // match the lock.
                            _AddError($"Redownload: LockId {lockId}, CardID {toFull[i].CardID}, CardNumber {toFull[i].CardNumber}", ex, ref strError);
                            resultErrorCardsDownload++;
                        }
                    }
                }

                // The summary lists only the changes that succeeded. Failures appear in the log
                // through _AddError.
                CompanyLog.Instance.Log.Information(
                        $"LockID:{lockId} - Cards downloading summary: " +
                        Common.Utils.GetLogDetail(strAdded, strDeleted, strUpdated, strFulled)
                    );

                // detail is built once and used for both the Success and the Error event.
                string detail = Common.Utils.GetEventDetail(strAdded, strDeleted, strUpdated, strFulled, resultErrorCardsDownload);

                // Success is sent only when no per-card failure was recorded, and the method
                // returns so no second status goes out.
                if (string.IsNullOrEmpty(strError.ToString()))
                {
                    await MobileLockOneCommunicator.Instance.EventSender.SendLockDownloadStatus(
                            cmd,
                            lockId,
                            GalleLin.Common.EventStateValue.MobileLockOneLock.DownloadStatus.ValueIDs.Success,
                            detail
                        );
                    return;
                }


                // Otherwise the Error event carries the summary detail followed by one line per
                // failed card.
                await MobileLockOneCommunicator.Instance.EventSender.SendLockDownloadStatus(
                        cmd,
                        lockId,
                        GalleLin.Common.EventStateValue.MobileLockOneLock.DownloadStatus.ValueIDs.Error,
                        $"{detail}{Environment.NewLine}{strError?.ToString()}"
                    );
            }
            catch (Exception ex)
            {
                // Reached on failures in the map, database or lock reads and in
                // _SetCardsTimePeriod. The message is appended after any per-card lines, and the
                // summary detail is not sent.
                strError.AppendLine(ex.Message);

                await MobileLockOneCommunicator.Instance.EventSender.SendLockDownloadStatus(
                        cmd,
                        lockId,
                        GalleLin.Common.EventStateValue.MobileLockOneLock.DownloadStatus.ValueIDs.Error,
                        strError.ToString()
                    );
                CompanyLog.Instance.Log.Error($"Card.ProcessDownload(): Command:{cmd}\n\r{ex}");
            }
        }

        /// <summary>
        /// Logs the full exception but adds only the short message to strError. Status events
        /// therefore carry one line per failed card, without stack traces.
        /// </summary>
        private static void _AddError(string msg, Exception ex, ref StringBuilder strError)
        {
            CompanyLog.Instance.Log.Error(msg + Environment.NewLine + ex?.ToString());
            strError.AppendLine(msg);
        }

        /// <summary>
        /// Changes the given card objects in place and returns the same sequence. Only active cards
        /// are touched. A card with no access level keeps its dates and its null CyclicConfig from
        /// _GetDownloadCards, so it is added as a Normal card.
        /// </summary>
        private static async Task<IEnumerable<CardItem>> _SetCardsTimePeriod(CommandMessage cmd, IEnumerable<CardItem> cardsToDownload, int lockId)
        {
            // Returning early on null or empty input skips both lookups below.
            if (cardsToDownload == null || !cardsToDownload.Any())
                return cardsToDownload;

            // Both lists are loaded once per call and searched for each card.
            var timePeriodItems = await TimePeriod.GetList(lockId);
            var accessLevels = await AccessLevel.GetList(lockId);

            foreach (var card in cardsToDownload)
            {
                if (card.Active)
                {
                    var gotAccessLevels = accessLevels.Where(al => al.CardID == card.CardID);
                    if (gotAccessLevels != null && gotAccessLevels.Any())
                    {
                        if (gotAccessLevels.FirstOrDefault() is AccessLevel.AccessLevelItem cardAccessLevel &&
                            cardAccessLevel != null)
                        {
                            // When a card has several access levels, the first one is used. A
                            // warning is logged and a Skipped_Not_MLO status is sent, but the card
                            // is still downloaded.
                            if (gotAccessLevels.Count() > 1)
                            {
                                // Only the first one is counted
                                var myLock = await MobileLockOneCommunicator.Instance.DeviceMap.GetLock(lockId);
                                var msg2 = $"The door '{myLock?.Name}' is assigned a card {card.CardNumber} with multiple access levels. " +
                                    $"MobileLockOne supports only single access level. " +
                                    $"Only the first one (AccessLevelID={cardAccessLevel.AccessLevelID}) will be downloaded.";
                                CompanyLog.Instance.Log.Warning(msg2);

                                await MobileLockOneCommunicator.Instance.EventSender.SendLockDownloadStatus(
                                        cmd,
                                        lockId,
                                        GalleLin.Common.EventStateValue.MobileLockOneLock.DownloadStatus.ValueIDs.Skipped_Not_MLO,
                                        msg2
                                    );
                            }



                            // Access level
                            card.Activation = Utils.MaxDate(card.Activation, cardAccessLevel.AccessLevelActivationTime);
                            // Expiration is combined with the access level expiration through
                            // Utils.MinDate, and Activation through Utils.MaxDate on the line
                            // above. The results feed startDate and endDate, which the add call
                            // and the active filter in ProcessDownload use.
                            card.Expiration = Utils.MinDate(card.Expiration, cardAccessLevel.AccessLevelExpirationTime);



                            // Time period
                            if (cardAccessLevel.TimePeriodID == -1)
                            {
                                // Always access
                                card.CyclicConfig = null;
                            }
                            else
                            {
                                // A time period ID other than -1 is looked up among this lock's
                                // items. If none match, CyclicConfig is left as it was.
                                var gotTimePeriods = timePeriodItems
                                    .Where(t => t.TimePeriodID == cardAccessLevel.TimePeriodID);
                                if (gotTimePeriods != null && gotTimePeriods.Any())
                                {
                                    if (gotTimePeriods.FirstOrDefault() is TimePeriod.TimePeriodItem timePeriodItem &&
                                        timePeriodItem != null)
                                    {
                                        // When several items share the ID, the first one is used.
                                        // A warning is logged and a Failure status is sent, but
                                        // the card still gets the cyclic config of the first item.
                                        if (gotTimePeriods.Count() > 1)
                                        {
                                            // Only the first one is taken
                                            var myLock = await MobileLockOneCommunicator.Instance.DeviceMap.GetLock(lockId);
                                            var msg3 = $"The door '{myLock?.Name}' is assigned a card {card.CardNumber} with unsupported time periods. " +
                                                $"Time period '{timePeriodItem.TimePeriodName}' has more than one items. " +
                                                $"MobileLockOne supports only single time period item. Only the first one will be downloaded.";
                                            CompanyLog.Instance.Log.Warning(msg3);

                                            await MobileLockOneCommunicator.Instance.EventSender.SendLockDownloadStatus(
                                                    cmd,
                                                    lockId,
                                                    GalleLin.Common.EventStateValue.MobileLockOneLock.DownloadStatus.ValueIDs.Failure,
                                                    msg3
                                                );
                                        }



                                        // A non-empty result makes CardType Cyclic for the add
                                        // call.
                                        card.CyclicConfig = TimePeriod.TimePeriodToCyclic(timePeriodItem);
                                    }
                                }
                            }
                        }
                    }
                }
            }


            // The same objects are returned, so ProcessDownload's filters see the adjusted dates.
            return cardsToDownload;
        }


        #region Lock interface
        /// <summary>
        /// Refreshes the token, then deletes the card through the gateway. If the lock reports the
        /// card as already missing, that counts as deleted. Any other non-zero code throws with the
        /// code and message, and the map row is removed only after the lock side succeeds.
        /// </summary>
        private static async Task _DeleteCard(int lockId, int lockCardId)
        {
            await MobileLockOneCommunicator.Instance.ClientManager.CheckToken();

            var resp = await MobileLockOneCommunicator.Instance.ClientManager.Client.Cards.Delete(
                    MobileLockOneCommunicator.Instance.ClientManager.Token,
                    lockId,
                    lockCardId,
                    ChangeType.viaGateway);
            if (resp.errcode != 0 && resp.ErrorCode != ErrorCode.ICCardDoesNotExist)
            {
                throw new Exception($"{resp.errcode} - {resp.errmsg}");
            }

            await Card.Map.Remove(lockId, lockCardId);
        }

        /// <summary>
        /// The card number goes as a string into two of the parameters, along with the Unix start
        /// and end and the cyclic config. A non-zero errcode throws an MLOException built from the
        /// response, whose ErrorCode ProcessDownload checks for RunOutOfMemory. On failure the map
        /// is left untouched.
        /// </summary>
        private static async Task _AddCard(int lockId, CardItem card)
        {
            await MobileLockOneCommunicator.Instance.ClientManager.CheckToken();

            var resp = await MobileLockOneCommunicator.Instance.ClientManager.Client.Cards.Add(
                    MobileLockOneCommunicator.Instance.ClientManager.Token,
                    lockId,
                    card.CardNumber.ToString(),
                    card.CardNumber.ToString(),
                    card.startDate,
                    card.endDate,
                    card.CardType,
                    card.CyclicConfig,
                    ChangeType.viaGateway
                );
            if (resp.errcode != 0)
            {
                throw new MLOException(resp);
            }

            // The new ID is set on the item before the map row is saved, so later log rows and a
            // following delete use it.
            card.LockCardID = resp.cardId;
            await Card.Map.Update(lockId, card.CardID, resp.cardId);
        }

        /// <summary>
        /// Same steps as the ID overload, taking the lock card ID from the item. _ModifyCard uses
        /// this overload.
        /// </summary>
        private static async Task _DeleteCard(int lockId, CardItem card)
        {
            await MobileLockOneCommunicator.Instance.ClientManager.CheckToken();

            var resp = await MobileLockOneCommunicator.Instance.ClientManager.Client.Cards.Delete(
                    MobileLockOneCommunicator.Instance.ClientManager.Token,
                    lockId,
                    card.LockCardID,
                    ChangeType.viaGateway);
            if (resp.errcode != 0 && resp.ErrorCode != ErrorCode.ICCardDoesNotExist)
            {
                throw new Exception($"{resp.errcode} - {resp.errmsg}");
            }

            await Card.Map.Remove(lockId, card.LockCardID);
        }

        /// <summary>
        /// There is no rollback. If the add fails after the delete, the card is gone from the lock
        /// and its map row is removed. On the next run it has LockCardID 0 and lands in the add
        /// set.
        /// </summary>
        private static async Task _ModifyCard(int lockId, CardItem card)
        {
            await _DeleteCard(lockId, card);

            await _AddCard(lockId, card);
        }

        /// <summary>
        /// Loads this lock's download list into CardItem objects with no cyclic config. It returns
        /// a List, so the objects that _SetCardsTimePeriod changes are the same ones the later sets
        /// hold.
        /// </summary>
        private static async Task<IEnumerable<CardItem>> _GetDownloadCards(int lockId, IEnumerable<Map.CardMapItem> cardsMap)
        {
            using (new StopwatchUsing($"LockID:{lockId} - Getting cards to download to the lock"))
            {
                var data = await MobileLockOneCommunicator.Instance.SqlAccess.MobileLockOneCard_GetToDownloadListAsync(lockId, false);

                var cards = data.Select((MobileLockOneCardDownload v) =>
                    new CardItem()
                    {
                        CardID = v.ID,
                        CardNumber = v.Card,
                        Activation = v.Activation,
                        Expiration = v.Expiration,
                        Active = v.Active
                    }).ToList();

                foreach (var card in cards)
                {
                    // This is a linear search per card, and the first row with that CardID wins.
                    // Cards without a row keep LockCardID 0.
                    var mapItem = cardsMap.FirstOrDefault(v => v.CardID == card.CardID);
                    if (mapItem != null)
                        card.LockCardID = mapItem.LockCardID;
                }

                return cards;
            }
        }

        /// <summary>
        /// Reads every page of cards on the lock. Page errors are logged and sent as an Error
        /// status by the callback. A null or empty result gives an empty list, and ProcessDownload
        /// then treats every map row as stale.
        /// </summary>
        private static async Task<IEnumerable<CardItem>> _GetLockCards(CommandMessage cmd, int lockId, IEnumerable<Map.CardMapItem> cardsMap)
        {
            using (new StopwatchUsing($"LockID:{lockId} - Getting cards from the lock"))
            {
                var lockCards = await MobileLockOneCommunicator.Instance.ClientManager.ReadAllPages<ICCard>(
                        async (cm, pageNo, pageSize) => await cm.Client.Cards.GetCards(cm.Token, lockId, pageNo, pageSize),
                        async (ErrorModel e) =>
                        {
                            CommonLog.Instance.WriteError($"LockID:{lockId} - Getting cards failed: {e.errcode} - {e.errmsg}", null);

                            await MobileLockOneCommunicator.Instance.EventSender.SendLockDownloadStatus(
                                    cmd,
                                    lockId,
                                    GalleLin.Common.EventStateValue.MobileLockOneLock.DownloadStatus.ValueIDs.Error,
                                    $"{e.errcode} - {e.errmsg}"
                                );
                        }
                    );

                var result = new List<CardItem>();
                if (lockCards == null || lockCards.Count == 0)
                    return result;

                foreach (var c in lockCards)
                {
                    // A lock card whose number does not parse as a long is logged and skipped. It
                    // is then neither deleted nor compared, and a map row pointing at it counts as
                    // stale.
                    if (!long.TryParse(c.cardNumber, out long cardNumber))
                    {
                        CompanyLog.Instance.Log.Warning($"CardNumber {c.cardNumber} is not a number!");
                        continue;
                    }

                    // The dates come from the lock, so ModifyCardComparer can compare them with
                    // the database values.
                    var card = new CardItem()
                    {
                        LockCardID = c.cardId,
                        CardNumber = cardNumber,
                        Activation = c.Activation,
                        Expiration = c.Expiration
                    };

                    // CardID is copied from the map by lock card ID. A card without a row keeps
                    // CardID 0 and ends up in the delete set.
                    var mapItem = cardsMap.FirstOrDefault(v => v.LockCardID == c.cardId);
                    if (mapItem != null)
                        card.CardID = mapItem.CardID;

                    result.Add(card);
                }

                return result;
            }
        }
        #endregion Lock interface


        /// <summary>
        /// Holds one card, either as read from the lock or as wanted from the database. CardID and
        /// LockCardID join the two sides through the map, and 0 in either one means there is no map
        /// row.
        /// </summary>
        internal class CardItem
        {
            public int CardID { get; set; }
            public int LockCardID { get; set; }
            public long CardNumber { get; set; }
            public DateTime? Activation { get; set; }
            /// <summary>
            /// Converts Activation the way endDate converts Expiration: null gives 0, and any other
            /// value gives Unix milliseconds. The cast to DateTimeOffset treats Local or
            /// Unspecified kind as local time, so the result depends on the host time zone unless
            /// the kind is Utc.
            /// </summary>
            public long startDate { get => Activation != default ? ((new DateTimeOffset?(Activation.GetValueOrDefault()) == DateTimeOffset.MaxValue) ? 0 : ((DateTimeOffset)Activation.Value).ToUnixTimeMilliseconds()) : 0; }
            public DateTime? Expiration { get; set; }
            /// <summary>
            /// endDate is 0 when Expiration is null, otherwise Expiration as Unix milliseconds;
            /// the MaxValue test maps the largest date to 0. A value of 0 means no end
            /// bound, and the filter before the add and modify steps keeps such cards.
            /// </summary>
            public long endDate { get => Expiration != default ? ((new DateTimeOffset?(Expiration.GetValueOrDefault()) == DateTimeOffset.MaxValue) ? 0 : ((DateTimeOffset)Expiration.Value).ToUnixTimeMilliseconds()) : 0; }
            public bool Active { get; set; }
            /// <summary>
            /// Cyclic only when at least one cyclic entry exists. A null or empty array gives
            /// Normal.
            /// </summary>
            public CardType CardType => (CyclicConfig != null && CyclicConfig.Length > 0) ? CardType.Cyclic : CardType.Normal;
            public CyclicConfig[] CyclicConfig { get; set; }


            /// <summary>
            /// Used in log and error text, for example CardID 12, LockCardID 345, number 987654
            /// gives "12|345 : 987654".
            /// </summary>
            public override string ToString()
            {
                return $"{CardID}|{LockCardID} : {CardNumber}";
            }


            /// <summary>
            /// Pads both IDs to ten characters so the summary rows line up.
            /// </summary>
            public string AsRow()
            {
                return $"{CardID.ToString().PadLeft(10)} | {LockCardID.ToString().PadLeft(10)} | {CardNumber}";
            }
        }



        /// <summary>
        /// Static wrappers over the database table that pairs a lock's card IDs with database card
        /// IDs. ProcessDownload reads it once per run, and the lock calls keep it current card by
        /// card.
        /// </summary>
        public class Map
        {
            #region Get, Update, Remove
            /// <summary>
            /// Returns a deferred projection of the rows, read as CardMapItem objects each time it
            /// is enumerated.
            /// </summary>
            public static async Task<IEnumerable<CardMapItem>> GetList(int lockId)
            {
                var data = await MobileLockOneCommunicator.Instance.SqlAccess.MobileLockOneCardMap_GetListAsync(lockId);

                return data.Select((MobileLockOneCardMapItem v) =>
                    new CardMapItem()
                    {
                        CardID = v.CardID,
                        LockCardID = v.LockCardID
                    });
            }

            /// <summary>
            /// Called after a successful add, with the ID the lock returned.
            /// </summary>
            public static async Task Update(int lockId, int cardID, int lockCardID)
            {
                await MobileLockOneCommunicator.Instance.SqlAccess.MobileLockOneCardMap_UpdateAsync(lockId, cardID, lockCardID);
            }

            public static async Task Remove(int lockId, int lockCardID)
            {
                await MobileLockOneCommunicator.Instance.SqlAccess.MobileLockOneCardMap_DeleteAsync(lockId, lockCardID);
            }

            /// <summary>
            /// Calls the same delete as Remove, but with a null lock card ID instead of a specific
            /// one.
            /// </summary>
            public static async Task Clear(int lockId)
            {
                await MobileLockOneCommunicator.Instance.SqlAccess.MobileLockOneCardMap_DeleteAsync(lockId, null);
            }

            /// <summary>
            /// One map row, pairing a database card ID with a lock card ID.
            /// </summary>
            public class CardMapItem
            {
                public int CardID { get; set; }
                public int LockCardID { get; set; }

                public override string ToString()
                {
                    return $"{CardID}<->{LockCardID}";
                }

                public string AsRow()
                {
                    return CardID.ToString().PadLeft(10) + " | " + LockCardID.ToString().PadLeft(10);
                }
            }
            #endregion Get, Update, Remove
        }
    }
}
