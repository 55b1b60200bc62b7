/*
 * Keyed store backed by a ConcurrentDictionary, where Add replaces any existing value, Get returns
 * null for an absent key, and every operation logs and swallows exceptions, returning null or
 * false. Enumeration passes straight through to the dictionary's own enumerator.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using GalleLin.Common;
using GalleLin.Common.Interfaces;
using GalleLin.ServerCommon.Interfaces;

namespace GalleLin.ServerCommon.Services
{
    public class Pool<K, V> : IPool<K, V> where V : class
    {
        private readonly ConcurrentDictionary<K, V> objects;
        private readonly ILoggerAdapter<Pool<K, V>> logger;

        public Pool(ILoggerAdapter<Pool<K, V>> logger)
        {
            objects = new ConcurrentDictionary<K, V>();
            this.logger = logger;
        }

        public V Get(K key)
        {
            try
            {
                // A null key makes the dictionary throw, which is logged and turned into a null
                // result.
                return objects.TryGetValue(key, out V s) ? s : null;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{Helpers.GetMethodFullName(this, "Get")}({key})");
                return null;
            }
        }

        public bool Add(K key, V value)
        {
            try
            {
                // Removal and insertion are two separate calls, so if another caller inserts the
                // same key in between, TryAdd returns false and that caller's value stays.
                if (objects.ContainsKey(key))
                {
                    objects.TryRemove(key, out _);
                }
                return objects.TryAdd(key, value);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{Helpers.GetMethodFullName(this, "Add")}({key}, {value})");
                return false;
            }
        }

        public bool Delete(K key)
        {
            try
            {
                return objects.TryRemove(key, out _);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, $"{Helpers.GetMethodFullName(this, "Delete")}({key})");
                return false;
            }
        }

        #region IEnumerable

        public IEnumerator<KeyValuePair<K, V>> GetEnumerator()
        {
            // The dictionary's enumerator takes no snapshot and can reflect additions and removals
            // made while it is enumerating.
            return objects.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return objects.GetEnumerator();
        }

        #endregion IEnumerable
    }
}
