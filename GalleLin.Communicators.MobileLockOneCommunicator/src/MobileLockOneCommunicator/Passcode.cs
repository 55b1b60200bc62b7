/*
 * Reconciles the PIN passcodes stored in a lock through the lock service's API with the PIN codes
 * the SQL database wants on that lock. ProcessDownload reads both sides and narrows each wanted
 * code's validity window by the card's access level. It then drops inactive or expired codes and
 * keeps one card per duplicate PIN. Next it splits the codes by PIN text into deletes, adds,
 * changed-window modifies and unchanged rewrites, and pushes each through the API, where a nonzero
 * errcode becomes an exception. Every item's outcome is logged and summed into a final download
 * status event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Serilog;
using GalleLin.Communicators.MobileLockOneCommon.API.Interfaces;
using GalleLin.Communicators.MobileLockOneCommon.API.Models;
using GalleLin.Communicators.MobileLockOneCommunicator.Common;
using GalleLin.Common;

namespace GalleLin.Communicators.MobileLockOneCommunicator
{
    /// <summary>
    /// Stateless apart from the shared comparer; every member is static and each call works on its
    /// own lists.
    /// </summary>
    class Passcode
    {
        /// <summary>
        /// Database PIN numbers shorter than this are left-padded with zeros, so PIN 1234 becomes
        /// "001234"; longer ones are kept as they are.
        /// </summary>
        private const int MinimalPasscodeLenght = 6;
        /// <summary>
        /// One passcode, built either from a database card row (CardID, CardNumber, Active set) or
        /// from the lock (lockId, keyboardPwdId set); keyboardPwd is the key that matches the two
        /// sides.
        /// </summary>
        public class PasscodeItem
        {
            public int CardID  { get; set; }
            public long CardNumber { get; set; }
            public int lockId { get; set; }
            public int keyboardPwdId { get; set; }
            public string keyboardPwd { get; set; }
            public long startDate { get; set; }
            public long endDate { get; set; }
            /// <summary>
            /// Only the database side sets this; items read from the lock keep the default true.
            /// </summary>
            public bool Active { get; internal set; } = true;

            /// <summary>
            /// Wraps startDate, which holds Unix milliseconds, with 0 meaning no start limit:
            /// startDate 0 reads as null, and assigning null writes 0 back.
            /// </summary>
            public DateTimeOffset? Activation
            {
                get
                {
                    if (startDate != 0)
                    {
                        return DateTimeOffset.FromUnixTimeMilliseconds(startDate);
                    }
                    else
                    {
                        return null;
                    }
                }
                set
                {
                    // Round trip example: assigning 1970-01-01T00:00:01Z stores 1000, and reading
                    // it back gives the same instant as UTC.
                    startDate = value == null ? 0 : value.Value.ToUnixTimeMilliseconds();
                }
            }
            /// <summary>
            /// Same mapping as Activation over endDate; 0 means the code never expires, which the
            /// expiry filter in ProcessDownload depends on.
            /// </summary>
            public DateTimeOffset? Expiration
            {
                get
                {
                    if (endDate != 0)
                    {
                        return DateTimeOffset.FromUnixTimeMilliseconds(endDate);
                    }
                    else
                    {
                        return null;
                    }
                }
                set
                {
                    endDate = value == null ? 0 : value.Value.ToUnixTimeMilliseconds();
                }
            }
            /// <summary>
            /// Used in log lines and error texts, so a failed item shows card ID, PIN and card
            /// number.
            /// </summary>
            public override string ToString()
            {
                return $"{CardID}|{keyboardPwd} : {CardNumber}";
            }
        }
        /// <summary>
        /// Treats two passcodes as equal only when PIN, activation and expiration all match, so a
        /// code whose PIN exists in the lock but whose window differs counts as changed.
        /// </summary>
        private class ModifyPasscodeComparer : IEqualityComparer<PasscodeItem>
        {
            public bool Equals(PasscodeItem x, PasscodeItem y)
            {
                if (x.keyboardPwd == y.keyboardPwd && x.Activation == y.Activation)
                {
                    return x.Expiration == y.Expiration;
                }
                return false;
            }
            /// <summary>
            /// Items equal under Equals share keyboardPwd, so hashing the PIN alone keeps equal
            /// items in the same bucket.
            /// </summary>
            public int GetHashCode(PasscodeItem obj)
            {
                var hasKbdPwd = obj.keyboardPwd;
                if (hasKbdPwd == null)
                {
                    // Lifted int? arithmetic: with a null Activation the left side is null and the
                    // Expiration hash is used; with both null the result falls to 0.
                    int? hashPassCode = (0 | obj.Activation?.GetHashCode()) ?? (0 | obj.Expiration?.GetHashCode());
                    return hashPassCode ?? 0;
                }
                return hasKbdPwd.GetHashCode();
            }
        }

        /// <summary>
        /// A single shared instance is enough because the comparer holds no state.
        /// </summary>
        private static ModifyPasscodeComparer _ModifyPasscodeComparer = new ModifyPasscodeComparer();

        /// <summary>
        /// Syncs one lock; full also rewrites codes whose PIN and window already match. Per-item
        /// failures are counted and the loop goes on, while any other exception ends the run with
        /// an error status built from its message.
        /// </summary>
        public static async Task ProcessDownload(CommandMessage cmd, int lockId, bool full)
        {
            StringBuilder strError = new StringBuilder();
            PasscodeItem[] toDelete;
            PasscodeItem[] toModify;
            try
            {
                await MobileLockOneCommunicator.Instance.EventSender.SendLockDownloadStatus(cmd, lockId, GalleLin.Common.EventStateValue.MobileLockOneLock.DownloadStatus.ValueIDs.PasscodeCardGrouIDsStarted);
                // An empty or null read from the lock yields an empty list, which makes every
                // wanted code an add and nothing a delete.
                var passcodeInLock = await _GetLockPasscodes(cmd, lockId);
                var passcodeToDownload = await _GetDownloadPasscode(lockId);
                // Runs before the expiry filter below, so an access level expiration that has
                // already passed removes the code.
                passcodeToDownload = await _SetPasscodeTimePeriod(passcodeToDownload, lockId);
                // Maps each PIN in the lock to its lock entry, so the lock's keyboardPwdId can be
                // copied onto matching database items; a repeated PIN from the lock makes
                // ToDictionary throw into the outer catch.
                var pDict = passcodeInLock.ToDictionary(k => k.keyboardPwd, v => v);
                var unixNow = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                // Keeps active codes with no end date (endDate 0) or an end still in the future,
                // so with unixNow 2000 an endDate of 1500 is dropped and 2500 kept.
                passcodeToDownload = passcodeToDownload.Where(c => c.Active && (c.endDate == 0 || unixNow < c.endDate)).ToArray();

                // After this each PIN appears once, so the PIN-keyed set operations below see one
                // database item per PIN.
                passcodeToDownload = await _FindDupes(cmd, lockId, passcodeToDownload);
                // PINs in the lock that are no longer wanted; these lock entries are deleted
                // through their keyboardPwdId.
                var deleteIDs = passcodeInLock.Except(passcodeToDownload, a => a.keyboardPwd, b => b.keyboardPwd).Select(v => v.keyboardPwdId);
                var toDeleteMap = passcodeInLock
                    .Where(x => deleteIDs.Contains(x.keyboardPwdId));
                
                toDelete = toDeleteMap.ToArray();
                // Wanted PINs not yet in the lock; they carry no keyboardPwdId and are created
                // from scratch.
                var toAdd = passcodeToDownload.Except(passcodeInLock, a => a.keyboardPwd, b => b.keyboardPwd).ToArray();
                // Left deferred: each enumeration runs the intersection again, and the ids set
                // below persist only because the items come from the already materialized
                // passcodeToDownload.
                var toUpdated = passcodeToDownload.Intersect(passcodeInLock, a => a.keyboardPwd, b => b.keyboardPwd);
                // The API changes a passcode by its lock-side id, so every matched database item
                // needs the id of the lock entry holding the same PIN.
                foreach (var x in toUpdated)
                {
                    if (pDict.ContainsKey(x.keyboardPwd))
                    {
                        x.keyboardPwdId = pDict[x.keyboardPwd].keyboardPwdId;
                    }    
                }
                
                // Matched PINs whose activation or expiration differ from the lock's copy, and
                // that have a lock id to target.
                toModify = toUpdated.Except(passcodeInLock, comparer: _ModifyPasscodeComparer).Where(x => x.keyboardPwdId != 0).ToArray();
                // Matched PINs already identical in the lock; they are rewritten only on a full
                // download.
                var toFull = toUpdated.Except(toModify, a => a.keyboardPwd, b => b.keyboardPwd).ToArray(); 

                List<string> strAdded = new List<string>();
                List<string> strDeleted = new List<string>();
                List<string> strUpdated = new List<string>();
                List<string> strFulled = new List<string>();
                // Counts failures across all four loops and goes into the event detail alongside
                // the per-category PIN lists.
                int resultErrorsDownload = 0;

                string Message = $"LockID:{lockId} Passcode changes:\r\n" +
                    $"\tDelete........: {toDelete.Length}\r\n" +
                    $"\tAdd...........: {toAdd.Length}\r\n" +
                    $"\tModify........: {toModify.Length}";
                if (full)
                {
                    Message += $"\r\n\tFULL..........: {toFull.Length}";
                }
                CompanyLog.Instance.Log.Information(Message);
                // Deletes run first, then adds, then modifies, and each item has its own try so
                // one failed API call does not stop the rest.
                if (toDelete.Any() || toAdd.Any() || toModify.Any()) // except(a) - totalne prvky len v a a nie v b, intersect - prvky spolocne v a) aj b)
                {
                    foreach (var pwd in toDelete)
                    {
                        try
                        {
                            using (var t = new StopwatchUsing($"LockID:{lockId} - Deleting passcode {pwd}", false))
                            {
                                await _DeletePasscode(lockId, pwd.keyboardPwdId);
                                strDeleted.Add(pwd.keyboardPwd);
                            }
                        }
                        catch (Exception exRemove)
                        {
                            var errString = $"Remove: passcode {pwd}";
                            CompanyLog.Instance.Log.Error(errString + Environment.NewLine + exRemove);
                            strError.AppendLine(errString);
                            resultErrorsDownload++;
                        }
                    }

                    // Each add creates a permanent passcode with the item's validity window.
                    foreach (var pwd in toAdd)
                    {
                        try
                        {
                            using (var t = new StopwatchUsing($"LockID:{lockId} - Adding passcode {pwd}", false))
                            {
                                await _AddPasscode(lockId, pwd);
                                strAdded.Add(pwd.keyboardPwd);
                            }
                        }
                        catch (Exception exAdd)
                        {
                            var errString = $"Add: passcode {pwd}";
                            CompanyLog.Instance.Log.Error(errString + Environment.NewLine + exAdd);
                            strError.AppendLine(errString);
                            resultErrorsDownload++;
                        }
                    }

                    // Updates go through the lock-side id copied in the loop above.
                    foreach (var pwd in toModify)
                    {
                        try
                        {
                            using (var t = new StopwatchUsing($"LockID:{lockId} - Updating passcode {pwd}", false))
                            {
                                await _ModifyPasscode(lockId, pwd);
                                strUpdated.Add(pwd.keyboardPwd);
                            }
                        }
                        catch (Exception exModify)
                        {
                            var errString = $"Modify: passcode {pwd}";
                            CompanyLog.Instance.Log.Error(errString + Environment.NewLine + exModify);
                            strError.AppendLine(errString);
                            resultErrorsDownload++;
                        }
                    }
                }
                // Runs independently of the block above, so a full download rewrites unchanged
                // codes even when there is nothing to add, delete or modify.
                if (full && toFull.Any())
                {
                    foreach (var x in toFull)
                    {
                        try
                        {
                            using (var t = new StopwatchUsing($"LockID:{lockId} - Full updating passcode {x}", false))
                            {
                                // Reuses the modify call, which skips items without a lock id
                                // instead of failing.
                                await _ModifyPasscode(lockId, x);
                                strFulled.Add(x.keyboardPwd);
                            }
                        }
                        catch (Exception exRed)
                        {
                            var errString = $"Redownload: CardID {x}";
                            CompanyLog.Instance.Log.Error(errString + Environment.NewLine + exRed);
                            strError.AppendLine(errString);
                            resultErrorsDownload++;
                        }
                    }
                }

                // Built from the lists of PINs that did succeed, so a partial run still reports
                // what changed.
                var downloadEventDetail = Utils.GetEventDetail(strAdded, strDeleted, strUpdated, strFulled, resultErrorsDownload);

                // Any per-item failure appended a line to strError, so an empty builder means
                // every API call succeeded.
                if (string.IsNullOrEmpty(strError.ToString()))
                {
                    await MobileLockOneCommunicator.Instance.EventSender.SendLockDownloadStatus(cmd, lockId, GalleLin.Common.EventStateValue.MobileLockOneLock.DownloadStatus.ValueIDs.PasscodeCardGroupIDsDone, downloadEventDetail);
                }
                else
                {
                    await MobileLockOneCommunicator.Instance.EventSender.SendLockDownloadStatus(cmd, lockId, GalleLin.Common.EventStateValue.MobileLockOneLock.DownloadStatus.ValueIDs.PasscodeCardGroupIDsError, downloadEventDetail + Environment.NewLine + strError?.ToString());
                }
            }
            catch (Exception exception)
            {
                // Reached when reading, preparing or reporting fails; the status then carries only
                // the exception message and none of the per-item lists.
                strError.AppendLine(exception.Message);
                await MobileLockOneCommunicator.Instance.EventSender.SendLockDownloadStatus(cmd, lockId, GalleLin.Common.EventStateValue.MobileLockOneLock.DownloadStatus.ValueIDs.PasscodeCardGroupIDsError, strError?.ToString());
                CompanyLog.Instance.Log.Error($"Passcode.ProcessDownload(): Command:{cmd}\n\r{exception}");
            }
        }

        /// <summary>
        /// Groups wanted codes by PIN; for each PIN used by more than one card it logs and sends a
        /// duplicate status listing the card numbers, then keeps the first card of each group. If
        /// anything throws, the unchanged input is returned.
        /// </summary>
        private static async Task<IEnumerable<PasscodeItem>> _FindDupes(CommandMessage cmd, int lockId, IEnumerable<PasscodeItem> passcodeToDownload)
        {
            try
            {
                // find dupes
                var dupes = passcodeToDownload.GroupBy(x => x.keyboardPwd).Where(g => g.Count() > 1).ToDictionary(k => k.Key, v => v.ToList());
                if (dupes.Any())
                {
                    foreach (var d in dupes)
                    {
                        var dupesIDs = string.Join(", ", d.Value.Select(x => x.CardNumber));
                        var Message = "Two or more cards (" + dupesIDs + ") are using the same passcode. Please use only unique passcode for every card.";
                        CompanyLog.Instance.Log.Warning(Message);
                        await MobileLockOneCommunicator.Instance.EventSender.SendLockDownloadStatus(cmd, lockId, GalleLin.Common.EventStateValue.MobileLockOneLock.DownloadStatus.ValueIDs.PasscodeCardGroupIDsDuplicityPasscode, Message);
                    }
                }
                // Example: cards 11 and 22 both with "001234" leave only card 11's item, since
                // GroupBy keeps the source order within a group.
                passcodeToDownload = passcodeToDownload.GroupBy(x => x.keyboardPwd).Select(grp => grp.First()).ToList();
            }
            catch (Exception exception)
            {
                CompanyLog.Instance.Log.Error($"Passcode.FindDupes(): Command:{cmd}\n\r{exception}");
            }
            return passcodeToDownload;
        }

        /// <summary>
        /// Refreshes the token before the call; a nonzero errcode becomes an exception with code
        /// and message, caught per item by ProcessDownload.
        /// </summary>
        private static async Task _DeletePasscode(int lockId, int keyboardPwdId)
        {
            await MobileLockOneCommunicator.Instance.ClientManager.CheckToken();
            ErrorModel o = await MobileLockOneCommunicator.Instance.ClientManager.Client.Passcodes.DeletePasscode(MobileLockOneCommunicator.Instance.ClientManager.Token, lockId, keyboardPwdId);
            if(o.errcode != 0)
            {
                throw new Exception($"{o.errcode} - {o.errmsg}");
            }
        }
        /// <summary>
        /// The PIN is sent as a permanent type with start and end as Unix milliseconds, 0 when a
        /// bound is missing, matching the encoding of startDate and endDate.
        /// </summary>
        private static async Task _AddPasscode(int lockId, PasscodeItem pwd)
        {
            await MobileLockOneCommunicator.Instance.ClientManager.CheckToken();
            var response = await MobileLockOneCommunicator.Instance.ClientManager.Client.Passcodes.AddPasscode(
                accessToken: MobileLockOneCommunicator.Instance.ClientManager.Token,
                lockId: lockId,
                keyboardPwd: pwd.keyboardPwd,
                keyboardPwdName: null,
                keyboardPwdType: GalleLin.Communicators.MobileLockOneCommon.API.Models.Passcode.KeyboardPwdType.permanent,
                startDate: pwd.Activation == null ? 0 : pwd.Activation.Value.ToUnixTimeMilliseconds(),
                endDate: pwd.Expiration == null ? 0 : pwd.Expiration.Value.ToUnixTimeMilliseconds());
            if(response.errcode != 0)
            {
                throw new Exception($"{response.errcode} - {response.errmsg}");
            }
        }

        private static async Task _ModifyPasscode(int lockId, PasscodeItem pwd)
        {
            if(pwd == null || pwd.keyboardPwdId == 0)// ak nema kbdPwd, tak nemam co modifikovat
            {
                return;
            }
            // The token is checked before each request because every call uses the manager's
            // current Token.
            await MobileLockOneCommunicator.Instance.ClientManager.CheckToken();
            // The new PIN is sent with the same text as before, so only the validity window
            // actually changes.
            var response = await MobileLockOneCommunicator.Instance.ClientManager.Client.Passcodes.ChangePasscode(
                accessToken: MobileLockOneCommunicator.Instance.ClientManager.Token,
                lockId: lockId,
                keyboardPwdId: pwd.keyboardPwdId,
                keyboardPwdName: null,
                newKeyboardPwd: pwd.keyboardPwd,
                startDate: pwd.Activation == null ? 0 : pwd.Activation.Value.ToUnixTimeMilliseconds(),
                endDate: pwd.Expiration == null ? 0 : pwd.Expiration.Value.ToUnixTimeMilliseconds());
            if (response.errcode != 0)
            {
                throw new Exception($"{response.errcode} - {response.errmsg}");
            }
        }
        /// <summary>
        /// Loads the lock's wanted cards from SQL and turns each PIN number into the padded text
        /// the lock uses, with the card's activation, expiration and Active flag.
        /// </summary>
        private static async Task<IEnumerable<PasscodeItem>> _GetDownloadPasscode(int lockId)
        {
            int passcodesCount = 0;
            // The lambda captures passcodesCount by reference, so assigning the final count before
            // returning changes what it reports.
            using (var t = new StopwatchUsing($"LockID:{lockId} - Getting passcodes to download to the lock", () => passcodesCount.ToString()))
            {
                var passcodesToDwl = await MobileLockOneCommunicator.Instance.SqlAccess.MobileLockOneCard_GetToDownloadListAsync(
                    lockID: lockId, 
                    fenrivexCardholdersOnly: false);
                
                // A PINCode of 0 maps to an empty string and is then filtered out, so cards
                // without a PIN never reach the lock.
                var passcodeList = passcodesToDwl
                    .Select(v =>
                        new PasscodeItem()
                        {
                            CardID = v.ID,
                            CardNumber = v.Card,
                            Activation = v.Activation,
                            Expiration = v.Expiration,
                            keyboardPwd = v.PINCode == 0 ? string.Empty : v.PINCode.ToString().PadLeft(MinimalPasscodeLenght, '0'),
                            Active = v.Active
                        })
                    .Where(v => !string.IsNullOrEmpty(v.keyboardPwd))
                    .ToList();

                passcodesCount = passcodeList?.Count ?? 0;
                return passcodeList;
            }
        }

        /// <summary>
        /// Reads every page of passcodes from the lock and copies id, PIN and Unix-millisecond
        /// window into items; CardID and CardNumber stay 0 because the lock does not supply them.
        /// </summary>
        private static async Task<IEnumerable<PasscodeItem>> _GetLockPasscodes(CommandMessage cmd, int lockId)
        {
            int passcodesCount = 0;
            using (var t = new StopwatchUsing($"LockID:{lockId} - Getting passcodes from the lock", () => passcodesCount.ToString()))
            {
                // The page callback captures lockId and reads through whatever client and token
                // the manager passes in as cm.
                var passcodesFromLock = await MobileLockOneCommunicator.Instance.ClientManager.ReadAllPages<GalleLin.Communicators.MobileLockOneCommon.API.Models.Passcode.KeyboardPwd>(
                    getListMethod: async (cm, pageNo, pageSize) => { return await cm.Client.Passcodes.GetPasscodes(cm.Token, lockId, pageNo, pageSize); },
                    onError: async (e) => 
                    { 
                        // The read error is logged and also reported as a lock error status,
                        // separately from the status ProcessDownload sends at the end.
                        CommonLog.Instance.WriteError($"LockID:{lockId} - Getting passcodes failed: {e.errcode} - {e.errmsg}");
                        await MobileLockOneCommunicator.Instance.EventSender.SendLockDownloadStatus(cmd, lockId, GalleLin.Common.EventStateValue.MobileLockOneLock.DownloadStatus.ValueIDs.PasscodeCardGroupIDsError, $"{e.errcode} - {e.errmsg}");
                    });

                passcodesCount = passcodesFromLock?.Count ?? 0;
                List<PasscodeItem>? list = new();
                // Returns an empty list rather than null, so the set operations in ProcessDownload
                // can run on it without null checks.
                if (passcodesFromLock == null || passcodesFromLock.Count == 0)
                {
                    return list;
                }
                foreach (var pFLock in passcodesFromLock)
                {
                    // Window values are copied raw, in the same Unix-millisecond encoding used by
                    // the database items, which lets the comparer compare both sides directly.
                    var pwd = new PasscodeItem()
                    {
                        lockId = pFLock.lockId,
                        keyboardPwdId = pFLock.keyboardPwdId,
                        keyboardPwd = pFLock.keyboardPwd,
                        startDate = pFLock.startDate,
                        endDate = pFLock.endDate,
                    };
                    list.Add(pwd);
                }
                return list;
            }
        }

        /// <summary>
        /// Narrows each wanted code's window by the first access level bearing the same CardID;
        /// items with no access level keep their own dates. The same item objects are changed in
        /// place and returned.
        /// </summary>
        private static async Task<IEnumerable<PasscodeItem>> _SetPasscodeTimePeriod(IEnumerable<PasscodeItem> toDownload, int lockId)
        {
            // Null or empty input is returned as is, so no time period or access level lookup is
            // made.
            if (toDownload == null || !toDownload.Any())
            {
                return toDownload;
            }
            await TimePeriod.GetList(lockId);
            var accessLevelList = await AccessLevel.GetList(lockId);
            foreach (var item in toDownload)
            {
                // Deferred query over the whole access level list, run again for each card; only
                // its first match is used.
                var filteredAccessLevels = accessLevelList.Where(al => al.CardID == item.CardID);
                if (filteredAccessLevels != null && filteredAccessLevels.Any())
                {
                    var firstAccessLevel = filteredAccessLevels.FirstOrDefault();
                    if (firstAccessLevel != null)
                    {
                        // Passes the item's activation as local time together with the access
                        // level's times to Utils.MaxDate for the start and Utils.MinDate for the
                        // end.
                        item.Activation = Utils.MaxDate(item.Activation?.LocalDateTime, firstAccessLevel.AccessLevelActivationTime);
                        item.Expiration = Utils.MinDate(item.Expiration?.LocalDateTime, firstAccessLevel.AccessLevelExpirationTime);
                    }
                }
            }
            return toDownload;
        }
    }
}
