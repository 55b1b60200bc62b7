/*
 * Shares observable collections keyed by element type, and dictionaries keyed by a DictionaryType
 * value, among open windows, and counts which windows use each one. A window registers through
 * AddToCache or AddDictionaryToCache, which records the key under that window's FrameworkElement
 * and stores the supplied object only when nothing is cached for that key yet, so the first
 * supplier's instance is the one kept. Get returns the cached instance, or null when none is
 * stored. WindowClosed drops the window's registrations and evicts each key that no other window
 * still lists, disposing disposable items. RemoveByTenant edits cached items in place to strip one
 * tenant's data.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using GalleLin.Ultra.Interfaces;
using GalleLin.ClientCommon;
using GalleLin.Common;
using GalleLin.ClientCommon.WebServiceModels;

namespace GalleLin.Ultra.Helpers
{
    public class CacheHolder
    {
        /// <summary>
        /// Keys for dictionaryCache and the entries in each window's usedDictionary list.
        /// </summary>
        public enum DictionaryType
        {
            CardholderCardsLoadedLetter,
            CardholdersByLetter,
            VisitorsByLetter,
            CarsByLetter,
        }
        /// <summary>
        /// Holds one list per element type; Get&lt;T&gt; casts the stored list back to
        /// ObservableCollection&lt;T&gt;, so a list added for T must be that exact type or
        /// Get&lt;T&gt; throws InvalidCastException.
        /// </summary>
        ConcurrentDictionary<Type, IList> collectionCache;
        /// <summary>
        /// Maps each window's FrameworkElement to the element types it registered; a type stays
        /// cached while any list here contains it. The inner List&lt;Type&gt; is not a concurrent
        /// collection, and AddToCache updates it under lock(usedList).
        /// </summary>
        ConcurrentDictionary<FrameworkElement, List<Type>> usedList;
        /// <summary>
        /// Holds one dictionary per DictionaryType; Get&lt;TKey, TValue&gt; casts the stored object
        /// back to Dictionary&lt;TKey, TValue&gt;.
        /// </summary>
        ConcurrentDictionary<DictionaryType, IDictionary> dictionaryCache;
        /// <summary>
        /// Maps each window's FrameworkElement to the DictionaryType values it registered, playing
        /// the same role for dictionaries that usedList plays for collections.
        /// </summary>
        ConcurrentDictionary<FrameworkElement, List<DictionaryType>> usedDictionary;

        /// <summary>
        /// Show status of cache holder
        /// </summary>
        /// <param name="builder"></param>
        public void CacheToStringBulder(StringBuilder builder)
        {
            // Writes each cached type followed by one line per item from its ToString, then each
            // window's type name followed by the types it registered; the dictionary cache and
            // usedDictionary are not written.
            builder.AppendLine("Collection cache:");
            foreach (var key in collectionCache.Keys)
            {
                builder.AppendLine("Key:" + key.ToString());
                foreach (var itm in collectionCache[key])
                {
                    builder.AppendLine(itm.ToString());
                }
            }

            builder.AppendLine("Used List:");
            foreach (var key in usedList.Keys)
            {
                // Only the element's runtime type is written, so two open windows of the same
                // class get identical headers.
                builder.AppendLine("Window:" + key.GetType().ToString());
                foreach (var itm in usedList[key])
                {
                    builder.AppendLine(itm.ToString());
                }
            }
        }

        public CacheHolder()
        {
            collectionCache = new ConcurrentDictionary<Type, IList>();
            usedList = new ConcurrentDictionary<FrameworkElement, List<Type>>();
            dictionaryCache = new ConcurrentDictionary<DictionaryType, IDictionary>();
            usedDictionary = new ConcurrentDictionary<FrameworkElement, List<DictionaryType>>();
        }

        /// <summary>
        /// Clears all cached object
        /// </summary>
        public void Clear()
        {
            // Drops every cache and registration at once without disposing any items, unlike
            // WindowClosed.
            collectionCache.Clear();
            usedList.Clear();
            dictionaryCache.Clear();
            usedDictionary.Clear();
        }

        /// <summary>
        /// Getting Observable collection from Cache
        /// </summary>
        /// <typeparam name="T">Cached Type</typeparam>
        /// <returns>Cached collection</returns>
        public ObservableCollection<T> Get<T>() where T : class
        {
            Type type = typeof(T);

            // Returns null rather than an empty collection when nothing has been stored for T,
            // including when windows have registered T without supplying a list.
            if (!collectionCache.ContainsKey(type)) return null;
            return (ObservableCollection<T>)collectionCache[type];
        }

        /// <summary>
        /// Remove cached collection from collection Cache
        /// </summary>
        /// <typeparam name="T">Cached Type</typeparam>
        /// <returns>True if it was removed</returns>
        public bool Remove<T>() where T : class
        {
            Type type = typeof(T);
            // Removes only the stored list; usedList entries naming T stay, so a later
            // AddToCache<T> with a collection stores a new list.
            return collectionCache.TryRemove(type, out IList o);
        }

        /// <summary>
        /// Remove objects of defined type from Cache
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="ControllerID"></param>
        public void RemoveFromCache<T>(int ControllerID) where T:BaseHardwareOnControllerClass
        {
            // Walks from the end so RemoveAt does not shift items not yet visited; with four items
            // where indexes 1 and 2 match, index 2 is removed first, then index 1, and each item
            // is checked once. Each removal raises the collection's change notification.
            var collection = Get<T>();
            if (collection != null)
            {
                for (int i = collection.Count - 1; i >= 0; i--)
                {
                    if (((BaseHardwareOnControllerClass)collection[i]).ControllerID == ControllerID)
                        collection.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Getting dictionary from Cache
        /// </summary>
        /// <typeparam name="TKey">Key type</typeparam>
        /// <typeparam name="TValue">Value type</typeparam>
        /// <param name="collectionType">Id of collection</param>
        /// <returns></returns>
        public Dictionary<TKey, TValue> Get<TKey, TValue>(DictionaryType collectionType)
        {
            // Null when nothing is stored for collectionType; the cast requires the stored object
            // to be exactly Dictionary<TKey, TValue>.
            if (!dictionaryCache.ContainsKey(collectionType)) return null;
            return (Dictionary<TKey, TValue>)dictionaryCache[collectionType];
        }

        /// <summary>
        /// Adding Observable collection to Cache
        /// </summary>
        /// <typeparam name="T">Cached Type</typeparam>
        /// <param name="baseWindow">Window requesting caching</param>
        public void AddToCache<T>(ICacheConsumer baseWindow) where T : class
        {
            // With a null collection nothing is stored, but T is recorded for the window, so a
            // collection supplied later by any window is kept until this window closes.
            AddToCache<T>(baseWindow, null);            
        }

        /// <summary>
        /// Cache Dictionary or lock from clearing untill window is closed
        /// </summary>
        /// <param name="baseWindow">Window requesting caching</param>
        /// <param name="dictionaryType">Dictionary type</param>
        public void AddDictionaryToCache(ICacheConsumer baseWindow, DictionaryType dictionaryType)
        {
            AddDictionaryToCache(baseWindow, dictionaryType, null);
        }

        /// <summary>
        /// Cache Dictionary or lock from clearing untill window is closed
        /// </summary>
        /// <param name="baseWindow">Window requesting caching</param>
        /// <param name="dictionaryType">Dictionary type</param>
        /// <param name="dictionary">Dictionary</param>
        public void AddDictionaryToCache(ICacheConsumer baseWindow, DictionaryType dictionaryType, IDictionary dictionary)
        {
            // The lock makes finding or creating the window's list and adding to that
            // non-concurrent List one step for concurrent callers of this method.
            lock (usedDictionary)
            {
                List<DictionaryType> usedCachedTypes;

                if (usedDictionary.ContainsKey(baseWindow.FrameworkElement))
                {
                    usedCachedTypes = usedDictionary[baseWindow.FrameworkElement];
                }
                else
                {
                    usedCachedTypes = new List<DictionaryType>();
                    usedDictionary.TryAdd(baseWindow.FrameworkElement, usedCachedTypes);
                }

                if (!usedCachedTypes.Contains(dictionaryType))
                    usedCachedTypes.Add(dictionaryType);

                // When a dictionary is already cached for this type, the argument is ignored and
                // the existing instance is kept.
                if (dictionary != null && !dictionaryCache.ContainsKey(dictionaryType))
                {
                    dictionaryCache.TryAdd(dictionaryType, dictionary);
                    return;
                }
            }
        }

        /// <summary>
        /// Adding object to cache
        /// </summary>
        /// <typeparam name="T">Cached Type</typeparam>
        /// <param name="collection">List to cache</param>
        public void AddToCache<T>(ICacheConsumer baseWindow, IList collection) where T : class
        {
            // The lock makes finding or creating the window's list and adding to that
            // non-concurrent List one step for concurrent callers of this method.
            lock (usedList)
            {
                List<Type> usedCachedTypes;

                if (usedList.ContainsKey(baseWindow.FrameworkElement))
                {
                    usedCachedTypes = usedList[baseWindow.FrameworkElement];
                }
                else
                {
                    usedCachedTypes = new List<Type>();
                    usedList.TryAdd(baseWindow.FrameworkElement, usedCachedTypes);
                }

                if (!usedCachedTypes.Contains(typeof(T)))
                    usedCachedTypes.Add(typeof(T));

                // When a list is already cached for T, the argument is ignored and the existing
                // list is kept, so every window shares the first supplied instance.
                if (collection != null && !collectionCache.ContainsKey(typeof(T)))
                {
                    collectionCache.TryAdd(typeof(T), collection);
                    return;
                }
            }
        }

        /// <summary>
        /// Clear global cache if nobody using it any more
        /// </summary>
        /// <param name="baseWindow">Closed window</param>
        public void WindowClosed(ICacheConsumer baseWindow)
        {
            // Handles collections first and then dictionaries; a window with no registrations
            // passes through both blocks unchanged.
            if (usedList.ContainsKey(baseWindow.FrameworkElement))
            {
                usedList.TryRemove(baseWindow.FrameworkElement, out var removedCachedTypes);
                if (removedCachedTypes != null)
                {
                    foreach (var type in removedCachedTypes)
                    {
                        // The window's own entry has already been removed, so this checks only the
                        // other windows; if windows A and B both registered a type, closing A
                        // keeps it cached, and closing B evicts it.
                        if (!usedList.Any(x => x.Value.Contains(type)) && collectionCache.ContainsKey(type))
                        {
                            IList toDelete;
                            collectionCache.TryRemove(type, out toDelete);
                            if (toDelete != null)
                            {
                                // Items are disposed after the list has left the cache, so Get<T>
                                // no longer hands them out.
                                foreach (var item in toDelete)
                                {
                                    if (item is IDisposable disposable)
                                        disposable.Dispose();
                                }
                            }
                        }
                    }
                    // Empties the removed list after its types have been processed.
                    removedCachedTypes.Clear();
                }
            }

            if (usedDictionary.ContainsKey(baseWindow.FrameworkElement))
            {
                usedDictionary.TryRemove(baseWindow.FrameworkElement, out var removedDictionaryType);
                if (removedDictionaryType != null)
                {
                    foreach (var type in removedDictionaryType)
                    {
                        // The same rule applies to dictionaries: one is evicted only when no other
                        // window lists its type. Only the values are checked for IDisposable; keys
                        // are not disposed.
                        if (!usedDictionary.Any(x => x.Value.Contains(type)) && dictionaryCache.ContainsKey(type))
                        {
                            if (dictionaryCache.TryRemove(type, out var toDelete))
                            {
                                if (toDelete != null)
                                {
                                    foreach (var item in toDelete.Keys)
                                    {
                                        if (toDelete[item] is IDisposable disposable)
                                            disposable.Dispose();
                                    }
                                }
                            }

                        }
                    }
                    removedDictionaryType.Clear();
                }
            }
        }

        /// <summary>
        /// Removes cardholder if position removed
        /// </summary>
        /// <param name="TenantId">Tenant</param>
        public void RemoveByTenant(int TenantId)
        {
            // Runs four steps: it removes hardware owned by the tenant, clears the tenant as
            // alternate tenant on doors and floors, strips it from time periods and holidays, and
            // then strips it from cardholders. Each step touches only types that are already
            // cached.
            BaseHardwareClassesplitObjects(TenantId);
            RemoveTenantVisibility(new Type[] { typeof(GalleLin.ClientCommon.WebServiceModels.DCD.DCDDoor), typeof(GalleLin.ClientCommon.WebServiceModels.DCD.DCDFloor)}, TenantId);
            RemoveSchedulerByTenant(TenantId);
            RemoveCardholdersTenant(TenantId);
        }

        /// <summary>
        /// Removes all BaseHardwareClass from collections
        /// </summary>
        /// <param name="TenantId"></param>
        private void BaseHardwareClassesplitObjects(int TenantId)
        {
            // IsSubclassOf matches strict subclasses only, so a cache key equal to
            // BaseHardwareClass itself is not scanned.
            var baseType = typeof(BaseHardwareClass);

            //Remove all common connected hardware from dependently loadable collections
            foreach (var kv in collectionCache.Where(x => x.Key.IsSubclassOf(baseType)))
            {
                // ToArray takes a snapshot of the matching items first, so removing them from
                // kv.Value does not disturb the enumeration. Each cached item under such a key
                // must cast to BaseHardwareClass, or Cast throws.
                foreach (var removeItm in kv.Value.Cast<BaseHardwareClass>().Where(x => x.TenantID == TenantId).ToArray())
                {
                    kv.Value.Remove(removeItm);
                }
            }
        }

        /// <summary>
        /// Removes AltTenant from objects from collections, and clears if own tenant
        /// </summary>
        /// <param name="types"></param>
        /// <param name="TenantId"></param>
        private void RemoveTenantVisibility(Type[] types, int TenantId)
        {
            foreach (var type in types)
            {
                if (collectionCache.ContainsKey(type))
                {
                    // Picks only items whose alternate tenant is the removed one; each must
                    // implement IAltTenant and derive from BaseHardwareClass, or the casts throw.
                    foreach (GalleLin.ClientCommon.WebServiceModels.Interfaces.IAltTenant objItem in collectionCache[type].Cast<GalleLin.ClientCommon.WebServiceModels.Interfaces.IAltTenant>().Where(x => x.AltTenantID == TenantId).ToArray())
                    {
                        // HasChanges is captured before AltTenantID is set to -1 and is reset
                        // afterwards only if it was false, so this cleanup alone leaves an
                        // unedited item reported as unedited, while an item that was already
                        // edited keeps its flag.
                        var hasChanges = ((BaseHardwareClass)objItem).HasChanges;

                        objItem.AltTenantID = -1;

                        if (!hasChanges)
                            ((BaseHardwareClass)objItem).HasChanges = false;
                    }
                }
            }
        }

        private void RemoveSchedulerByTenant(int TenantID)
        {
            // Rewrites InTenants as a comma-joined list without the tenant; for example,
            // InTenantArray {3, 7, 9} with TenantID 7 becomes "3,9". List.Remove drops only the
            // first occurrence.
            var list = GetObjectList<GalleLin.ClientCommon.WebServiceModels.SystemAdministration.TimePeriod>();
            if (list != null)
            {
                // ToArray snapshots the matching periods before InTenants is reassigned on each
                // one.
                foreach (var item in list.Where(x => x.InTenantArray.Contains(TenantID)).ToArray())
                {
                    var tenants = new List<int>(item.InTenantArray);
                    tenants.Remove(TenantID);
                    item.InTenants = String.Join(',', tenants);
                }
            }

            // Holidays get the same rewrite through InTenantsAsArray, so {7} with TenantID 7
            // becomes an empty string.
            var holidays = GetObjectList<GalleLin.ClientCommon.WebServiceModels.SystemAdministration.Holiday>();
            if (holidays != null)
            {
                foreach (var item in holidays.Where(x => x.InTenantsAsArray.Contains(TenantID)).ToArray())
                {
                    var tenants = new List<int>(item.InTenantsAsArray);
                    tenants.Remove(TenantID);
                    item.InTenants = String.Join(',', tenants);
                }
            }
        }

        /// <summary>
        /// Removes tenant from cached cardholders
        /// </summary>
        /// <param name="TenantId"></param>
        private void RemoveCardholdersTenant(int TenantId)
        {
            // Removes the tenant id from each matching cardholder's Tenants collection in place;
            // ToArray fixes the set of cardholders before any of them is changed.
            var list = GetObjectList<GalleLin.ClientCommon.WebServiceModels.Cardholders.Cardholder>();
            if (list != null)
            {
                foreach (var item in list.Where(x => x.Tenants.Contains(TenantId)).ToArray())
                {
                    item.Tenants.Remove(TenantId);
                }
            }
        }

        /// <summary>
        /// Returns null when T is not cached. Cast is lazy, so items convert during enumeration,
        /// and an item that is not a T throws at that point.
        /// </summary>
        private IEnumerable<T> GetObjectList<T>()
        {
            if (collectionCache.ContainsKey(typeof(T)))
            {
                return collectionCache[typeof(T)].Cast<T>();
            }

            return null;
        }
    }
}
