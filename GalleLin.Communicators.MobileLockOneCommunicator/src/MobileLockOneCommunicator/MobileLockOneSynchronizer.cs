/*
 * Brings the database and the device map in line with the gateways and locks of the MobileLockOne
 * cloud, and reports each step as a synchronization status event. Sync refreshes the token, then
 * handles gateways and then locks in the same way. It reads all pages from the cloud, matches each
 * item to a row by ID, adds or updates that row, refreshes the device in the map, and deletes rows
 * the cloud did not return. A read error sets a flag through the error callback, sends a failed
 * status and skips only that table. SyncFinished is sent unless something throws.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.Communicators.MobileLockOneCommon.API.Models.Gateways;
using GalleLin.Communicators.MobileLockOneCommunicator.API;
using GalleLin.DataProvider.Models.MillenniumNet;
using SyncStatus = GalleLin.Common.EventStateValue.MobileLockOneConfig.SynchronizationStatus.ValueIDs;
using CloudLock = GalleLin.Communicators.MobileLockOneCommon.API.Models.Locks.Lock;

namespace GalleLin.Communicators.MobileLockOneCommunicator
{
    /// <summary>
    /// Copies the cloud's gateways and locks into the database and the device map: rows are added
    /// or updated by their cloud ID, rows the cloud no longer has are removed. A failed read leaves
    /// that table as it is.
    /// </summary>
    internal class MobileLockOneSynchronizer
    {
        private APIClientManager _ClientManager;

        public MobileLockOneSynchronizer(APIClientManager clientManager)
        {
            _ClientManager = clientManager;
        }

        public async Task Sync()
        {
            var instance = MobileLockOneCommunicator.Instance;
            instance.EventSender.SendSynchronizationStatus(SyncStatus.SyncStarted);
            // CheckToken runs once before both reads, so both use the same current token.
            await _ClientManager.CheckToken();

            bool failed = false;
            // On a read error the callback sets failed and sends GatewaysSyncFailed with the
            // cloud's code and message. The returned items are then ignored.
            var gateways = await _ClientManager.ReadAllPages<Gateway>(async (cm, pageNo, pageSize) => await cm.Client.Gateways.GetGateways(cm.Token, pageNo, pageSize),
                (e) => { failed = true; instance.EventSender.SendSynchronizationStatus(SyncStatus.GatewaysSyncFailed, new[] { $"{e.errcode} - {e.errmsg}" }); return Task.CompletedTask; });
            if (!failed)
            {
                var dbGateways = await instance.SqlAccess.MobileLockOneGateways_GetListAsync();
                foreach (var g in gateways)
                {
                    var row = dbGateways.FirstOrDefault(d => d.ID == g.gatewayId);
                    bool isNew = row == null;
                    // Name and TenantID are set only on new rows, so a cloud rename does not
                    // overwrite an existing row. _GetTenantID is read once for each new row.
                    row ??= new MobileLockOneGateway { ID = g.gatewayId, Name = g.gatewayName, TenantID = await _GetTenantID() };
                    row.MacAddress = g.gatewayMac;
                    row.Type = (GalleLin.Common.MobileLockOne.GatewayType)g.gatewayType;
                    row.NetworkName = g.networkName;
                    row.Locks = g.lockNum;
                    row.OnLine = g.IsOnline;
                    if (isNew)
                        await instance.SqlAccess.MobileLockOneGateways_AddAsync(row);
                    else
                        await instance.SqlAccess.MobileLockOneGateways_UpdateAsync(row);
                    // The map entry is refreshed from the row just saved, so it runs after the
                    // database write.
                    await instance.DeviceMap.UpdateGatewayFromDb(row.ID);
                    instance.EventSender.SendSynchronizationStatus(isNew ? SyncStatus.GatewayAdded : SyncStatus.GatewayUpdated, new[] { row.Name });
                }
                // Rows whose ID the cloud list lacks are deleted. If the read succeeds with an
                // empty list, every gateway row is removed.
                foreach (var row in dbGateways.Where(d => !gateways.Any(g => g.gatewayId == d.ID)))
                {
                    await instance.SqlAccess.MobileLockOneGateways_DeleteAsync(row.ID);
                    instance.DeviceMap.RemoveGateway(row.ID);
                    instance.EventSender.SendSynchronizationStatus(SyncStatus.GatewayRemoved, new[] { row.Name });
                }
            }

            // Resetting the flag keeps a gateway failure from skipping the locks.
            failed = false;
            var locks = await _ClientManager.ReadAllPages<CloudLock>(async (cm, pageNo, pageSize) => await cm.Client.Locks.GetLocks(cm.Token, pageNo, pageSize),
                (e) => { failed = true; instance.EventSender.SendSynchronizationStatus(SyncStatus.LocksSyncFailed, new[] { $"{e.errcode} - {e.errmsg}" }); return Task.CompletedTask; });
            if (!failed)
            {
                var dbLocks = await instance.SqlAccess.MobileLockOneLocks_GetListAsync();
                foreach (var l in locks)
                {
                    var row = dbLocks.FirstOrDefault(d => d.ID == l.lockId);
                    bool isNew = row == null;
                    // A new lock is named by its alias, or by lockName when the alias is null.
                    // LockNumber always takes lockName.
                    row ??= new MobileLockOneLock { ID = l.lockId, Name = l.lockAlias ?? l.lockName, TenantID = await _GetTenantID() };
                    row.LockNumber = l.lockName;
                    row.MacAddress = l.lockMac;
                    // Only hasGateway equal to 1 gives true; any other value gives false for both
                    // flags.
                    row.HasGateway = l.hasGateway == 1;
                    // A lock is reached from the cloud only through its gateway.
                    row.OnLine = l.hasGateway == 1;
                    row.FeatureValue = l.featureValue;
                    row.LockData = l.lockData;
                    if (isNew)
                        await instance.SqlAccess.MobileLockOneLocks_AddAsync(row);
                    else
                        await instance.SqlAccess.MobileLockOneLocks_UpdateAsync(row);
                    await instance.DeviceMap.UpdateLockFromDb(row.ID);
                    instance.EventSender.SendSynchronizationStatus(isNew ? SyncStatus.LockAdded : SyncStatus.LockUpdated, new[] { row.Name });
                }
                // As with gateways, a successful empty lock list removes every lock row.
                foreach (var row in dbLocks.Where(d => !locks.Any(l => l.lockId == d.ID)))
                {
                    await instance.SqlAccess.MobileLockOneLocks_DeleteAsync(row.ID);
                    instance.DeviceMap.RemoveLock(row.ID);
                    instance.EventSender.SendSynchronizationStatus(SyncStatus.LockRemoved, new[] { row.Name });
                }
            }

            instance.EventSender.SendSynchronizationStatus(SyncStatus.SyncFinished);
        }

        /// <summary>
        /// The configured tenant for new gateways and locks; 0 (global) when unset or unreadable.
        /// </summary>
        private static async Task<int> _GetTenantID()
        {
            var item = await MobileLockOneCommunicator.Instance.SqlAccess.MobileLockOne_GetConfigurationOptionAsync(GalleLin.Common.MobileLockOne.ConfigurationOption.TenantID);
            // For example, "12" gives 12, while a missing option, an empty value or "abc" gives 0.
            return int.TryParse(item?.Value, out int tenantID) ? tenantID : 0;
        }
    }
}
