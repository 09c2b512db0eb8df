/*
 * Subclasses ObservableCollection to add in-place sorting by key, either ascending, descending or
 * with a custom comparer. Each public sort builds the order with LINQ over Items and hands it to
 * InternalSort, which reorders the existing items through Move calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace MelviNor.Utilities.Linq
{
    [Serializable]
    public class ObservableCollectionNontStaticExtension<T> : ObservableCollection<T>
    {

        public ObservableCollectionNontStaticExtension() : base() { }

        public ObservableCollectionNontStaticExtension(List<T> l) : base(l) { }

        public ObservableCollectionNontStaticExtension(IEnumerable<T> l) : base(l) { }

        public void Sort<TKey>(Func<T, TKey> keySelector)
        {
            InternalSort(this.Items.OrderBy(keySelector));
        }

        public void SortDescending<TKey>(Func<T, TKey> keySelector)
        {
            InternalSort(this.Items.OrderByDescending(keySelector));
        }

        public void Sort<TKey>(Func<T, TKey> keySelector, IComparer<TKey> comparer)
        {
            InternalSort(this.Items.OrderBy(keySelector, comparer));
        }

        private void InternalSort(IEnumerable<T> sortedItems)
        {
            // Materialize the order before any Move starts changing Items.
            var sortedItemsList = sortedItems.ToList();

            // Example: [C,A,B] sorted to [A,B,C]: Move(1,0) gives [A,C,B], Move(2,1) gives
            // [A,B,C], then C is already in place.
            for (int i = 0; i < sortedItemsList.Count; i++)
            {
                // Search only the unplaced tail so duplicates never displace already placed items.
                int oldIndex = i;
                while (!EqualityComparer<T>.Default.Equals(this[oldIndex], sortedItemsList[i]))
                    oldIndex++;
                Move(oldIndex, i);
            }
        }
    }
}
