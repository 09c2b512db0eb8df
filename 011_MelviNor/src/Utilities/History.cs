/*
 * Keeps a bounded last-in, first-out history in a linked list whose first node is the top: Push
 * adds at the front and trims from the back, while Pop and TryPeek read the front.
 */
using System.Collections.Generic;

namespace MelviNor.Utilities
{
    /// <summary>
    /// A stack of at most <c>capacity</c> entries (undo or redo history): pushing onto a full
    /// history drops its oldest entry.
    /// </summary>
    public class History<T>
    {
        private readonly LinkedList<T> items = new LinkedList<T>();
        private readonly int capacity;

        public History(int capacity)
        {
            this.capacity = capacity;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public void Push(T item)
        {
            items.AddFirst(item);
            // With capacity 3 holding c,b,a, pushing d gives d,c,b,a, and the loop removes a.
            while (items.Count > capacity)
            {
                items.RemoveLast();
            }
        }

        public T Pop()
        {
            // The history must not be empty: First is then null and this read throws.
            T item = items.First.Value;
            items.RemoveFirst();
            return item;
        }

        public bool TryPeek(out T item)
        {
            if (items.Count == 0)
            {
                item = default(T);
                return false;
            }

            item = items.First.Value;
            return true;
        }

        public void Clear()
        {
            items.Clear();
        }
    }
}
