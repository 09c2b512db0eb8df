/*
 * Keeps a list of converted items in step with a source sequence. The constructor converts a
 * snapshot of the source and, if the source raises change events, subscribes so each later change
 * is replayed here. Adds and moves take positions from the event, while removals, replacements and
 * resets find converted items through the matcher, which must recognise the converted item of a
 * given source item. A null source leaves the list empty with no subscription, so it never
 * updates.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace MelviNor.Client.Utilities
{
    /// <summary>
    /// A collection of converted items that follows its source collection: every source item has
    /// one converted item at the same position. Added items are converted, removed ones are found
    /// with the matcher and dropped, moves and replacements are repeated, and a reset keeps the
    /// converted items whose source item is still there.
    /// </summary>
    public class ConvertedObservableCollection<TSource, TTarget> : ObservableCollection<TTarget>
    {
        private readonly IEnumerable<TSource> source;
        private readonly Func<TSource, TTarget> converter;
        private readonly Func<TSource, TTarget, bool> matcher;

        public ConvertedObservableCollection(IEnumerable<TSource> source, Func<TSource, TTarget> converter, Func<TSource, TTarget, bool> matcher)
        {
            this.source = source;
            this.converter = converter;
            this.matcher = matcher;

            // A model whose list is not loaded yet gives null; it converts to an empty list.
            if (source == null)
            {
                return;
            }

            // ToList takes a snapshot, so the source is read once, in its current order.
            foreach (var item in source.ToList())
            {
                Add(converter(item));
            }

            var notifier = source as INotifyCollectionChanged;
            if (notifier != null)
            {
                notifier.CollectionChanged += Source_CollectionChanged;
            }
        }

        private void Source_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Inserting at an increasing index keeps a batch together: NewStartingIndex 2
                    // with two items puts them at 2 and 3. An index of -1 or past the end appends
                    // instead.
                    int index = e.NewStartingIndex;
                    foreach (TSource item in e.NewItems)
                    {
                        if (index < 0 || index > Count)
                        {
                            Add(converter(item));
                        }
                        else
                        {
                            Insert(index++, converter(item));
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // The event's OldStartingIndex is not used; each removed item is found by the
                    // matcher and only its first match goes, and items with no match are skipped.
                    foreach (TSource item in e.OldItems)
                    {
                        int targetIndex = IndexOfSource(item);
                        if (targetIndex >= 0)
                        {
                            RemoveAt(targetIndex);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    // Old and new items are paired by position; when the old item has no match
                    // here, its replacement is appended at the end.
                    for (int i = 0; i < e.OldItems.Count; i++)
                    {
                        int targetIndex = IndexOfSource((TSource)e.OldItems[i]);
                        TTarget newTarget = converter((TSource)e.NewItems[i]);
                        if (targetIndex >= 0)
                        {
                            this[targetIndex] = newTarget;
                        }
                        else
                        {
                            Add(newTarget);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                    foreach (TSource item in e.OldItems)
                    {
                        int oldIndex = IndexOfSource(item);
                        // A move is skipped when the matcher finds nothing or the new index lies
                        // outside this list.
                        if (oldIndex >= 0 && e.NewStartingIndex >= 0 && e.NewStartingIndex < Count)
                        {
                            Move(oldIndex, e.NewStartingIndex);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    Resynchronize();
                    break;
            }
        }

        private int IndexOfSource(TSource item)
        {
            // A linear scan returning the first converted item the matcher accepts, or -1.
            for (int i = 0; i < Count; i++)
            {
                if (matcher(item, this[i]))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Rebuilds the list in the source's order, reusing the converted item of every source item
        /// that is still present.
        /// </summary>
        private void Resynchronize()
        {
            var existing = this.ToList();
            var rebuilt = new List<TTarget>();
            foreach (var item in source.ToList())
            {
                // Removing the reused item from existing means a converted item can serve only one
                // source item, and unmatched leftovers are dropped.
                int found = existing.FindIndex(t => matcher(item, t));
                if (found >= 0)
                {
                    rebuilt.Add(existing[found]);
                    existing.RemoveAt(found);
                }
                else
                {
                    rebuilt.Add(converter(item));
                }
            }

            // Clear raises a Reset and each Add then raises its own Add event.
            Clear();
            foreach (var target in rebuilt)
            {
                Add(target);
            }
        }
    }
}
