/*
 * Synchronises the electronic keys held by one MobileLockOne lock with the cards the database says
 * should be downloaded to it. ProcessDownload reads the stored CardID↔LockEKeyID map and the
 * lock's keys from the service, drops map rows whose key is gone, and then sorts keys into delete,
 * add, modify and remote-unlock sets. It then calls the service for each key, keeping the map in
 * step after each call. Download status events are sent before the work starts and once more at
 * the end or on failure, with a summary and any per-key errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using GalleLin.Common;
using GalleLin.Communicators.MobileLockOneCommon.API;
using GalleLin.Communicators.MobileLockOneCommon.API.Models;
using GalleLin.Communicators.MobileLockOneCommon.API.Models.Ekey;
using GalleLin.Communicators.MobileLockOneCommunicator.Common;
using GalleLin.DataProvider.Models.MillenniumNet;
using LockDownloadStatus = GalleLin.Common.EventStateValue.MobileLockOneLock.DownloadStatus.ValueIDs;
using Utils = GalleLin.Communicators.MobileLockOneCommunicator.Common.Utils;

namespace GalleLin.Communicators.MobileLockOneCommunicator
{
	internal class EKey
	{
		/// <summary>
		/// One key as known either from the database (CardID, CardNumber, dates, Active) or from
		/// the lock (LockEKeyID, dates, RemoteUnlock); LockEKeyID 0 means the card has no key on
		/// the lock yet.
		/// </summary>
		public class EKeyItem
		{
			public DateTime? Activation { get; set; }
			public DateTime? Expiration { get; set; }

			public int CardID { get; set; }
			public int LockEKeyID { get; set; }
			public Int64 CardNumber { get; set; }

			/// <summary>
			/// Unix milliseconds of Activation, or 0 when there is no activation; the
			/// DateTime-to-DateTimeOffset cast takes an Unspecified or Local value as local time.
			/// </summary>
			public Int64 startDate
			{
				get
				{
					if (Activation != null)
					{
						return ((DateTimeOffset)Activation.Value).ToUnixTimeMilliseconds();
					}
					else
					{
						return 0;
					}
				}
			}
			/// <summary>
			/// Time of day the cyclic window opens; it is added to today's local midnight when the
			/// key is sent, so 08:00 gives today 08:00.
			/// </summary>
			public TimeSpan startDay { get; set; } = TimeSpan.Zero;

			/// <summary>
			/// Unix milliseconds of Expiration; 0 means no end, and ProcessDownload's expiry filter
			/// keeps such keys.
			/// </summary>
			public Int64 endDate
			{
				get
				{
					if (Expiration != null)
					{
						return ((DateTimeOffset)Expiration.Value).ToUnixTimeMilliseconds();
					}
					else
					{
						return 0;
					}
				}
			}
			public TimeSpan endDay { get; set; } = TimeSpan.Zero;

			public bool Active { get; set; }
			public WeekDay[] WeekDays { get; set; }

			/// <summary>
			/// Derived from WeekDays: no days means a Normal key with one fixed period, any day
			/// makes it Cyclic.
			/// </summary>
			public EKeyType EKeyType
			{
				get
				{
					if (WeekDays == null || WeekDays.Length == 0)
					{
						return EKeyType.Normal;
					}
					else
					{
						return EKeyType.Cyclic;
					}
				}
			}
			public bool RemoteUnlock { get; set; }
			/// <summary>
			/// Short "CardID|LockEKeyID" form used inside log and error messages, e.g. "42|1234".
			/// </summary>
			public override string ToString()
			{
				return $"{CardID}|{LockEKeyID}";
			}

			/// <summary>
			/// Both ids right-aligned to width 10 so logged lists line up, e.g. "        42 |
			/// 1234".
			/// </summary>
			public string AsRow()
			{
				return $"{CardID.ToString().PadLeft(10)} | {LockEKeyID.ToString().PadLeft(10)}";
			}
		}

		/// <summary>
		/// Persisted pairing of a card with the key id the service gave it on a given lock; every
		/// method here goes straight to SqlAccess, scoped by lockId.
		/// </summary>
		public class Map
		{
			public class EKeyMapItem
			{
				public int CardID { get; set; }
				public int LockEKeyID { get; set; }

				public override string ToString()
				{
					return $"{CardID}<->{LockEKeyID}";
				}

				public string AsRow()
				{
					return $"{CardID.ToString().PadLeft(10)} | {LockEKeyID.ToString().PadLeft(10)}";
				}
			}

			/// <summary>
			/// Rows come back projected into EKeyMapItem; the Select is not materialised, so it
			/// runs each time the result is enumerated.
			/// </summary>
			public static async Task<IEnumerable<EKeyMapItem>> GetList(int lockId)
			{
				var r = (await MobileLockOneCommunicator.Instance.SqlAccess.MobileLockOneEKeyMap_GetListAsync(lockId)).Select(v => new EKeyMapItem
				{
					CardID = v.CardID,
					LockEKeyID = v.LockEKeyID
				});
				return r;
			}

			public static async Task Update(int lockId, int cardID, int lockEKeyID)
			{
				await MobileLockOneCommunicator.Instance.SqlAccess.MobileLockOneEKeyMap_UpdateAsync(lockId, cardID, lockEKeyID);
			}

			public static async Task Remove(int lockId, int lockEKeyID)
			{
				await MobileLockOneCommunicator.Instance.SqlAccess.MobileLockOneEKeyMap_DeleteAsync(lockId, lockEKeyID);
			}

			/// <summary>
			/// Uses the delete overload without a key id, which works on the whole lock.
			/// </summary>
			public static async Task Clear(int lockId)
			{
				await MobileLockOneCommunicator.Instance.SqlAccess.MobileLockOneEKeyMap_DeleteAsync(lockId);
			}
		}

		/// <summary>
		/// Runs one full reconciliation for a lock; full also re-sends period and remote-unlock
		/// settings for matched keys that show no change.
		/// </summary>
		public static async Task ProcessDownload(CommandMessage cmd, int lockId, bool full)
		{
			StringBuilder strError = new StringBuilder();
			try
			{
				await MobileLockOneCommunicator.Instance.EventSender.SendLockDownloadStatus(cmd, lockId, LockDownloadStatus.EKeysDownloading);
				// Map rows supply the CardID for each lock key and the LockEKeyID for each card,
				// so they are loaded before either list.
				var eKeysMap = await Map.GetList(lockId);
				_Log(eKeysMap, "eKeysMap");
				var eKyesInLock = await _GetLockEKeys(cmd, lockId, eKeysMap);
				_Log(eKyesInLock, "eKyesInLock");

				// Map rows whose LockEKeyID matches no key read from the lock are deleted from the
				// database and from the in-memory map, so later steps only see pairs the lock
				// still has.
				var wrongMap = eKeysMap.Except(eKyesInLock, a => a.LockEKeyID, b => b.LockEKeyID)?.Select(a => a.LockEKeyID);
				if (wrongMap != null && wrongMap.Any())
				{
					foreach (var item in wrongMap)
					{
						await Map.Remove(lockId, item);
					}
					eKeysMap = eKeysMap.Except(wrongMap, a => a.LockEKeyID, b => b);
				}

				var eKeysToDownload = await _GetDownloadEKeys(lockId, eKeysMap);
				_Log(eKeysToDownload, "eKeysToDownload");

				var unixNow = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
				// Only active cards that have no end or have not yet expired stay; ToArray fixes
				// the set, so the edits made by _SetEKeysTimePeriod stay on these same objects.
				eKeysToDownload = eKeysToDownload.Where(c => c.Active == true && (c.endDate == 0 || unixNow < c.endDate)).ToArray();

				// Deletions are lock keys that no map row claims, plus mapped keys whose card
				// dropped out of the download list.
				var toDeleteIDs = eKyesInLock.Except(eKeysMap, a => a.LockEKeyID, b => b.LockEKeyID).Select(v => v.LockEKeyID);
				toDeleteIDs = toDeleteIDs.Concat(eKeysMap.Except(eKeysToDownload, a => a.LockEKeyID, b => b.LockEKeyID).Select(v => v.LockEKeyID));

				var toDelete = eKyesInLock.Where(x => toDeleteIDs.Contains(x.LockEKeyID)).ToArray();
				// Periods and week days are applied after the delete set is built; that set is
				// compared only by key id.
				eKeysToDownload = await _SetEKeysTimePeriod(eKeysToDownload, lockId);

				// A zero LockEKeyID means no map row for the card, so the key must be created.
				var toAdd = eKeysToDownload.Where(c => c.LockEKeyID == 0).ToArray();
				eKeysToDownload = eKeysToDownload.Where(v => v.LockEKeyID != 0);
				// Cards present on both sides; ModifyCardComparer flags those whose ids or dates
				// differ from every lock key, the remote comparer those whose RemoteUnlock
				// differs.
				var matched = eKeysToDownload.Intersect(eKyesInLock, a => a.CardID, b => b.CardID);
				var toModify = matched.Except(eKyesInLock, new ModifyCardComparer()).ToArray();
				var toModifyRemote = matched.Except(eKyesInLock, new ModifyCardRemoteUnlockComparer()).ToArray();
				// Matched keys whose period already agrees; they are only re-sent when full is
				// set.
				var toFull = matched.Except(toModify, a => a.CardID, b => b.CardID).ToArray();

				var strAdded = new List<string>();
				var strDeleted = new List<string>();
				var strUpdated = new List<string>();
				var strFulled = new List<string>();
				int resultErrorEKeysDownload = 0;

				var t = $"LockID:{lockId} EKyes changes:\r\n" +
					$"\tDelete........: {toDelete.Length}\r\n" +
					$"\tAdd...........: {toAdd.Length}\r\n" +
					$"\tModify........: {toModify.Length}\r\n" +
					$"\tModifyRemote..: {toModifyRemote.Length}";
				if (full)
				{
					t += $"\r\n" +
						$"\tFULL..........: {toFull.Length}";
				}
				CompanyLog.Instance.Log.Information(t);

				// Each key runs in its own try/catch so one failed call does not stop the rest;
				// failures are logged, collected in strError and counted.
				if (toDelete.Any() || toAdd.Any() || toModify.Any() || toModifyRemote.Any())
				{
					// Deletes run first and remove their map rows, before any new key is sent.
					foreach (var eKey in toDelete)
					{
						try
						{
							using (new StopwatchUsing($"LockID:{lockId} - Deleting eKey {eKey}"))
							{
								await _DeleteEKey(lockId, eKey.LockEKeyID);
								strDeleted.Add(eKey.AsRow());
							}
						}
						catch (Exception ex)
						{
							var t1 = $"EKey.Remove(): LockId {lockId}, EKeyItem {eKey}";
							CompanyLog.Instance.Log.Error($"{t1}{Environment.NewLine}{ex}");
							strError.AppendLine(t1);
							resultErrorEKeysDownload++;
						}
					}
					foreach (var eKey in toAdd)
					{
						try
						{
							using (new StopwatchUsing($"LockID:{lockId} - Adding eKey {eKey}"))
							{
								// A card whose holder has no username is skipped and logged, not
								// counted as an error, and gets no map row.
								var userName = await _GetRegisteredUsername(eKey);
								if (string.IsNullOrEmpty(userName))
								{
									CompanyLog.Instance.Log.Information($"{eKey} was skipped because cardholder is not registered as MobileLockOne User");
									continue;
								}

								await _AddEKey(lockId, eKey, userName);
								strAdded.Add(eKey.AsRow());
							}
						}
						catch (Exception ex)
						{
							var t1 = $"EKey.Add(): LockId {lockId}, EKeyItem {eKey}";
							CompanyLog.Instance.Log.Error($"{t1}{Environment.NewLine}{ex}");
							strError.AppendLine(t1);
							resultErrorEKeysDownload++;
						}
					}
					foreach (var eKey in toModify)
					{
						try
						{
							using (new StopwatchUsing($"LockID:{lockId} - Updating eKey {eKey}"))
							{
								await _ModifyEKey(lockId, eKey);
								strUpdated.Add(eKey.AsRow());
							}
						}
						catch (Exception ex)
						{
							var t1 = $"EKey.Modify(): LockId {lockId}, EKeyItem {eKey}";
							CompanyLog.Instance.Log.Error($"{t1}{Environment.NewLine}{ex}");
							strError.AppendLine(t1);
							resultErrorEKeysDownload++;
						}
					}
					foreach (var eKey in toModifyRemote)
					{
						try
						{
							using (new StopwatchUsing($"LockID:{lockId} - Remote Unlock updating eKey {eKey}"))
							{
								// Failures here are added to strError but not to
								// resultErrorEKeysDownload.
								await _ModifyEKeyRemoteUnlock(eKey);
							}
						}
						catch (Exception ex)
						{
							var t1 = $"EKey.ModifyRemoteUnlock(): LockId {lockId}, EKeyItem {eKey}";
							CompanyLog.Instance.Log.Error($"{t1}{Environment.NewLine}{ex}");
							strError.AppendLine(t1);
						}
					}
				}

				// Runs whether or not the change block above ran, so a full download with nothing
				// changed still re-sends every matched key.
				if (full && toFull.Any())
				{
					foreach (var eKey in toFull)
					{
						try
						{
							using (new StopwatchUsing($"LockID:{lockId} - Full updating eKey {eKey}"))
							{
								await _ModifyEKey(lockId, eKey);
								await _ModifyEKeyRemoteUnlock(eKey);
								strFulled.Add(eKey.AsRow());
							}
						}
						catch (Exception ex)
						{
							var t1 = $"EKey.Redownload(): LockId {lockId}, CardID {eKey.CardID}";
							CompanyLog.Instance.Log.Error($"{t1}{Environment.NewLine}{ex}");
							strError.AppendLine(t1);
							resultErrorEKeysDownload++;
						}
					}
				}

				CompanyLog.Instance.Log.Information($"LockID:{lockId} - EKeys downloading summary: " +
					Utils.GetLogDetail(strAdded, strDeleted, strUpdated, strFulled));
				var strEventDetails = Utils.GetEventDetail(strAdded, strDeleted, strUpdated, strFulled, resultErrorEKeysDownload);

				// Any collected per-key error turns the final status into DownloadError, with the
				// error lines after the summary.
				if (string.IsNullOrEmpty(strError.ToString()))
				{
					await MobileLockOneCommunicator.Instance.EventSender.SendLockDownloadStatus(cmd, lockId, LockDownloadStatus.EKeysDownloaded, strEventDetails);
				}
				else
				{
					await MobileLockOneCommunicator.Instance.EventSender.SendLockDownloadStatus(cmd, lockId, LockDownloadStatus.DownloadError, strEventDetails + Environment.NewLine + strError?.ToString());
				}
			}
			catch (Exception ex)
			{
				strError.AppendLine(ex.Message);
				await MobileLockOneCommunicator.Instance.EventSender.SendLockDownloadStatus(cmd, lockId, LockDownloadStatus.DownloadError, strError.ToString());

				CompanyLog.Instance.Log.Error($"EKeys.ProcessDownload(): Command:{cmd}\n\r{ex}");
			}
		}

		/// <summary>
		/// Returns an empty string when there is no item, the card has no cardholder (id 0) or the
		/// cardholder has no user; the caller treats empty as "skip".
		/// </summary>
		private static async Task<string> _GetRegisteredUsername(EKeyItem eKey)
		{
			if (eKey == null)
			{
				return string.Empty;
			}

			var catholderID = await MobileLockOneCommunicator.Instance.CardholderService.GetCardholderId(eKey.CardID);
			if (catholderID == 0)
			{
				return string.Empty;
			}

			var user = await MobileLockOneCommunicator.Instance.CardholderService.GetUser(catholderID);
			if (user == null)
			{
				return string.Empty;
			}
			else
			{
				return await MobileLockOneCommunicator.Instance.CardholderService.GetUsername(catholderID);
			}
		}

		/// <summary>
		/// Key name sent to the service, built from the card number, e.g. CardNumber 123456 gives
		/// "key123456".
		/// </summary>
		private static string _GetKeyName(EKeyItem eKey)
		{
			return $"key{eKey.CardNumber}";
		}

		private static async Task _DeleteEKey(int lockId, int lockEKeyId)
		{
			// The token is checked before it is read for the delete call.
			await MobileLockOneCommunicator.Instance.ClientManager.CheckToken();
			var r = await MobileLockOneCommunicator.Instance.ClientManager.Client.Ekeys.Delete(MobileLockOneCommunicator.Instance.ClientManager.Token, lockEKeyId);

			// A key the service says does not exist counts as deleted, so the map row is still
			// removed.
			if (r.errcode != 0 && r.ErrorCode != ErrorCode.NotExistsKey)
			{
				throw new Exception($"{r.errcode} - {r.errmsg}");
			}
			await Map.Remove(lockId, lockEKeyId);
		}

		/// <summary>
		/// Normal keys send their own dates as the period; cyclic keys send the dates as the cycle
		/// range and today's start/end times as the daily window.
		/// </summary>
		private static async Task _AddEKey(int lockId, EKeyItem eKey, string username)
		{
			Int64 startDate = 0;
			Int64 endDate = 0;
			Int64 cycleStartDate = 0;
			Int64 cycleEndDate = 0;
			if (eKey.EKeyType == EKeyType.Normal)
			{
				startDate = eKey.startDate;
				endDate = eKey.endDate;
			}
			else//Cycle
			{
				cycleStartDate = eKey.startDate;
				cycleEndDate = eKey.endDate;

				startDate = new DateTimeOffset(DateTime.Today).Add(eKey.startDay).ToUnixTimeMilliseconds();
				endDate = new DateTimeOffset(DateTime.Today).Add(eKey.endDay).ToUnixTimeMilliseconds();
			}

			var r = await MobileLockOneCommunicator.Instance.ClientManager.Client.Ekeys.Send(MobileLockOneCommunicator.Instance.ClientManager.Token, lockId, username, _GetKeyName(eKey),
				startDate, endDate, cycleStartDate, cycleEndDate, MobileLockOneCommon.API.Utils.WeekDays(eKey.WeekDays), string.Empty, eKey.RemoteUnlock ? RemoteUnlock.Yes : RemoteUnlock.No, eKey.EKeyType,
				AuthorizedEKey.No);

			if (r.errcode != 0)
			{
				throw new Exception($"{r.errcode} - {r.errmsg}");
			}
			// The id returned by the service is stored on the item and in the map, pairing the
			// card with its new key.
			eKey.LockEKeyID = r.keyId;
			await Map.Update(lockId, eKey.CardID, eKey.LockEKeyID);
		}

		/// <summary>
		/// Same period rules as _AddEKey, but changes the existing key named by LockEKeyID.
		/// </summary>
		private static async Task _ModifyEKey(int lockId, EKeyItem eKey)
		{
			Int64 startDate = 0;
			Int64 endDate = 0;
			Int64 cycleStartDate = 0;
			Int64 cycleEndDate = 0;
			if (eKey.EKeyType == EKeyType.Normal)
			{
				startDate = eKey.startDate;
				endDate = eKey.endDate;
			}
			else//Cycle
			{
				cycleStartDate = eKey.startDate;
				cycleEndDate = eKey.endDate;

				startDate = new DateTimeOffset(DateTime.Today).Add(eKey.startDay).ToUnixTimeMilliseconds();
				endDate = new DateTimeOffset(DateTime.Today).Add(eKey.endDay).ToUnixTimeMilliseconds();
			}

			var r = await MobileLockOneCommunicator.Instance.ClientManager.Client.Ekeys.ChangePeriod(MobileLockOneCommunicator.Instance.ClientManager.Token, eKey.LockEKeyID,
				startDate, endDate, cycleStartDate, cycleEndDate, MobileLockOneCommon.API.Utils.WeekDays(eKey.WeekDays), eKey.EKeyType);

			if (r.errcode != 0)
			{
				// When the service rejects the key as missing or invalid, only the map row is
				// removed and no error is raised; the card then has no LockEKeyID on the next run
				// and is added again.
				if (r.ErrorCode == ErrorCode.EKeyDoesNotExist || r.ErrorCode == ErrorCode.InvalidParameter)
				{
					await Map.Remove(lockId, eKey.LockEKeyID);
				}
				else
				{
					throw new Exception($"{r.errcode} - {r.errmsg}");
				}
			}
			else
			{
				await Map.Update(lockId, eKey.CardID, eKey.LockEKeyID);
			}
		}

		/// <summary>
		/// Sends the name and remote-unlock flag only; the period is left as it is.
		/// </summary>
		private static async Task _ModifyEKeyRemoteUnlock(EKeyItem eKey)
		{
			var r = await MobileLockOneCommunicator.Instance.ClientManager.Client.Ekeys.Update(MobileLockOneCommunicator.Instance.ClientManager.Token, eKey.LockEKeyID, _GetKeyName(eKey),
				eKey.RemoteUnlock ? RemoteUnlock.Yes : RemoteUnlock.No);

			if (r.errcode != 0)
			{
				throw new Exception($"{r.errcode} - {r.errmsg}");
			}
		}

		/// <summary>
		/// Changes the items in place and returns the same sequence; a card with no access level
		/// for this lock keeps its own dates and WeekDays.
		/// </summary>
		private static async Task<IEnumerable<EKeyItem>> _SetEKeysTimePeriod(IEnumerable<EKeyItem> eKeysToDownload, int lockId)
		{
			if (eKeysToDownload == null || !eKeysToDownload.Any())
			{
				return eKeysToDownload;
			}

			var timePeriodItems = await TimePeriod.GetList(lockId);
			var accessLevels = await AccessLevel.GetList(lockId);

			foreach (var eKey in eKeysToDownload)
			{
				// Only the first access level found for the card is used.
				var cardAccessLevels = accessLevels.Where(al => al.CardID == eKey.CardID);
				if (cardAccessLevels == null || !cardAccessLevels.Any())
				{
					continue;
				}

				var cardAccessLevel = cardAccessLevels.FirstOrDefault();
				if (cardAccessLevel == null)
				{
					continue;
				}

				// Card dates are combined with the access level's activation and expiration
				// through Utils.MaxDate and Utils.MinDate.
				eKey.Activation = Utils.MaxDate(eKey.Activation, cardAccessLevel.AccessLevelActivationTime);
				eKey.Expiration = Utils.MinDate(eKey.Expiration, cardAccessLevel.AccessLevelExpirationTime);

				// TimePeriodID -1 clears WeekDays, which makes EKeyType Normal with only the
				// dates.
				if (cardAccessLevel.TimePeriodID == -1)//Permanent eKey
				{
					eKey.WeekDays = null;
					continue;
				}

				var timePeriods = timePeriodItems.Where(t => t.TimePeriodID == cardAccessLevel.TimePeriodID);
				if (timePeriods == null || !timePeriods.Any())
				{
					continue;
				}

				var timePeriod = timePeriods.FirstOrDefault();
				if (timePeriod == null)
				{
					continue;
				}

				// A matching time period sets the daily window and week days, making the key
				// Cyclic.
				eKey.startDay = timePeriod.TimeFrom;
				eKey.endDay = timePeriod.TimeTo;
				eKey.WeekDays = TimePeriod.TimePeriodToWeekDays(timePeriod);
			}
			return eKeysToDownload;
		}

		/// <summary>
		/// Builds the wanted keys from the database list and copies in the LockEKeyID of any mapped
		/// card; unmapped cards keep 0 and become adds.
		/// </summary>
		private static async Task<IEnumerable<EKeyItem>> _GetDownloadEKeys(int lockId, IEnumerable<Map.EKeyMapItem> eKeysMap)
		{
			using (new StopwatchUsing($"LockID:{lockId} - Getting eKeys to download to the lock"))
			{
				var eKeysUncorrectedToDownload = (await MobileLockOneCommunicator.Instance.SqlAccess.MobileLockOneCard_GetToDownloadListAsync(lockId, true)).Select(v => new EKeyItem
				{
					CardID = v.ID,
					CardNumber = v.Card,
					Activation = v.Activation,
					Expiration = v.Expiration,
					Active = v.Active,
					RemoteUnlock = v.RemoteUnlock
				}).ToList();

				foreach (var eKey in eKeysUncorrectedToDownload)
				{
					var map = eKeysMap.FirstOrDefault(v => v.CardID == eKey.CardID);
					if (map != null)
					{
						eKey.LockEKeyID = map.LockEKeyID;
					}
				}

				return eKeysUncorrectedToDownload;
			}
		}

		private static async Task<IEnumerable<EKeyItem>> _GetLockEKeys(CommandMessage cmd, int lockId	, IEnumerable<Map.EKeyMapItem> eKeysMap)
		{
			using (new StopwatchUsing($"LockID:{lockId} - Getting eKyes from the lock"))
			{
				// Pages are read through the client manager; on a service error the callback logs
				// it and sends a DownloadError status for the lock.
				var eKys = await MobileLockOneCommunicator.Instance.ClientManager.ReadAllPages<LockEKey>(async (cm, pageNo, pageSize) =>
				{
					return await cm.Client.Ekeys.GetLockEKeys(cm.Token, lockId, pageNo, pageSize);
				}, async (e) =>
				{
					CommonLog.Instance.WriteError($"LockID:{lockId} - Getting eKyes failed: {e.errcode} - {e.errmsg}");
					await MobileLockOneCommunicator.Instance.EventSender.SendLockDownloadStatus(cmd, lockId, LockDownloadStatus.DownloadError, $"{e.errcode} - {e.errmsg}");
					return;
				});

				var returnList = new List<EKeyItem>();
				// No result or an empty result gives an empty list, so every mapped key then
				// counts as missing from the lock.
				if (eKys == null || eKys.Count == 0)
				{
					return returnList;
				}

				foreach (var item in eKys)
				{
					var r = new EKeyItem
					{
						LockEKeyID = item.keyId,
						Activation = item.Activation,
						Expiration = item.Expiration,
						RemoteUnlock = item.RemoteEnable
					};
					// Keys in any status other than Normal or KeyAuthori have Active set to false,
					// as the log line states.
					if (item.KeyStatus != KeyStatus.Normal && item.KeyStatus != KeyStatus.KeyAuthori)
					{
						CompanyLog.Instance.Log.Information($"eKey {item.keyId} has status {item.KeyStatus}. It will be marked as Inactive to force delete it from a lock.");
						r.Active = false;
					}

					// A lock key with no map row keeps CardID 0.
					var map = eKeysMap.FirstOrDefault(v => v.LockEKeyID == item.keyId);
					if (map != null)
					{
						r.CardID = map.CardID;
					}
					returnList.Add(r);
				}

				return returnList;
			}
		}

		/// <summary>
		/// Treats two items as equal only when card, key id and both dates agree; the hash uses
		/// just the ids, which equal items always share.
		/// </summary>
		private class ModifyCardComparer : IEqualityComparer<EKeyItem>
		{
			public bool Equals(EKeyItem x, EKeyItem y)
			{
				if (x.CardID == y.CardID &&
					x.LockEKeyID == y.LockEKeyID &&
					x.Activation == y.Activation &&
					x.Expiration == y.Expiration
					)
				{
					return true;
				}
				return false;
			}
			public int GetHashCode(EKeyItem obj)
			{
				return obj.CardID.GetHashCode() ^ obj.LockEKeyID.GetHashCode();
			}
		}

		/// <summary>
		/// Equal when card, key id and RemoteUnlock agree; the hash mixes in all three fields.
		/// </summary>
		private class ModifyCardRemoteUnlockComparer : IEqualityComparer<EKeyItem>
		{
			public bool Equals(EKeyItem x, EKeyItem y)
			{
				if (x.CardID == y.CardID &&
					x.LockEKeyID == y.LockEKeyID &&
					x.RemoteUnlock == y.RemoteUnlock
					)
				{
					return true;
				}
				return false;
			}
			public int GetHashCode(EKeyItem obj)
			{
				return obj.CardID.GetHashCode() ^ obj.LockEKeyID.GetHashCode() ^ obj.RemoteUnlock.GetHashCode();
			}
		}

		/// <summary>
		/// Logs the count and one padded row per item under the given title.
		/// </summary>
		public static void _Log(IEnumerable<EKeyItem> items, string title)
		{
			if (items == null || !title.Any())
			{
				CompanyLog.Instance.Log.Information($"{title}: No items");
				return;
			}

			var sb = new StringBuilder();
			foreach (var item in items)
			{
				sb.AppendLine($"\t{item.AsRow()}");
			}

			CompanyLog.Instance.Log.Information($"{title}: Items: {items.Count()}" +
				$"\r\n{sb}");
		}

		/// <summary>
		/// Same as the EKeyItem overload, for map rows.
		/// </summary>
		public static void _Log(IEnumerable<Map.EKeyMapItem> items, string title)
		{
			if (items == null || !title.Any())
			{
				CompanyLog.Instance.Log.Information($"{title}: No items");
				return;
			}

			var sb = new StringBuilder();
			foreach (var item in items)
			{
				sb.AppendLine($"\t{item.AsRow()}");
			}

			CompanyLog.Instance.Log.Information($"{title}: Items: {items.Count()}" +
				$"\r\n{sb}");
		}
	}
}
