/*
 * Keeps a bindable IList in two-way sync with the ListBox's own selection. When the bound list
 * raises change notifications, the native selection is rebuilt from it; when the selection changes
 * in the control, the bound list is cleared and refilled from it. A shared flag stops each copy
 * from triggering the other.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace MelviNor.Client.Desktop.Application.Controls
{
    class MultiSelectListBox : ListBox
    {
        /// <summary>
        /// Hides ListBox.SelectedItems, so the code below uses base.SelectedItems for the control's
        /// native selection.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register(
            "SelectedItems",
            typeof(IList),
            typeof(MultiSelectListBox),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, OnSourceChanged));

        public IList SelectedItems
        {
            get { return (IList)GetValue(SelectedItemsProperty); }
            set { SetValue(SelectedItemsProperty, value); }
        }

        private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = d as MultiSelectListBox;
            // Unsubscribes from the replaced list so it no longer drives the selection.
            if (e.OldValue is INotifyCollectionChanged oldObservable)
                oldObservable.CollectionChanged -= box.collection_CollectionChanged;
            box.OnSourceChanged(box.SelectedItems);
        }

        private void OnSourceChanged(IList selectdItems)
        {
            // A list without change notification is still filled from the selection but never
            // pushes changes back.
            if (!(selectdItems is INotifyCollectionChanged observable))
            {
                return;
            }

            observable.CollectionChanged += new NotifyCollectionChangedEventHandler(collection_CollectionChanged);
        }

        bool recursive;

        void collection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // While a copy runs, the selection changes it causes reach OnSelectionChanged, which
            // then only calls base.
            if (recursive)
                return;

            recursive = true;

            base.SelectedItems.Clear();
            foreach (var x in SelectedItems)
                base.SelectedItems.Add(x);
            recursive = false;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            if (recursive)
            {
                base.OnSelectionChanged(e);
                return;
            }

            recursive = true;

            // With no bound list, only the native selection changes.
            if (SelectedItems != null)
            {
                SelectedItems.Clear();
                foreach (var x in base.SelectedItems)
                    SelectedItems.Add(x);
            }
            recursive = false;
            base.OnSelectionChanged(e);
        }
    }
}
