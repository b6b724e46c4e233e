/*
 * Extension helpers that add or remove many items of an ICollection in one call, each first
 * copying its input to a list.
 */
using System.Collections.Generic;
using System.Linq;

namespace DataManager
{
    static class CollectionExtensions
    {
        public static void RemoveAll<T>(this ICollection<T> source, System.Func<T, bool> predicate)
        {
            // ToList takes a snapshot of the matches before removing, so source is not changed
            // while Where is still enumerating it.
            source.Where(predicate).ToList().ForEach(e => source.Remove(e));
        }

        public static void RemoveAll<T>(this ICollection<T> source, ICollection<T> items)
        {
            items.ToList().ForEach(e => source.Remove(e));
        }

        public static void AddAll<T>(this ICollection<T> source, ICollection<T> items)
        {
            items.ToList().ForEach(e => source.Add(e));
        }
    }
}
