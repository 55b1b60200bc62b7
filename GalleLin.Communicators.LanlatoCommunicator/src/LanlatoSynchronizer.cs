/*
 * Copies hub and lock definitions reported by the device network into the database and the
 * in-memory device map. Init loads the existing hub and lock DB IDs into two dictionaries. For
 * each definition, Sync updates when the ID is already in a dictionary and inserts otherwise. It
 * then raises a synchronization status event, reads the row back and pushes it into DeviceMap.
 * Because the insert-or-update choice rests on these dictionaries, they must be loaded before any
 * definition is handled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalleLin.Common.Lanlato;
using GalleLin.Communicators.LanlatoCommunicator.Common;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.Common.Extensions;
using CommonLog = GalleLin.Communicators.LanlatoCommunicator.Common.CommonLog;
using EventStateValue = GalleLin.Common.EventStateValue;

namespace GalleLin.Communicators.LanlatoCommunicator
{
	class LanlatoSynchronizer
	{
		private LanlatoMillenniumNet _SqlAccess;

		/// <summary>
		/// Set only after both lists load; a failed load leaves it false, so the next Sync retries
		/// Init.
		/// </summary>
		private bool _Initialized = false;

		/// <summary>
		/// Maps DB ID to DeviceID for hubs loaded at Init. Entries are kept after a sync and added
		/// after an insert, so a later sync of the same ID updates.
		/// </summary>
		private Dictionary<int, string> _HubsDbIds = new Dictionary<int, string>();

		/// <summary>
		/// Maps lock DB ID to DeviceID; it is filled like the hub map and used by TCPHub_HandleLock
		/// to choose between update and insert.
		/// </summary>
		private Dictionary<int, string> _LocksDbIds = new Dictionary<int, string>();

		public LanlatoSynchronizer(LanlatoMillenniumNet sqlAccess)
		{
			_SqlAccess = sqlAccess;
		}

		/// <summary>
		/// Forces a reload but does not clear the dictionaries, so IDs already present keep their
		/// stored DeviceID and only new IDs are added.
		/// </summary>
		internal async Task ReInit()
		{
			_Initialized = false;
			await Init();
		}

		internal async Task Init()
		{
			if (_Initialized)
				return;

			try
			{
				var hubs = await _SqlAccess.LanlatoHubs_GetListAsync();
				if (null != hubs && hubs.Count > 0)
					foreach (var hub in hubs)
					{
						var id = hub.ID;
						// Existing keys are left untouched, so values written by earlier syncs
						// survive a reload.
						if (!_HubsDbIds.ContainsKey(id))
							_HubsDbIds[id] = hub.DeviceID;
					}
				CompanyLog.Instance.Log.Information($"DB Hubs: {_HubsDbIds.Count}");
				var locks = await _SqlAccess.LanlatoLocks_GetListAsync();
				if (null != locks && locks.Count > 0)
					foreach (var @lock in locks)
					{
						var id = @lock.ID;
						if (!_LocksDbIds.ContainsKey(id))
							_LocksDbIds[id] = @lock.DeviceID;
					}
				CompanyLog.Instance.Log.Information($"DB Locks: {_LocksDbIds.Count}");
				_Initialized = true;
			}
			catch (Exception ex)
			{
				CommonLog.Instance.WriteError("Unexpected exception while loading Lanlato hubs/locks", ex);
			}
		}

		/// <summary>
		/// Definitions are processed in array order. One that throws, or that cannot be read back,
		/// stops the rest of the batch, while earlier ones stay written.
		/// </summary>
		internal async Task Sync(params PelvoMex.DeviceDefinition[] deviceDefinition)
		{
			if (null == deviceDefinition || deviceDefinition.Length == 0)
				return;

			try
			{
				await Init();

				// Read once per batch and passed to both handlers, which use it only when
				// inserting.
				var defaultTenantId = await _GetDefaultTenantID();
				foreach (var device in deviceDefinition)
				{
					switch (device.DeviceType)
					{
						case PelvoMex.ProductClass.GATEWAY:
							// A false result ends the whole Sync, not just this device.
							if (!await TCPHub_HandleHub(device, defaultTenantId))
								return;
							break;
						case PelvoMex.ProductClass.LOCK:
							if (!await TCPHub_HandleLock(device, defaultTenantId))
								return;
							break;
						default:
							CompanyLog.Instance.Log.Warning($"Unknown DeviceType={device.DeviceType} while synchronizing");
							break;
					}
				}
			}
			catch (Exception ex)
			{
				CommonLog.Instance.WriteError("Unexpected exception while syncing hubs/locks", ex);
			}
		}

		private async Task<bool> TCPHub_HandleHub(PelvoMex.DeviceDefinition hub, int defaultTenantId)
		{
			// The parsed DeviceID supplies the DB key (ID), the stored DeviceID string
			// (DeviceGroupID) and the MAC address.
			var newHubInDb = PelvoMex.DeviceID.Parse(hub.DeviceIdentity);

			if (_HubsDbIds.ContainsKey(newHubInDb.ID))
			{
				CompanyLog.Instance.Log.Information($"Updating Hub {hub.DeviceIdentity}");
				// Kept in the map, so a second definition with the same ID in this run
				// goes down the update path.
				_HubsDbIds[newHubInDb.ID] = newHubInDb.DeviceGroupID;
				// Called without a tenant, so the model carries no Name or TenantID for this
				// update.
				await _SqlAccess.LanlatoHubs_UpdateAsync(
				_MapHubModel(newHubInDb));

				LanlatoCommunicator.Instance.EventSender.SendSynchronizationStatus(
					EventStateValue.LanlatoConfig.SynchronizationStatus.ValueIDs.HubModified, new string[] { newHubInDb.DeviceGroupID });
			}
			else
			{
				CompanyLog.Instance.Log.Information($"Adding Hub {hub.DeviceIdentity}");
				//insert hub
				await _SqlAccess.LanlatoHubs_AddAsync(
				_MapHubModel(newHubInDb, defaultTenantId));
				// Recorded only after the insert call returns, so an insert that throws leaves the
				// ID unknown and a retry inserts again.
				_HubsDbIds[newHubInDb.ID] = newHubInDb.DeviceGroupID;

				LanlatoCommunicator.Instance.EventSender.SendSynchronizationStatus(
					EventStateValue.LanlatoConfig.SynchronizationStatus.ValueIDs.HubAdded, new string[] { newHubInDb.DeviceGroupID });
			}

			// Reads the row back from the database so DeviceMap gets the stored values rather than
			// the mapped model.
			var newHubModel = (await _SqlAccess.LanlatoHubs_GetListAsync(newHubInDb.ID)).FirstOrDefault();
			if (null == newHubModel)
				return false;

			LanlatoCommunicator.Instance.DeviceMap.AddOrUpdate(new Models.LanlatoHub(newHubModel));
			return true;
		}

		private async Task<bool> TCPHub_HandleLock(PelvoMex.DeviceDefinition @lock, int defaultTenantId)
		{
			var newLockInDb = PelvoMex.DeviceID.Parse(@lock.DeviceIdentity);
			// Host names the lock's hub; its parsed ID becomes ControllerID, but only on the
			// insert path.
			PelvoMex.DeviceID hubInDb = PelvoMex.DeviceID.Parse(@lock.Host);

			if (_LocksDbIds.ContainsKey(newLockInDb.ID))
			{
				CompanyLog.Instance.Log.Information($"Updating Lock {@lock.DeviceIdentity}");
				_LocksDbIds[newLockInDb.ID] = newLockInDb.DeviceGroupID;
				// Updates pass no controller or tenant, so this call does not set the lock's hub
				// link.
				await _SqlAccess.LanlatoLocks_UpdateAsync(
				_MapLockModel(newLockInDb));

				LanlatoCommunicator.Instance.EventSender.SendSynchronizationStatus(
					EventStateValue.LanlatoConfig.SynchronizationStatus.ValueIDs.LockModified, new string[] { newLockInDb.DeviceGroupID });
			}
			else
			{
				CompanyLog.Instance.Log.Information($"Adding Lock {@lock.DeviceIdentity}");
				//insert lock
				await _SqlAccess.LanlatoLocks_AddAsync(
				_MapLockModel(newLockInDb, hubInDb.ID, defaultTenantId));
				_LocksDbIds[newLockInDb.ID] = newLockInDb.DeviceGroupID;

				LanlatoCommunicator.Instance.EventSender.SendSynchronizationStatus(
					EventStateValue.LanlatoConfig.SynchronizationStatus.ValueIDs.LockAdded, new string[] { newLockInDb.DeviceGroupID });
			}

			var newLockModel = (await _SqlAccess.LanlatoLocks_GetListAsync(newLockInDb.ID)).FirstOrDefault();
			if (null == newLockModel)
				return false;

			LanlatoCommunicator.Instance.DeviceMap.AddOrUpdate(new Models.LanlatoLock(newLockModel));
			return true;
		}

		/// <summary>
		/// A non-null tenantID marks the insert path: only then are Name and TenantID filled, with
		/// Name taken from DeviceGroupID. OnLine is reset to null in both cases.
		/// </summary>
		private LanlatoHub _MapHubModel(PelvoMex.DeviceID deviceID, int? tenantID = null)
		{
			var hubModel = new LanlatoHub
			{
				ID = deviceID.ID
			};
			if (tenantID != null)
				hubModel.Name = deviceID.DeviceGroupID;
			hubModel.MacAddress = deviceID.MacAddress;
			hubModel.DeviceID = deviceID.DeviceGroupID;
			hubModel.OnLine = null;
			if (tenantID != null)
				hubModel.TenantID = tenantID.Value;
			return hubModel;
		}

		/// <summary>
		/// Follows the same scheme as the hub mapping, keyed on controllerID. Name and ControllerID
		/// are set only when controllerID is given, TenantID only when tenantID is given, and
		/// AltTenantID is cleared.
		/// </summary>
		private LanlatoLock _MapLockModel(PelvoMex.DeviceID deviceID, int? controllerID = null, int? tenantID = null)
		{
			var lockModel = new LanlatoLock
			{
				ID = deviceID.ID
			};
			if (controllerID != null)
				lockModel.Name = deviceID.DeviceGroupID;
			lockModel.MacAddress = deviceID.MacAddress;
			lockModel.DeviceID = deviceID.DeviceGroupID;
			lockModel.OnLine = null;
			lockModel.AltTenantID = null;
			if (controllerID != null)
				lockModel.ControllerID = controllerID.Value;
			if (tenantID != null)
				lockModel.TenantID = tenantID.Value;
			return lockModel;
		}

		/// <summary>
		/// Returns 0 when the option is missing, when its value is not an integer, or when the read
		/// throws; the error message treats 0 as the global tenant.
		/// </summary>
		private async Task<int> _GetDefaultTenantID()
		{
			try
			{
				var defaultTenantIDConfigItem = await _SqlAccess.Lanlato_GetConfigurationOptionAsync(ConfigurationOption.DefaultTenant);

				if (null == defaultTenantIDConfigItem)
					return 0;

				if (int.TryParse(defaultTenantIDConfigItem.Value, out int tenantID))
					return tenantID;
				else
					return 0;
			}
			catch (Exception ex)
			{
				CommonLog.Instance.WriteError("Unexpected exception while getting default TenantID. Global tenant will be used.", ex);
			}
			return 0;
		}
	}
}
