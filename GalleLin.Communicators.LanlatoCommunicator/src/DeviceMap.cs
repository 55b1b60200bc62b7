/*
 * Keeps an in-memory cache of hubs and locks, keyed by ID and filled from the database. Other code
 * reads it through snapshot arrays or lookups by ID. Both dictionaries share one monitor, so every
 * read and write is serialized, but no lock is held across a database await. Init rebuilds the
 * whole map from full lists. GetHub and GetLock serve from the cache, and on a miss they load a
 * single row from the database and add it if found.
 */
using GalleLin.Communicators.LanlatoCommunicator.Common;
using GalleLin.Communicators.LanlatoCommunicator.Models;
using GalleLin.Communicators.LanlatoCommunicator.Common.Utils;
using GalleLin.DataProvider;
using System.Runtime.CompilerServices;

namespace GalleLin.Communicators.LanlatoCommunicator
{
	internal class DeviceMap
    {
        private Object lockObject = new object();
        private LanlatoMillenniumNet _SqlAccess;

        /// <summary>
        /// Hub cache keyed by hub ID; adding an existing ID replaces the entry instead of
        /// duplicating it.
        /// </summary>
        private Dictionary<int, LanlatoHub> _Hubs = new Dictionary<int, LanlatoHub>();
		/// <summary>
		/// Returns a new array copied under the lock, so callers can enumerate it while the map
		/// keeps changing.
		/// </summary>
		public LanlatoHub[] Hubs
		{
			get
			{
				lock (this.lockObject)
				{
                    return this._Hubs.Values.ToArray();
                }
			}
		}

        private Dictionary<int, LanlatoLock> _Locks = new Dictionary<int, LanlatoLock>();
		public LanlatoLock[] Locks
		{
			get
			{
				lock (this.lockObject)
				{
					return _Locks.Values.ToArray();
				}
			}
		}

		public DeviceMap(LanlatoMillenniumNet sqlAccess)
		{
            _SqlAccess = sqlAccess;
        }

        /// <summary>
        /// Clears first, so devices deleted from the database disappear, then loads hubs and locks
        /// with no filter. Any exception is logged and swallowed, and whatever was added before the
        /// failure stays in the map.
        /// </summary>
        public async Task Init()
        {
            ClearAll();
            try
            {
				IList<GalleLin.DataProvider.Models.MillenniumNet.LanlatoHub> hubs = await _SqlAccess.LanlatoHubs_GetListAsync(null, null);
                if (hubs != null && hubs.Count > 0)
                {
                    foreach (var hub in hubs)
                    {
                        LanlatoHub h = new LanlatoHub(hub);
                        this.AddOrUpdate(h);
                    }
                }

                IList<GalleLin.DataProvider.Models.MillenniumNet.LanlatoLock> locks = await _SqlAccess.LanlatoLocks_GetListAsync(null, null);
                if (locks != null && locks.Count > 0)
                {
					foreach (var @lock in locks)
					{
						LanlatoLock l = new LanlatoLock(@lock);
						this.AddOrUpdate(l);
					}
				}

				// Reads both counts under the lock so they describe the same moment.
				lock (this.lockObject)
				{
					CompanyLog.Instance.Log.Information(
						"Device map initialized.\r\n" +
						$"   Hubs: {_Hubs.Count}\r\n" +
						$"  Locks: {_Locks.Count}\r\n"
						);
				}
			}
			catch (Exception ex)
            {
                CommonLog.Instance.WriteError("Unhandled exception while device map init", ex);
            }
        }

        public void ClearAll()
        {
            this.ClearHubs();
            this.ClearLocks();
        }

        public void ClearHubs()
        {
            lock (this.lockObject)
            {
                this._Hubs.Clear();
            }
        }

        public void ClearLocks()
        {
            lock (this.lockObject)
            {
                this._Locks.Clear();
            }
        }

        /// <summary>
        /// A null argument is ignored; otherwise the entry for hub.ID is overwritten.
        /// </summary>
        public void AddOrUpdate(LanlatoHub hub)
        {
            if (null == hub) return;
            lock (this.lockObject)
            {
                this._Hubs[hub.ID] = hub;
            }
        }

        public void AddOrUpdate(LanlatoLock @lock)
        {
            if (null == @lock) return;
            lock (this.lockObject)
            {
                this._Locks[@lock.ID] = @lock;
            }
        }

        /// <summary>
        /// Removing an ID that is not present does nothing.
        /// </summary>
        public void RemoveHub(int hubId)
        {
            lock (this.lockObject)
            {
                this._Hubs.Remove(hubId);
            }
        }

        public void RemoveLock(int lockId)
        {
            lock (this.lockObject)
            {
                this._Locks.Remove(lockId);
            }
        }

        /// <summary>
        /// The lock is released before the awaited database load, since await is not allowed inside
        /// a lock statement. The second lookup returns null when the database has no such hub. Two
        /// concurrent misses for the same ID may both query the database, and the later AddOrUpdate
        /// wins.
        /// </summary>
        public async Task<LanlatoHub> GetHub(int hubId)
        {
            lock (this.lockObject)
            {
                if (this._Hubs.ContainsKey(hubId)) return this._Hubs[hubId];
            }
            await this.UpdateHubFromDb(hubId);
            lock (this.lockObject)
            {
                return this._Hubs.ContainsKey(hubId) ? this._Hubs[hubId] : null;
            }
        }

        public async Task<LanlatoLock> GetLock(int lockId)
        {
            lock (this.lockObject)
            {
                if (this._Locks.ContainsKey(lockId)) return this._Locks[lockId];
            }
            await this.UpdateLockFromDb(lockId);
            lock (this.lockObject)
            {
                return this._Locks.ContainsKey(lockId) ? this._Locks[lockId] : null;
            }
        }

        /// <summary>
        /// Loads only the row for hubId and keeps the first result. A null or empty list leaves the
        /// map unchanged, so a hub deleted in the database stays cached until it is removed or Init
        /// runs.
        /// </summary>
        public async Task UpdateHubFromDb(int hubId)
        {
			IList<GalleLin.DataProvider.Models.MillenniumNet.LanlatoHub> hubs = await _SqlAccess.LanlatoHubs_GetListAsync(hubId, null);
			GalleLin.DataProvider.Models.MillenniumNet.LanlatoHub hub = hubs?.FirstOrDefault();
            if(null == hub) return;
            this.AddOrUpdate(new LanlatoHub(hub));
        }

        public async Task UpdateLockFromDb(int lockId)
        {
			IList<GalleLin.DataProvider.Models.MillenniumNet.LanlatoLock> locks = await _SqlAccess.LanlatoLocks_GetListAsync(lockId, null);
			GalleLin.DataProvider.Models.MillenniumNet.LanlatoLock @lock = locks?.FirstOrDefault();
			if (null == @lock) return;
            this.AddOrUpdate(new LanlatoLock(@lock));
        }
	}
}
