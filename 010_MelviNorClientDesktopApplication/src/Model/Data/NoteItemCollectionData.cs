/*
 * Keeps a lazily created collection of note items and exposes IsSavingImage, which is true while
 * any image item in it has not finished saving. When image items are added or removed, a handler
 * is attached to or detached from their PropertyChanged event, so an IsImageSaved change raises
 * IsSavingImage again. Every collection change is also forwarded through CollectionChanged and
 * raises IsSavingImage. OnDispose detaches these handlers before the base disposal runs.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    internal class NoteItemCollectionData : ModelBase
    {
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public bool IsSavingImage
        {
            get
            {
                // Returns false before the collection exists, so reading this flag does not create
                // the collection.
                return noteItems == null ? false :
                    noteItems.Any(p => p is NoteImageItem && !(p as NoteImageItem).IsImageSaved);
            }
        }

        public ObservableCollection<NoteItem> NoteItems
        {
            get
            {
                if (noteItems == null)
                {
                    noteItems = new ObservableCollection<NoteItem>();

                    // The collection is created only once, so this handler is attached only once.
                    noteItems.CollectionChanged += noteItems_CollectionChanged;

                    // The field is already set at this point, so reading NoteItems here returns
                    // the same instance and does not create a second one. The lock object lets WPF
                    // bindings follow changes made from other threads.
                    BindingOperations.EnableCollectionSynchronization(NoteItems, new object());
                }
                return noteItems;
            }
        }

        private ObservableCollection<NoteItem> noteItems;

        private void noteItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (object newItem in e.NewItems)
                    {
                        if (newItem is NoteImageItem)
                        {
                            (newItem as NoteImageItem).PropertyChanged += imageItem_PropertyChanged;
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (object oldItem in e.OldItems)
                    {
                        if (oldItem is NoteImageItem)
                        {
                            (oldItem as NoteImageItem).PropertyChanged -= imageItem_PropertyChanged;
                        }
                    }
                    break;

                // Replace, Move and Reset change no image subscriptions; the event is still
                // forwarded and IsSavingImage is still raised.
                default:
                    break;
            }

            // Copying the handler first means an unsubscribe that happens between the null check
            // and the call cannot lead to invoking null.
            var temp = CollectionChanged;

            if (temp != null)
                temp(this, e);

            // Raised after every change, because adding or removing an unsaved image item can
            // change the result.
            OnPropertyChanged("IsSavingImage");
        }

        private void imageItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsImageSaved")
            {
                OnPropertyChanged("IsSavingImage");
            }
        }

        /// <summary>
        /// Detaches from the collection and from every image item still in it, so this object stops
        /// reacting to their events.
        /// </summary>
        protected override void OnDispose()
        {
            if (noteItems != null)
            {
                noteItems.CollectionChanged -= noteItems_CollectionChanged;

                foreach (NoteItem item in noteItems)
                {
                    if (item is NoteImageItem)
                    {
                        (item as NoteImageItem).PropertyChanged -= imageItem_PropertyChanged;
                    }
                }
            }

            base.OnDispose();
        }
    }
}
