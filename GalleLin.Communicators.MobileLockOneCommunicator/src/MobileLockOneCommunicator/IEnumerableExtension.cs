using System;
using System.Collections.Generic;
using System.Linq;

namespace GalleLin.Communicators.MobileLockOneCommunicator
{
    /// <summary>
    /// Set operations between sequences of different types, matched on a key taken from each side.
    /// They are lazy: the result is worked out again on every enumeration.
    /// </summary>
    internal static class IEnumerableExtension
    {
        /// <summary>
        /// The items of first whose key matches no key of second.
        /// </summary>
        public static IEnumerable<TFirst> Except<TFirst, TSecond, TKey>(this IEnumerable<TFirst> first, IEnumerable<TSecond> second,
            Func<TFirst, TKey> firstKey, Func<TSecond, TKey> secondKey)
        {
            return first.Where(a => !second.Any(b => EqualityComparer<TKey>.Default.Equals(firstKey(a), secondKey(b))));
        }

        /// <summary>
        /// The items of first whose key matches a key of second.
        /// </summary>
        public static IEnumerable<TFirst> Intersect<TFirst, TSecond, TKey>(this IEnumerable<TFirst> first, IEnumerable<TSecond> second,
            Func<TFirst, TKey> firstKey, Func<TSecond, TKey> secondKey)
        {
            return first.Where(a => second.Any(b => EqualityComparer<TKey>.Default.Equals(firstKey(a), secondKey(b))));
        }
    }
}
