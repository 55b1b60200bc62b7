using System.Collections.Generic;

namespace GalleLin.ServerCommon.Interfaces
{
    /// <summary>
    /// Keyed, enumerable pool of reference values, with lookup, and with add and delete that report
    /// success.
    /// </summary>
    public interface IPool<K, V> : IEnumerable<KeyValuePair<K, V>> where V : class
    {
        V Get(K key);
        bool Add(K key, V value);
        bool Delete(K key);
    }
}
