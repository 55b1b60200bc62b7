/*
 * Caches, for one Dsr, the database mapping between numeric object IDs and address strings, with
 * one list per ObjectType. The constructor creates an empty list for each enum value and each
 * configured hardware type, then Reload fills them from AssaAbloyDeviceMap_GetList. FindAddress
 * and FindID read only the cache, while the static Update and Remove methods write only to the
 * database, so the cache shows their changes only after a Reload. All members lock on one static
 * object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalleLin.DataProvider.Models.MillenniumNet;
using GalleLin.Common;

namespace GalleLin.Communicators.AssaAbloyCommunicator
{
    internal class DeviceMap
    {
        public class Item
        {
            public int DsrID;
            public int ID;
            public ObjectType Type;
            public string Address;
            public DateTime Downloaded;

            public override string ToString()
            {
                return $@"DeviceMap.Item:
	Dsr: {DsrID}
	ID: {ID}
	Type: {Type}
	Address :{Address}
";
            }
        }

        /// <summary>
        /// Static, so it is shared by every instance and the static methods; calls for different
        /// Dsrs wait on each other too.
        /// </summary>
        private static object _lock = new object();
        private Dsr _dsr;
        private Dictionary<ObjectType, List<Item>> _holder = new Dictionary<ObjectType, List<Item>>();

        public DeviceMap(Dsr dsr)
        {
            _dsr = dsr;
            foreach (ObjectType ot in Enum.GetValues<ObjectType>().Distinct())
            {
                _holder.Add(ot, new List<Item>());
            }

            // Dictionary.Add throws on an existing key, so these types must not equal any value
            // already added above.
            foreach (var objType in Settings.AssaAbloyHardwareType.GetAll())
            {
                _holder.Add(objType, new List<Item>());
            }
            Reload();
        }

        /// <summary>
        /// Очистка кэша, загруженного из БД
        /// </summary>
        public void Reload()
        {
            lock (_lock)
            {
                foreach (var item in _holder)
                {
                    item.Value.Clear();
                }

                // The null type argument requests rows of every type for this Dsr. Select is
                // deferred, so the mapping runs during the foreach below, still inside the lock.
                var list = AssaAbloyCommunicator.Instance.SqlAccess.AssaAbloyDeviceMap_GetList(_dsr.ID, null)
                    .Select(v => new Item
                    {
                        DsrID = _dsr.ID,
                        ID = v.ID.Value,
                        Type = (ObjectType)v.Type.Value,
                        Address = v.Address.ToString(),
                        Downloaded = v.Download
                    });

                foreach (var item in list)
                {
                    try
                    {
                        // A row whose Type has no list throws KeyNotFoundException. It is logged
                        // and skipped, so one bad row does not stop the rest from loading.
                        _holder[item.Type].Add(item);
                    }
                    catch (Exception ex)
                    {
                        _dsr.DebugLogger.WriteError("Wrong item {0}", ex, item);
                    }
                }
            }
        }

        public string FindAddress(ObjectType type, int id)
        {
            lock (_lock)
            {
                // An unknown type and an unknown ID both give the Guid.Empty text, so callers
                // cannot tell the two apart.
                if (!HaveType(type))
                    return Guid.Empty.ToString();

                var item = _holder[type].FirstOrDefault(val => val.ID == id);
                return item != null ? item.Address : Guid.Empty.ToString();
            }
        }
        public int FindID(ObjectType type, string address)
        {
            lock (_lock)
            {
                if (!HaveType(type))
                    return 0;

                // String == is ordinal and case-sensitive, so the address must match the cached
                // text exactly. A miss returns 0.
                Item item = _holder[type].FirstOrDefault(val => val.Address == address);
                return item != null ? item.ID : 0;
            }
        }

        public void Reload(ObjectType type)
        {
            lock (_lock)
            {
                if (!HaveType(type))
                    return;

                _holder[type].Clear();
                // AddRange enumerates GetList here. GetList locks the same object again, which
                // works because lock is reentrant for the owning thread.
                _holder[type].AddRange(GetList(_dsr.ID, type));
            }
        }

        private bool HaveType(ObjectType type)
        {
            if (_holder.ContainsKey(type) == false)
            {
                _dsr.DebugLogger.WriteError("DeviceMap.HaveType(): type {0} not exist", type);
                return false;
            }
            return true;
        }

        static public void Update(DeviceMap.Item item)
        {
            lock (_lock)
            {
                Update(item.DsrID, item.ID, item.Type, item.Address);
            }
        }
        static public void Update(int dsrID, int id, ObjectType type, string address)
        {
            lock (_lock)
            {
                // new Guid throws FormatException when the address is not Guid text. The cache is
                // not touched, so call Reload(type) to see the change.
                AssaAbloyCommunicator.Instance.SqlAccess.AssaAbloyDeviceMap_Update(dsrID, id, type, new Guid(address));
            }
        }
        static public void Remove(int dsrID)
        {
            lock (_lock)
            {
                // Null arguments widen the delete. With only dsrID given, every row for that Dsr
                // is removed.
                AssaAbloyCommunicator.Instance.SqlAccess.AssaAbloyDeviceMap_Delete(dsrID, null, null, null);
            }
        }
        static public void Remove(int dsrID, int id, ObjectType type)
        {
            lock (_lock)
            {
                AssaAbloyCommunicator.Instance.SqlAccess.AssaAbloyDeviceMap_Delete(dsrID, id, type, null);
            }
        }

        static public void Remove(int dsrID, ObjectType type)
        {
            lock (_lock)
            {
                AssaAbloyCommunicator.Instance.SqlAccess.AssaAbloyDeviceMap_Delete(dsrID, null, type, null);
            }
        }

        static public void Remove(int dsrID, string address, ObjectType type)
        {
            lock (_lock)
            {
                // Guid.Parse throws when the address is not Guid text, and nothing is deleted.
                AssaAbloyCommunicator.Instance.SqlAccess.AssaAbloyDeviceMap_Delete(dsrID, null, type, Guid.Parse(address));
            }
        }
        public void Clear()
        {
            lock (_lock)
            {
                foreach (var item in _holder)
                {
                    item.Value.Clear();
                }
                // Empties the cache and deletes every database row for this Dsr.
                AssaAbloyCommunicator.Instance.SqlAccess.AssaAbloyDeviceMap_Delete(_dsr.ID, null, null, null);
            }
        }

        public static IEnumerable<Item> GetList(int dsrID, ObjectType type)
        {
            lock (_lock)
            {
                // The lock covers only building the query. The Select is deferred, so Items are
                // created when the caller enumerates, which can happen after the lock is released.
                return AssaAbloyCommunicator.Instance.SqlAccess.AssaAbloyDeviceMap_GetList(dsrID, (int)type)
                .Select(val => new Item { DsrID = dsrID, ID = val.ID.Value, Type = type, Address = val.Address.Value.ToString(), Downloaded = val.Download });
            }
        }
    }
}
