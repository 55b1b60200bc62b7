/*
 * Keeps an in-memory map of gateways and locks, keyed by ID, filled from the database. Every read
 * and write of the two dictionaries holds a single private lock. The public arrays return copies,
 * so callers can iterate them without holding that lock. Init rebuilds the whole map. GetGateway
 * and GetLock serve cached entries, and on a miss they load that single device from the database
 * before checking the map again.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;

using Serilog;

using GalleLin.Communicators.MobileLockOneCommunicator.Common;
using GalleLin.Communicators.MobileLockOneCommunicator.Models;
using Lock = GalleLin.Communicators.MobileLockOneCommunicator.Models.Lock;

namespace GalleLin.Communicators.MobileLockOneCommunicator
{
  public class DeviceMap
  {
    public Gateway[] Gateways
    {
      get
      {
        lock (lockObject)
        {
          // ToArray runs inside the lock, so the caller gets a snapshot that later changes to the
          // map do not affect.
          return _Gateways.Values.ToArray();
        }
      }
    }

    public Lock[] Locks
    {
      get
      {
        lock (lockObject)
        {
          return _Locks.Values.ToArray();
        }
      }
    }

    private MLOMillenniumNet _SqlAccess;

    private Dictionary<int, Gateway> _Gateways = new Dictionary<int, Gateway>();
    private Dictionary<int, Lock> _Locks = new Dictionary<int, Lock>();

    /// <summary>
    /// Guards both dictionaries together.
    /// </summary>
    private object lockObject = new object();

    public DeviceMap(MLOMillenniumNet sqlAccess)
    {
      _SqlAccess = sqlAccess;
    }

    public async Task Init()
    {
      // Clearing first means devices removed from the database do not survive a reload.
      ClearAll();

      try
      {
        var gateways = await _SqlAccess.MobileLockOneGateways_GetListAsync();

        if ((gateways != null) && (gateways.Count > 0))
        {
          foreach (var item in gateways)
          {
            var gateway = new Gateway(item); AddOrUpdate(gateway);
          }
        }

        var locks = await _SqlAccess.MobileLockOneLocks_GetListAsync();

        if ((locks != null) && (locks.Count > 0))
        {
          foreach (var item in locks)
          {
            var lockObject = new Lock(item); AddOrUpdate(lockObject);
          }
        }

        lock (lockObject)
        {
          CompanyLog.Instance.Log.Information("Device map initialized.\r\n" +
                                              $"  Gateways: {_Gateways.Count}\r\n" +
                                              $"  Locks: {_Locks.Count}\r\n");
        }
      }
      catch (Exception ex)
      {
        // If loading fails partway, the map keeps whatever gateways and locks were added before
        // the exception.
        CommonLog.Instance.WriteError("Unhandled exception while device map init", ex);
      }
    }

    public void ClearAll()
    {
      ClearGateways();
      ClearLocks();
    }

    public void ClearGateways()
    {
      lock (lockObject)
      {
        _Gateways.Clear();
      }
    }

    public void ClearLocks()
    {
      lock (lockObject)
      {
        _Locks.Clear();
      }
    }

    public void AddOrUpdate(Gateway gateway)
    {
      if (gateway == null)
        return;

      lock (lockObject)
      {
        // The indexer replaces any existing entry with the same ID instead of throwing on a
        // duplicate.
        _Gateways[gateway.ID] = gateway;
      }
    }

    public void AddOrUpdate(Lock lockObject)
    {
      if (lockObject == null)
        return;

      // The parameter hides the field, so "this." is needed to lock on the shared object rather
      // than on the lock model being added.
      lock (this.lockObject)
      {
        _Locks[lockObject.ID] = lockObject;
      }
    }

    public void RemoveGateway(int gatewayId)
    {
      lock (lockObject)
      {
        _Gateways.Remove(gatewayId);
      }
    }

    public void RemoveLock(int lockId)
    {
      lock (lockObject)
      {
        _Locks.Remove(lockId);
      }
    }

    public async Task<Gateway> GetGateway(int gatewayId)
    {
      lock (lockObject)
      {
        if (_Gateways.ContainsKey(gatewayId))
          return _Gateways[gatewayId];
      }

      // A lock statement cannot contain an await, so the lock is released for the database load
      // and the map is checked again afterwards.
      await UpdateGatewayFromDb(gatewayId);

      lock (lockObject)
      {
        // Returns null when the database has no row for this ID either.
        return _Gateways.ContainsKey(gatewayId) ? _Gateways[gatewayId] : null;
      }
    }

    public async Task<Lock> GetLock(int lockId)
    {
      lock (lockObject)
      {
        if (_Locks.ContainsKey(lockId))
          return _Locks[lockId];
      }

      await UpdateLockFromDb(lockId);

      lock (lockObject)
      {
        return _Locks.ContainsKey(lockId) ? _Locks[lockId] : null;
      }
    }

    public async Task UpdateGatewayFromDb(int gatewayId)
    {
      var gateway = (await _SqlAccess.MobileLockOneGateways_GetListAsync(gatewayId))?.FirstOrDefault();

      // A missing row leaves any existing cached entry for the ID untouched rather than removing
      // it.
      if (gateway == null)
        return;

      AddOrUpdate(new Gateway(gateway));
    }

    public async Task UpdateLockFromDb(int lockId)
    {
      var lockObj = (await _SqlAccess.MobileLockOneLocks_GetListAsync(lockId))?.FirstOrDefault();

      if (lockObj == null)
        return;

      // Replaces any cached lock with the same ID through AddOrUpdate.
      AddOrUpdate(new Lock(lockObj));
    }
  }
}
