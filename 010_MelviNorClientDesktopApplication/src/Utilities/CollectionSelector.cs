using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Utilities
{
    /// <summary>
    /// The selected item of a collection, with the way it was selected. Each change raises
    /// SelectionChanged with the old item, the new item and the mode. When the collection changes,
    /// an item with the same key as the selected one stays selected (a replaced or reloaded item
    /// is selected again under its key); when the selected item is gone, the default selector
    /// picks the index to select from the removed index and the item counts before and after.
    /// </summary>
    public class CollectionSelector<TKey, TItem, TMode> : ModelBase
    {
        private readonly ObservableCollection<TItem> collection;
        private readonly Func<TItem, TKey> keySelector;
        private readonly Func<int, int, int, int?> defaultSelector;
        private TItem selectedItem;
        private TMode lastMode;
        private int countBeforeChange;

        public CollectionSelector(ObservableCollection<TItem> collection, Func<TItem, TKey> keySelector, Func<int, int, int, int?> defaultSelector = null)
        {
            this.collection = collection;
            this.keySelector = keySelector;
            this.defaultSelector = defaultSelector;
            this.countBeforeChange = collection.Count;
            this.collection.CollectionChanged += Collection_CollectionChanged;
        }

        public event EventHandler<PropertyChangedArgs<TItem, TMode>> SelectionChanged;

        /// <summary>
        /// Setting it (from a bound list) is a selection of the default mode, the user's.
        /// </summary>
        public TItem SelectedItem
        {
            get { return selectedItem; }
            set { SetSelectedItem(value, default(TMode)); }
        }

        public int SelectedIndex
        {
            get { return selectedItem == null ? -1 : collection.IndexOf(selectedItem); }
        }

        public void SetSelectedItem(TItem item, TMode mode)
        {
            if (EqualityComparer<TItem>.Default.Equals(selectedItem, item))
            {
                return;
            }

            var oldItem = selectedItem;
            selectedItem = item;
            lastMode = mode;
            OnPropertyChanged(nameof(SelectedItem));
            OnPropertyChanged(nameof(SelectedIndex));
            EventHandlerHelper.RaiseEvent(SelectionChanged, this, new PropertyChangedArgs<TItem, TMode>(oldItem, item, mode));
        }

        public void SetSelectedIndex(int index, TMode mode)
        {
            SetSelectedItem(index >= 0 && index < collection.Count ? collection[index] : default(TItem), mode);
        }

        private void Collection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            int oldCount = countBeforeChange;
            countBeforeChange = collection.Count;

            if (selectedItem == null || collection.Contains(selectedItem))
            {
                return;
            }

            // The same key again (a replaced or reloaded item) keeps the selection.
            var key = keySelector(selectedItem);
            var sameKey = collection.FirstOrDefault(i => EqualityComparer<TKey>.Default.Equals(keySelector(i), key));
            if (sameKey != null)
            {
                SetSelectedItem(sameKey, lastMode);
                return;
            }

            int? index = null;
            if (defaultSelector != null)
            {
                index = defaultSelector(e.OldStartingIndex, oldCount, collection.Count);
            }

            if (index.HasValue)
            {
                SetSelectedIndex(index.Value, lastMode);
            }
            else
            {
                SetSelectedItem(default(TItem), lastMode);
            }
        }

        protected override void OnDispose()
        {
            collection.CollectionChanged -= Collection_CollectionChanged;
            base.OnDispose();
        }
    }
}
