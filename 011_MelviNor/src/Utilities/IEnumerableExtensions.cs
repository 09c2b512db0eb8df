/*
 * Adds LINQ helpers: a join that pairs every element of one sequence with every element of another
 * and keeps the pairs a predicate accepts, plus positional accessors for the second through tenth
 * elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelviNor.Utilities;

namespace MelviNor.Utilities
{
    public static class IEnumerableExtensions
    {
        /// <summary>
        /// Lazy cross product then filter, so sequenceB is enumerated again for each element of
        /// sequenceA; 3 items in A and 4 in B means 12 calls to match.
        /// </summary>
        public static IEnumerable<R> Join<A, B, R>(this IEnumerable<A> sequenceA, IEnumerable<B> sequenceB, Func<A, B, bool> match, Func<A, B, R> getResult)
        {
            var maps =
                from a in sequenceA
                from b in sequenceB
                select new { a, b };

            return from map in maps
                   where match(map.a, map.b)
                   select getResult(map.a, map.b);
        }

        /// <summary>
        /// Yields a once for each b it matches, so an a matching two b's appears twice and an a
        /// matching none is dropped.
        /// </summary>
        public static IEnumerable<A> Join<A, B>(this IEnumerable<A> sequenceA, IEnumerable<B> sequenceB, Func<A, B, bool> match)
        {
            return sequenceA.Join(sequenceB, match, (a, b) => a);
        }

        /// <summary>
        /// ElementAt throws ArgumentOutOfRangeException when the sequence has fewer than two items;
        /// the accessors below behave alike at their own index.
        /// </summary>
        public static T Second<T>(this IEnumerable<T> items)
        {
            return items.ElementAt(1);
        }

        public static T Third<T>(this IEnumerable<T> items)
        {
            return items.ElementAt(2);
        }

        public static T Fourth<T>(this IEnumerable<T> items)
        {
            return items.ElementAt(3);
        }

        public static T Fifth<T>(this IEnumerable<T> items)
        {
            return items.ElementAt(4);
        }

        public static T Sixth<T>(this IEnumerable<T> items)
        {
            return items.ElementAt(5);
        }

        public static T Seventh<T>(this IEnumerable<T> items)
        {
            return items.ElementAt(6);
        }

        public static T Eighth<T>(this IEnumerable<T> items)
        {
            return items.ElementAt(7);
        }

        public static T Ninth<T>(this IEnumerable<T> items)
        {
            return items.ElementAt(8);
        }

        public static T Tenth<T>(this IEnumerable<T> items)
        {
            return items.ElementAt(9);
        }
    }

}
