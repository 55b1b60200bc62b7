/*
 * Keeps an in-memory, lock-guarded index of one controller's device maps, keyed by device type and
 * then by device number. Load rebuilds the index from the database's Reader rows. Add and Remove
 * keep it current. Lookups never return null: a miss returns an empty map for the caller to test
 * with IsExist.
 */
using System.Collections.Generic;

using GalleLin.Common;
using GalleLin.Common.Mercury;

namespace GalleLin.Communicators.MercuryCommunicator
{
    internal class Cache
    {
        private Controller _controller;
        /// <summary>
        /// Type buckets are created on the first Add for that type and dropped by Remove once
        /// empty; inside a bucket the entries are sorted by device number.
        /// </summary>
        private Dictionary<MercuryDeviceType, SortedList<int, DeviceMap>> _cache = new();
        /// <summary>
        /// Load calls Clear and Add while already holding this lock, which works because C# lock is
        /// reentrant for the thread that owns it.
        /// </summary>
        private object _sync = new();

        public Cache(Controller controlelr)
        {
            _controller = controlelr;
        }

        public void Load()
        {
            lock (_sync)
            {
                Clear();
                // Only Reader rows are loaded, so other types are found only after an explicit
                // Add.
                foreach (var item in DeviceMap.GetItems(_controller, MercuryDeviceType.Reader))
                {
                    Add(item);
                }
            }
        }

        public void Add(DeviceMap map)
        {
            lock (_sync)
            {
                if(!_cache.ContainsKey(map.DeviceType))
                {
                    _cache.Add(map.DeviceType, new SortedList<int, DeviceMap>());
                }

                // An entry with the same number is replaced, so the last Add wins instead of
                // SortedList.Add throwing on a duplicate key.
                if(_cache[map.DeviceType].ContainsKey(map.DeviceNumber))
                {
                    _cache[map.DeviceType].Remove(map.DeviceNumber);
                }

                _cache[map.DeviceType].Add(map.DeviceNumber, map);
            }
        }
        public void Remove(DeviceMap map)
        {
            lock (_sync)
            {
                if (!_cache.ContainsKey(map.DeviceType))
                {
                    return;
                }

                _cache[map.DeviceType].Remove(map.DeviceNumber);

                if (_cache[map.DeviceType].Count == 0)
                {
                    _cache.Remove(map.DeviceType);
                }
            }
        }

        public DeviceMap GetByAddress(MercuryDeviceType type, int address)
        {
            lock (_sync)
            {
                if(!_cache.ContainsKey(type) || !_cache[type].ContainsKey(address))
                {
                    // The miss result has DeviceType Undefined, so IsExist is false.
                    return new DeviceMap(_controller.SqlConn);
                }

                return _cache[type][address];
            }
        }

        public void Clear()
        {
            lock (_sync)
            {
                _cache.Clear();
            }
        }
    }
}
