/*
 * Lets callers enumerate a possibly null sequence without a null check, and bounds-check a list
 * index.
 */
using System.Collections.Generic;
using System.Linq;

namespace JaltaBex.Shared.Bl.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// A null sequence reads as an empty one.
        /// </summary>
        public static IEnumerable<T> Protect<T>(this IEnumerable<T> source)
        {
            return source ?? Enumerable.Empty<T>();
        }

        public static bool ContainsIndex<T>(this IReadOnlyList<T> list, int index)
        {
            // A negative index gives false even on a non-empty list.
            return index >= 0 && index < list.Count;
        }
    }
}
