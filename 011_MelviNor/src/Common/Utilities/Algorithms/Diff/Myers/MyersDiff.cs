using System;
using System.Collections.Generic;

namespace MelviNor.Common.Utilities.Algorithms.Diff.Myers
{
    /// <summary>
    /// Implements the original O(ND) Diff algorithm Myers.
    /// This isn't really the appropiate place to describe this algorithm.
    /// See Myers' paper for a complete description.
    /// </summary>
    public class MyersDiff
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MyersDiff()
        {
        }

        /// <summary>
        /// returns the result of a difference between the two sequences, as a
        /// <see cref="PathNode" /> that is tied to both sequences.
        /// </summary>
        /// <example>
        /// PathNode d = MyersDiff.BuildPath(this.original, this.revised);
        /// </example>
        /// <param name="orig">
        /// Original sequence with the changes specified below.
        /// </param>
        /// <param name="rev">
        /// Revised sequence with changes.
        /// </param>
        /// <returns>
        /// A <see cref="PathNode"/> that represents the diff path.
        /// </returns>
        /// <exception cref="DifferentiationFailedException">
        /// if the two sequences are empty, no path is found between them.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// if one or both of the parameters is null.
        /// </exception>
        public static PathNode BuildPath<T>(IList<T> orig, IList<T> rev)
        {
            // Each element is its own key, so elements are compared with their own Equals; a null
            // element in orig throws NullReferenceException once it is compared.
            return BuildPath(orig, rev, x => x);
        }

        /// <summary>
        /// returns the result of a difference between the two sequences, as a
        /// <see cref="PathNode" /> that is tied to both sequences.
        /// </summary>
        /// <example>
        /// PathNode d = MyersDiff.BuildPath(this.original, this.revised);
        /// </example>
        /// <param name="orig">
        /// Original sequence with the changes specified below.
        /// <para>Name the orginal to have <c>myOriginals</c></para>
        /// </param>
        /// <param name="rev">
        /// Revised sequence with changes.
        /// <para>Name your revised to have <c>whatYouNeedToFindOut</c></para>
        /// </param>
        /// <returns>A <c>PathNode</c> object that holds a path of changes
        /// from the orginal to the revised.
        /// </returns>
        /// <exception cref="DifferentiationFailedException">
        /// if the two sequences are empty, no path is found between them.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// if one or both of the parameters is null.
        /// </exception>
        public static PathNode BuildPath<T, TKey>(IList<T> orig, IList<T> rev, Func<T, TKey> keySelector)
        {
            if (orig == null)
                throw new ArgumentException("original sequence is null");
            if (rev == null)
                throw new ArgumentException("revised sequence is null");

            // these are local constants
            int N = orig.Count;
            int M = rev.Count;

            // No path needs more than N + M edits, so d runs from 0 to N + M. Diagonal k is stored
            // at index middle + k; with N = 3 and M = 2 this gives MAX = 6, size = 13 and middle =
            // 6.
            int MAX = N + M + 1;
            int size = 1 + 2 * MAX;
            int middle = size / 2;
            PathNode[] diagonal = new PathNode[size];

            // Seed on diagonal 1 with i = 0. The d = 0, k = 0 step takes the k == -d branch, so
            // the walk starts at (0, 0) and this Snake ends the chain.
            diagonal[middle + 1] = new Snake(0, -1, null);
            for (int d = 0; d < MAX; d++)
            {
                for (int k = -d; k <= d; k += 2)
                {
                    // down or right ?
                    int kmiddle = middle + k;
                    int kplus = kmiddle + 1;
                    int kminus = kmiddle - 1;
                    PathNode prev = null;

                    int i;
                    // At k == -d the step can only come down from k + 1 with the same i, and at k
                    // == d only right from k - 1 with i + 1. The short-circuit keeps the neighbour
                    // not yet filled in this round from being read. Otherwise the neighbour
                    // further along orig wins, and ties go to k - 1.
                    if ((k == -d) || ((k != d) && (diagonal[kminus].i < diagonal[kplus].i)))
                    {
                        i = diagonal[kplus].i;
                        prev = diagonal[kplus];
                    }
                    else
                    {
                        i = diagonal[kminus].i + 1;
                        prev = diagonal[kminus];
                    }

                    // Diagonal k - 1 was filled in the previous round and is not read again, so
                    // clearing it drops that reference.
                    diagonal[kminus] = null;

                    // Points on diagonal k satisfy k = i - j.
                    int j = i - k;

                    PathNode node = new DiffNode(i, j, prev);

                    // orig and rev are zero-based
                    // but the algorithm is one-based
                    // so init the pointers to (-1, -1)
                    while ((i < N) && (j < M) && keySelector(orig[i]).Equals(keySelector(rev[j])))
                    {
                        i++;
                        j++;
                    }

                    // Only a step followed by at least one match is wrapped in a Snake. Two empty
                    // lists return at d = 0 with a DiffNode at (0, 0).
                    if (i > node.i)
                        node = new Snake(i, j, node);

                    diagonal[kmiddle] = node;

                    // satisfying our end-condition?
                    if ((i >= N) && (j >= M))
                        return diagonal[middle + k];
                }
                diagonal[middle + d - 1] = null;
            }

            // According to Myers, this cannot happen.
            throw new DifferentiationFailedException("could not find a diff path");
        }
    }
}
