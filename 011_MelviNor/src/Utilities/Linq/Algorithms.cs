/*
 * Extension methods that compare two sequences. LCS walks the path returned by MyersDiff.BuildPath
 * to collect the items the two lists share. The WhereNew, WhereRemoved and WhereModified families
 * match items by a selected key, and each Any variant only tests whether its filter yields
 * anything. When no equator is passed, matching falls back to Comparer<T>.Default. RandomAt picks
 * one element of a sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelviNor.Common.Utilities.Algorithms.Diff.Myers;

namespace MelviNor.Utilities.Linq
{
    public static class Algorithms
    {
        /// <summary>
        /// Uses each item itself as its key.
        /// </summary>
        public static IList<T> LCS<T>(this IList<T> a, IList<T> b) { return LCS(a, b, x => x);}

        public static IList<TSource> LCS<TKey,TSource>(this IList<TSource> a, IList<TSource> b, Func<TSource,TKey> keySelector)
        {

            // Here we will just return as the common subsequence item(s) from a and b.
            var commonSubsequence = new List<TSource>();
            // The returned node is the end of the path, and nodes link back through prev, so the
            // walk below runs from the last match toward the start.
            PathNode path = MyersDiff.BuildPath(a, b, keySelector); // BuildPath is implemented with Myers Diff Algorithm.
            // Convert the Path into List (walk path).
            do
            {
                if (path.IsSnake())
                {
                    if (path.prev == null) // (0,0)
                    {
                        // A snake node with no predecessor adds only the item at b[path.j - 1] and
                        // ends the walk.
                        commonSubsequence.Insert(0, b[path.j - 1]);// Be careful about Zero based indexing.
                        break;
                    }
                    else
                    {
                        // Each j from path.j down to prev.j + 1 is one matched item, and j counts
                        // items consumed, hence j - 1. Inserting at the front restores b's order:
                        // prev.j = 2 and path.j = 5 insert b[4], b[3], b[2] and leave b[2], b[3],
                        // b[4].
                        for (int j = path.j; j > path.prev.j; j--)
                            commonSubsequence.Insert(0, b[j - 1]);// Be careful about Zero based indexing.
                    }
                }

                // Non-snake nodes add nothing and are just stepped over.
                path = path.prev;

            } while (path != null); // Better than recursion.

            return commonSubsequence;
        }

        #region IEnumerable Extensions
        public static bool AnyNew<T>(
            this IEnumerable<T> changed, 
            IEnumerable<T> original, 
            Func<T, T, bool> keyEquator = null)
        {
            return changed.WhereNew(original, keyEquator).Any();
        }

        public static IEnumerable<T> WhereNew<T>(
            this IEnumerable<T> changed, 
            IEnumerable<T> original, 
            Func<T, T, bool> keyEquator = null)
        {
            return changed.WhereNew(original, t => t, keyEquator);
        }

        public static bool AnyNew<TKey, TValue>(
            this IEnumerable<TValue> changed, 
            IEnumerable<TValue> original, 
            Func<TValue, TKey> keySelector, 
            Func<TKey, TKey, bool> keyEquator = null)
        {
            return changed.WhereNew(original, keySelector, keyEquator).Any();
        }

        public static IEnumerable<TValue> WhereNew<TKey, TValue>(
            this IEnumerable<TValue> changed,
            IEnumerable<TValue> original, 
            Func<TValue, TKey> keySelector, 
            Func<TKey, TKey, bool> keyEquator = null)
        {
            if (keyEquator == null)
                keyEquator = GetDefaultEquator<TKey>();

            // Lazy, and original is enumerated once per changed item, so the cost is n*m key
            // comparisons. With changed {1,2,3} and original {2,3,4} this yields {1}.
            return changed.Where(c => !original.Any(o => keyEquator(keySelector(c), keySelector(o))));
        }

        public static bool AnyRemoved<T>(
            this IEnumerable<T> changed, 
            IEnumerable<T> original, 
            Func<T, T, bool> keyEquator = null)
        {
            return changed.WhereRemoved(original, keyEquator).Any();
        }

        public static IEnumerable<T> WhereRemoved<T>(
            this IEnumerable<T> changed, 
            IEnumerable<T> original, 
            Func<T, T, bool> keyEquator = null)
        {
            return changed.WhereRemoved(original, t => t, keyEquator);
        }

        public static bool AnyRemoved<TKey, TValue>(
            this IEnumerable<TValue> changed, 
            IEnumerable<TValue> original, 
            Func<TValue, TKey> keySelector, 
            Func<TKey, TKey, bool> keyEquator = null)
        {
            return changed.WhereRemoved(original, keySelector, keyEquator).Any();
        }

        public static IEnumerable<TValue> WhereRemoved<TKey, TValue>(
            this IEnumerable<TValue> changed, 
            IEnumerable<TValue> original, 
            Func<TValue, TKey> keySelector,
            Func<TKey, TKey, bool> keyEquator = null)
        {
            if (keyEquator == null)
                keyEquator = GetDefaultEquator<TKey>();

            // Roles are reversed: items are taken from original. The same inputs yield {4}.
            return original.Where(o => !changed.Any(c => keyEquator(keySelector(c), keySelector(o))));
        }

        public static bool AnyModified<TKey, TValue>(
            this IEnumerable<TValue> changed, 
            IEnumerable<TValue> original, 
            Func<TValue, TKey> keySelector, 
            Func<TKey, TKey, bool> keyEquator = null,
            Func<TValue, TValue, bool> equator = null)
        {
            return changed.WhereModified(original, keySelector, keyEquator, equator).Any();
        }

        public static IEnumerable<TValue> WhereModified<TKey, TValue>(
            this IEnumerable<TValue> changed, 
            IEnumerable<TValue> original, 
            Func<TValue, TKey> keySelector,
            Func<TKey, TKey, bool> keyEquator = null,
            Func<TValue, TValue, bool> equator = null)
        {
            if (keyEquator == null)
                keyEquator = GetDefaultEquator<TKey>();

            if (equator == null)
                equator = GetDefaultEquator<TValue>();

            // Yields the original version of each item whose key matches a changed item that the
            // equator reports as different. If original holds {Id 1, "a"} and changed holds {Id 1,
            // "b"}, the original item is returned.
            return original.Where(o => changed.Any(c => keyEquator(keySelector(c), keySelector(o)) && !equator(c, o)));
        }

        private static Func<T, T, bool> GetDefaultEquator<T>()
        {
            // Comparer<T>.Default throws on Compare when T lacks IComparable, so callers with such
            // keys or values must pass an equator. Two nulls compare as equal.
            return (k1, k2) => Comparer<T>.Default.Compare(k1, k2) == 0;
        }

        public static T RandomAt<T>(this IEnumerable<T> source)
        {
            // Empty input returns default(T). Otherwise source is enumerated up to three times,
            // once each by Any, Count and ElementAt.
            if (!source.Any()) return default(T);

            // A new Random is created on every call.
            var random = new Random();
            return source.ElementAt(random.Next(source.Count()));
        }
        #endregion
    }
}
