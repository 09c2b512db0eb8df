using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;

namespace MelviNor.Client.UIFramework.Utilities
{
    /// <summary>
    /// Read-only list over an IItemsProvider that fetches its items a page at a time. The count
    /// is asked once, on first use; a page is fetched in the background the first time one of its
    /// items is read, which reads as default(T) until the page has arrived. Each arrival raises a
    /// collection reset on the thread that created the collection, so bound views read again.
    /// </summary>
    public class AsyncVirtualizingCollection<T> : IList, INotifyCollectionChanged
    {
        private readonly IItemsProvider<T> itemsProvider;
        private readonly int pageSize;
        private readonly Dictionary<int, IList<T>> pages = new Dictionary<int, IList<T>>();
        private readonly HashSet<int> requestedPages = new HashSet<int>();
        private readonly SynchronizationContext synchronizationContext;
        private int count = -1;

        public AsyncVirtualizingCollection(IItemsProvider<T> itemsProvider, int pageSize)
        {
            this.itemsProvider = itemsProvider;
            this.pageSize = pageSize;
            synchronizationContext = SynchronizationContext.Current;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public int Count
        {
            get
            {
                if (count < 0)
                {
                    count = itemsProvider.FetchCount();
                }

                return count;
            }
        }

        public T this[int index]
        {
            get
            {
                if (index < 0 || index >= Count)
                {
                    throw new ArgumentOutOfRangeException("index");
                }

                int pageIndex = index / pageSize;
                IList<T> page;
                lock (pages)
                {
                    if (pages.TryGetValue(pageIndex, out page))
                    {
                        return page[index % pageSize];
                    }
                }

                RequestPage(pageIndex);
                return default(T);
            }
        }

        object IList.this[int index]
        {
            get { return this[index]; }
            set { throw new NotSupportedException(); }
        }

        private void RequestPage(int pageIndex)
        {
            lock (pages)
            {
                if (!requestedPages.Add(pageIndex))
                {
                    return;
                }
            }

            int startIndex = pageIndex * pageSize;
            int pageCount = Math.Min(pageSize, Count - startIndex);
            Task.Run(() => itemsProvider.FetchRange(startIndex, pageCount)).ContinueWith(task =>
            {
                if (task.IsFaulted)
                {
                    lock (pages)
                    {
                        requestedPages.Remove(pageIndex);
                    }

                    return;
                }

                lock (pages)
                {
                    pages[pageIndex] = task.Result;
                }

                Post(() =>
                {
                    NotifyCollectionChangedEventHandler handler = CollectionChanged;
                    if (handler != null)
                    {
                        handler(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    }
                });
            });
        }

        private void Post(Action action)
        {
            if (synchronizationContext != null)
            {
                synchronizationContext.Post(state => action(), null);
            }
            else
            {
                action();
            }
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }

        /// <summary>
        /// Items are not searched, so an item is never found.
        /// </summary>
        public int IndexOf(object value)
        {
            return -1;
        }

        public bool Contains(object value)
        {
            return false;
        }

        public void CopyTo(Array array, int index)
        {
            for (int i = 0; i < Count; i++)
            {
                array.SetValue(this[i], index + i);
            }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public bool IsFixedSize
        {
            get { return false; }
        }

        public object SyncRoot
        {
            get { return this; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public int Add(object value)
        {
            throw new NotSupportedException();
        }

        public void Insert(int index, object value)
        {
            throw new NotSupportedException();
        }

        public void Remove(object value)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException();
        }

        public void Clear()
        {
            throw new NotSupportedException();
        }
    }
}
