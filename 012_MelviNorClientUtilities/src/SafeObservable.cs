using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;

namespace MelviNor.Client.Utilities
{
    /// <summary>
    /// An observable list that several threads may read and change. Every access takes a
    /// ReaderWriterLockSlim (with the recursion policy given); enumeration walks a copy taken under
    /// the read lock. CollectionChanged is raised after the lock is released.
    /// </summary>
    public class SafeObservable<T> : IList<T>, INotifyCollectionChanged
    {
        private readonly List<T> items = new List<T>();
        private readonly ReaderWriterLockSlim itemsLock;

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public SafeObservable(LockRecursionPolicy recursionPolicy)
        {
            itemsLock = new ReaderWriterLockSlim(recursionPolicy);
        }

        public int Count
        {
            get { return Read(() => items.Count); }
        }

        public T this[int index]
        {
            get { return Read(() => items[index]); }
            set
            {
                T oldItem = Write(() =>
                {
                    T old = items[index];
                    items[index] = value;
                    return old;
                });
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, oldItem, index));
            }
        }

        public int IndexOf(T item)
        {
            return Read(() => items.IndexOf(item));
        }

        public bool Contains(T item)
        {
            return Read(() => items.Contains(item));
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            Read(() =>
            {
                items.CopyTo(array, arrayIndex);
                return 0;
            });
        }

        public void Add(T item)
        {
            int index = Write(() =>
            {
                items.Add(item);
                return items.Count - 1;
            });
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
        }

        public void Insert(int index, T item)
        {
            Write(() =>
            {
                items.Insert(index, item);
                return 0;
            });
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
        }

        public bool Remove(T item)
        {
            int index = Write(() =>
            {
                int i = items.IndexOf(item);
                if (i >= 0)
                {
                    items.RemoveAt(i);
                }
                return i;
            });
            if (index < 0)
            {
                return false;
            }
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
            return true;
        }

        public void RemoveAt(int index)
        {
            T item = Write(() =>
            {
                T removed = items[index];
                items.RemoveAt(index);
                return removed;
            });
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
        }

        public void Move(int oldIndex, int newIndex)
        {
            T item = Write(() =>
            {
                T moved = items[oldIndex];
                items.RemoveAt(oldIndex);
                items.Insert(newIndex, moved);
                return moved;
            });
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, item, newIndex, oldIndex));
        }

        /// <summary>
        /// Puts newItem in the place of oldItem; false when oldItem is not in the list.
        /// </summary>
        public bool Replace(T newItem, T oldItem)
        {
            int index = Write(() =>
            {
                int i = items.IndexOf(oldItem);
                if (i >= 0)
                {
                    items[i] = newItem;
                }
                return i;
            });
            if (index < 0)
            {
                return false;
            }
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, newItem, oldItem, index));
            return true;
        }

        public void Clear()
        {
            Write(() =>
            {
                items.Clear();
                return 0;
            });
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public IEnumerator<T> GetEnumerator()
        {
            return Read(() => items.ToList()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        bool ICollection<T>.IsReadOnly
        {
            get { return false; }
        }

        private TResult Read<TResult>(Func<TResult> read)
        {
            itemsLock.EnterReadLock();
            try
            {
                return read();
            }
            finally
            {
                itemsLock.ExitReadLock();
            }
        }

        private TResult Write<TResult>(Func<TResult> write)
        {
            itemsLock.EnterWriteLock();
            try
            {
                return write();
            }
            finally
            {
                itemsLock.ExitWriteLock();
            }
        }

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            var collectionChanged = CollectionChanged;
            if (collectionChanged != null)
            {
                collectionChanged(this, e);
            }
        }
    }
}
