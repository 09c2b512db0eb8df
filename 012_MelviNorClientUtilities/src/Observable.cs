using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;

namespace MelviNor.Client.Utilities
{
    public class ReplaceEventArgs<T> : EventArgs
    {
        public T NewItem { get; private set; }

        public ReplaceEventArgs(T newItem)
        {
            NewItem = newItem;
        }
    }

    public class InterObservable<T> : SafeObservable<T>
    {
        /// <summary>
        /// Recursion is disabled on the lock, so handlers must not re-enter the collection while it
        /// holds the lock.
        /// </summary>
        public InterObservable()
        : base(System.Threading.LockRecursionPolicy.NoRecursion)
        {
            this.CollectionChanged += this.InterObservable_CollectionChanged;
        }

        ~InterObservable()
        {
        }

        private void InterObservable_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Add normally carries no OldItems, and the null check in StopWatchList makes
                    // that a no-op.
                    StopWatchList(e.OldItems);
                    StartWatchList(e.NewItems);
                    break;
                case NotifyCollectionChangedAction.Replace:
                    StopWatchList(e.OldItems);
                    StartWatchList(e.NewItems);
                    break;
            }
        }

        private void StartWatchList(System.Collections.IList items)
        {
            if (items == null)
                return;
            // The foreach cast throws if the list holds items that are not T.
            foreach (T item in items)
                StartWatch(item);
        }

        private void StartWatch(T item)
        {
            // Weak subscriptions keep the collection from holding items alive only through event
            // handlers.
            var rep = item as IReplaceable<T>;
            if (rep != null)
            {
                // Removing before adding keeps a re-added item from getting duplicate
                // subscriptions.
                WeakEventManager<IReplaceable<T>, ReplaceEventArgs<T>>.RemoveHandler(rep, "Replaced", OnReplaced);
                WeakEventManager<IReplaceable<T>, ReplaceEventArgs<T>>.AddHandler(rep, "Replaced", OnReplaced);
            }

            var del = item as IDeletable;
            if (del != null)
            {
                WeakEventManager<IDeletable, EventArgs>.RemoveHandler(del, "Deleted", OnDeleted);
                WeakEventManager<IDeletable, EventArgs>.AddHandler(del, "Deleted", OnDeleted);
            }
        }

        private void StopWatchList(System.Collections.IList items)
        {
            if (items == null)
                return;
            foreach (T item in items)
                StopWatch(item);
        }

        private void StopWatch(T item)
        {
            var rep = item as IReplaceable<T>;
            if (rep != null)
                WeakEventManager<IReplaceable<T>, ReplaceEventArgs<T>>.RemoveHandler(rep, "Replaced", OnReplaced);

            var del = item as IDeletable;
            if (del != null)
                WeakEventManager<IDeletable, EventArgs>.RemoveHandler(del, "Deleted", OnDeleted);
        }

        private void OnReplaced(object sender, ReplaceEventArgs<T> e)
        {
            // The sender must be the item itself and of type T, or the cast throws.
            var oldItem = (T)sender;

            // The new item is watched before the old one is released, so it is subscribed before
            // Replace raises CollectionChanged.
            StartWatch(e.NewItem);
            StopWatch(oldItem);

            // Replace raises Replace, and the CollectionChanged handler then calls StopWatch and
            // StartWatch again; remove-before-add keeps this idempotent.
            Replace(e.NewItem, oldItem);
        }

        private void OnDeleted(object sender, EventArgs e)
        {
            var item = (T)sender;

            Remove(item);
        }
    }
}
