/*
 * Builds a tuple one element longer by putting a new value in front of an existing tuple's items,
 * keeping their order. The overloads cover input tuples of two to six items.
 */
using System;

namespace MelviNor.Common.Utilities
{
    /// <summary>
    /// T1引数を追加する
    /// </summary>
    public class TupleExtension
    {
        /// <summary>
        /// Make tuple T1引数を追加する
        /// </summary>
        public static Tuple<T1, T2, T3> Create<T1, T2, T3>(T1 t1, System.Tuple<T2, T3> t)
        {
            // For example, Create(1, Tuple.Create("a", 2.0)) gives (1, "a", 2.0); a null t throws
            // NullReferenceException when Item1 is read.
            return Tuple.Create(t1, t.Item1, t.Item2);
        }

        /// <summary>
        /// Make tuple T1引数を追加する
        /// </summary>
        public static Tuple<T1, T2, T3, T4> Create<T1, T2, T3, T4>(T1 t1, System.Tuple<T2, T3, T4> t)
        {
            return Tuple.Create(t1, t.Item1, t.Item2, t.Item3);
        }

        /// <summary>
        /// Make tuple T1引数を追加する
        /// </summary>
        public static Tuple<T1, T2, T3, T4, T5> Create<T1, T2, T3, T4, T5>(T1 t1, System.Tuple<T2, T3, T4, T5> t)
        {
            return Tuple.Create(t1, t.Item1, t.Item2, t.Item3, t.Item4);
        }

        /// <summary>
        /// Make tuple T1引数を追加する
        /// </summary>
        public static Tuple<T1, T2, T3, T4, T5, T6> Create<T1, T2, T3, T4, T5, T6>(T1 t1, System.Tuple<T2, T3, T4, T5, T6> t)
        {
            return Tuple.Create(t1, t.Item1, t.Item2, t.Item3, t.Item4, t.Item5);
        }

        /// <summary>
        /// Make tuple T1引数を追加する
        /// </summary>
        public static Tuple<T1, T2, T3, T4, T5, T6, T7> Create<T1, T2, T3, T4, T5, T6, T7>(T1 t1, System.Tuple<T2, T3, T4, T5, T6, T7> t)
        {
            // The result has seven items, the most that Tuple.Create builds without nesting a
            // TRest tuple.
            return Tuple.Create(t1, t.Item1, t.Item2, t.Item3, t.Item4, t.Item5, t.Item6);
        }
    }
}
