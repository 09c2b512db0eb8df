using System;
using System.Collections.Generic;
using System.Linq;

namespace MelviNor.Client.Utilities
{
    /// <summary>
    /// Provides extension methods for IEnumerable.
    /// </summary>
    public static class IEnumerableExtension
    {
        public static void Update<T>(this IList<T> original, IEnumerable<T> newItems,
    Action<T> adder = null, Action<T, T> updater = null, Func<T, T, bool> comparer = null, Func<T, bool> where = null)
        {
            // The filter is lazy, so each later enumeration sees the list's current state,
            // including items added earlier in this call.
            var toUpdate = where != null
                         ? original.Where(where)
                         : original;

            comparer = comparer ?? EqualityComparer<T>.Default.Equals;
            foreach (var newItem in newItems)
            {
                // An item with no match among the existing items is added.
                var matches = toUpdate.Where(x => comparer(x, newItem)).Take(1).ToList();
                if (matches.Count == 0)
                {
                    if (adder != null)
                        adder(newItem);
                    // The adder is only notified; the item is added to the list regardless.
                    original.Add(newItem);
                    continue;
                }

                var itemToReplace = matches[0];
                if (updater != null)
                {
                    // With an updater the existing instance is kept and mutated, not replaced.
                    updater(itemToReplace, newItem);
                    continue;
                }

                var index = original.IndexOf(itemToReplace);
                var d = itemToReplace as IDisposable;
                if (d != null)
                    d.Dispose();
                original[index] = newItem;
            }

            var toRemove = new List<T>();
            foreach (var item in toUpdate)
                if (!newItems.Any(x => comparer(x, item)))
                    toRemove.Add(item);

            // Removal is deferred because removing from the list inside the lazy query would break
            // enumeration.
            foreach (var item in toRemove)
                original.Remove(item);
        }
    }
}
