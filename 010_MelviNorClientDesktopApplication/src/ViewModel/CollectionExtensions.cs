using System;
using System.Collections.Generic;
using System.Linq;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// What the view models do to their lists beyond adding and removing one item.
    /// </summary>
    internal static class CollectionExtensions
    {
        /// <summary>
        /// Removes every item matching the condition, one at a time (an observed list reports
        /// each removal); returns how many went.
        /// </summary>
        public static int Remove<T>(this IList<T> list, Func<T, bool> condition)
        {
            var itemsToRemove = list.Where(condition).ToList();
            foreach (var item in itemsToRemove)
            {
                list.Remove(item);
            }

            return itemsToRemove.Count;
        }

        /// <summary>
        /// Has the views bound to the list read every item again (each is replaced by itself), the
        /// items staying as they are.
        /// </summary>
        public static void Reset<T>(this InterObservable<T> list)
        {
            foreach (var item in list.ToList())
            {
                list.Replace(item, item);
            }
        }
    }
}
