/*
 * Diffs two lists by key into insert, delete, update and move operations, and merges two edited
 * copies of a list by transforming one diff against the other. CompareTo finds the common key
 * subsequence and emits operations whose positions come from the original list. It can fold
 * matching delete and insert pairs into moves, then rebases each operation to run after the ones
 * before it. Merge runs two diffs against a shared original in parallel and applies the
 * transformed second diff to a copy of the first result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MelviNor.OperationalTransformation.Operations;
using MelviNor.Utilities.Linq;

namespace MelviNor.OperationalTransformation.Operations
{
    public static class OTLinq
    {
        #region List<T>

        /// <summary>
        /// Computes the operations that turn the original sequence into the changed one
        /// </summary>
        /// <typeparam name="TKey">type of the key of the sequence</typeparam>
        /// <typeparam name="TSource">type of the element of the sequence</typeparam>
        /// <param name="original">original sequence</param>
        /// <param name="changed">changed sequence</param>
        /// <param name="keySelector">extracts key from element</param>
        /// <param name="equals">compares two elements(compares keys if not given)</param>
        /// <returns>operations</returns>
        public static IList<OTOperation> CompareTo<TKey, TSource>(this IList<TSource> original, IList<TSource> changed,
                                                    Func<TSource, TKey> keySelector, Func<TSource, TSource, bool> equals = null, bool isUnique = true)
        {
            if (original == null)
            {
                throw new ArgumentNullException("original");
            }
            if (changed == null)
            {
                throw new ArgumentNullException("changed");
            }
            if (keySelector == null)
            {
                throw new ArgumentNullException("keySelector");
            }

            // Without an equality function, elements with equal keys count as equal, so no updates
            // are emitted.
            if (equals == null)
            {
                equals = (a, b) => keySelector(a).Equals(keySelector(b));
            }
            // Each LCS key must appear, in order, in both lists; the inner loop below relies on
            // finding it further on in changed.
            var lcs = Algorithms.LCS(original, changed, keySelector);

            var ops = new List<OTOperation>();
            var originalIndex = 0;
            int lcsIndex = 0;
            int changedIndex = 0;
            // Positions in this pass are all indexes into original, and inserts go before the
            // original element they precede. Example: original [a,b,c] and changed [a,c,d] with
            // LCS [a,c] give delete(1,b) and then insert(3,d).
            while (lcsIndex < lcs.Count)
            {
                var originalKey = keySelector(original[originalIndex]);
                var lcsKey = keySelector(lcs[lcsIndex]);
                if (originalKey.Equals(lcsKey))
                {
                    if (!equals(original[originalIndex], lcs[lcsIndex]))
                    {
                        // An update takes its element from the LCS list and its position from the
                        // original index.
                        ops.Add(new OTUpdateOperation<TKey, TSource>(originalIndex, originalKey, lcs[lcsIndex], isUnique));
                    }
                    var currentKey = keySelector(changed[changedIndex]);
                    while (!originalKey.Equals(currentKey))
                    {
                        ops.Add(new OTInsertOperation<TKey, TSource>(originalIndex, currentKey, changed[changedIndex], isUnique));
                        changedIndex++;
                        currentKey = keySelector(changed[changedIndex]);
                    }
                    changedIndex++;
                    lcsIndex++;
                }
                else
                {
                    ops.Add(new OTDeleteOperation<TKey, TSource>(originalIndex, originalKey, original[originalIndex], isUnique));
                }
                originalIndex++;
            }
            for (; originalIndex < original.Count; originalIndex++)
            {
                ops.Add(new OTDeleteOperation<TKey, TSource>(originalIndex, keySelector(original[originalIndex]),
                                                             original[originalIndex], isUnique));
            }
            // Leftover changed elements go at originalIndex, which by now equals original.Count,
            // the end of the original list.
            for (; changedIndex < changed.Count; changedIndex++)
            {
                var currentKey = keySelector(changed[changedIndex]);
                ops.Add(new OTInsertOperation<TKey, TSource>(originalIndex, currentKey, changed[changedIndex], isUnique));
            }

            if (isUnique)
            {
                // A stable sort puts all deletes first while keeping the order within the deletes
                // and within the rest.
                ops = ops.OrderBy(x => x is OTDeleteOperation<TKey, TSource> ? 0 : 1).ToList();
                originalIndex = 0;
                while (originalIndex < ops.Count)
                {
                    var delOp = ops[originalIndex] as OTDeleteOperation<TKey, TSource>;
                    if (delOp != null)
                    {
                        for (int i = originalIndex + 1; i < ops.Count; i++)
                        {
                            var insOp = ops[i] as OTInsertOperation<TKey, TSource>;
                            if (insOp != null)
                            {
                                // A key deleted in one place and inserted in another is the same
                                // element moving. The delete is removed and the insert, now at i -
                                // 1, is replaced by a move from the delete's position to the
                                // insert's position transformed past the delete.
                                if (delOp.Key.Equals(insOp.Key))
                                {
                                    ops.RemoveAt(originalIndex);
                                    // Decremented so the increment below revisits the index that
                                    // now holds the next operation.
                                    originalIndex--;
                                    var moveOp = delOp.Transform(insOp, true) as OTInsertOperation<TKey, TSource>;
                                    if (moveOp != null)
                                    {
                                        ops[i - 1] = new OTMoveOperation<TKey, TSource>(delOp.Position, moveOp.Position, insOp.Key,
                                                                                        insOp.Value, isUnique);
                                    }
                                    else
                                    {
                                        ops.Insert(i - 1, insOp);
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    originalIndex++;
                }
            }

            // Each later operation is transformed past all earlier results, so the list can be
            // applied one after another. Continuing the example, insert(3,d) moved past delete(1)
            // becomes insert(2,d), turning [a,c] into [a,c,d].
            var newOps = new List<OTOperation>();

            if (ops.Any())
            {
                newOps.Add(ops[0]);
                for (originalIndex = 1; originalIndex < ops.Count; originalIndex++)
                {
                    var transformed = new OTCompositeOperation(newOps).Transform(ops[originalIndex], true);
                    newOps.Add(transformed);
                }
            }
            return newOps;
        }

        /// <summary>
        /// Uses each element as its own key, so equal elements never produce updates.
        /// </summary>
        public static IList<OTOperation> CompareTo<T>(this IList<T> original, IList<T> changed, bool isUnique = true)
        {
            return original.CompareTo(changed, (x) => x, null, isUnique);
        }

        public static IList<T> Merge<T>(this IList<T> original, IList<T> changed, IList<T> target, bool isUnique = true)
        {
            return Merge(original, changed, target, x => x, isUnique:isUnique);
        }

        /// <summary>
        /// Computes original-to-changed and original-to-target together, moves the second past the
        /// first with isClientOperation false, and applies it to a new list copied from changed,
        /// which is returned.
        /// </summary>
        public static IList<TSource> Merge<TKey, TSource>(this IList<TSource> original, IList<TSource> changed, IList<TSource> target,
            Func<TSource, TKey> keySelector, Func<TSource, TSource, bool> equals = null, bool isUnique = true)
        {
            var originalToChanged = original.CompareToAsync(changed, keySelector, equals, isUnique);
            var originalToTarget = original.CompareToAsync(target, keySelector, equals, isUnique);
            Task.WaitAll(new[] {originalToChanged, originalToTarget});

            var operation1 = originalToChanged.Result;
            var operation2 = originalToTarget.Result;

            var transformed = operation1.Transform(operation2, false);
            var mergedResult = new List<TSource>(changed);
            transformed.Apply(mergedResult);
            return mergedResult;
        }

        /// <summary>
        /// Runs one CompareTo on a thread-pool task and wraps the resulting list in a composite.
        /// </summary>
        private static Task<OTCompositeOperation> CompareToAsync<TKey, TSource>(this IList<TSource> original, IList<TSource> changed,
                                                    Func<TSource, TKey> keySelector, Func<TSource, TSource, bool> equals = null, bool isUnique = true)
        {
            return Task.Factory.StartNew(() =>
                new OTCompositeOperation(original.CompareTo(changed, keySelector, equals, isUnique)));
        }
        #endregion
    }
}
