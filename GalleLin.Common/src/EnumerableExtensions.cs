/*
 * Extension methods that flatten a tree into one lazy sequence. The one-argument selector overload
 * wraps the two-argument one, whose selector also receives the current level's collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GalleLin.Common {
    public static class EnumerableExtensions {
        public static IEnumerable<T> Flatten<T>(
            this IEnumerable<T> source,
            Func<T, IEnumerable<T>> childPropertySelector
        ) => Flatten(source, (itemBeingFlattened, objectsBeingFlattened)
                => childPropertySelector((itemBeingFlattened)));

        /// <summary>
        /// Yields every source item first, then each item's flattened children in turn, skipping
        /// items whose selector returns null. The selector runs twice per item. Roots A,B with
        /// A→[C], C→[D] give A, B, C, D.
        /// </summary>
        public static IEnumerable<T> Flatten<T>(
            this IEnumerable<T> source,
            Func<T, IEnumerable<T>, IEnumerable<T>> childPropertySelector
        ) => source.Concat(
            source
                .Where(item => childPropertySelector(item, source) != null)
                .SelectMany(itemBeingFlattened
                    => Flatten(childPropertySelector(itemBeingFlattened, source),
                        childPropertySelector)));
    }
}
