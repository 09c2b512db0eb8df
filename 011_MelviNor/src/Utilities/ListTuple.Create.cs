/*
 * Provides static factory overloads for one to fifteen lists, each building the generic ListTuple
 * of matching arity. The compiler infers every type argument from the lists passed, so callers
 * avoid writing long generic argument lists. Each overload forwards its lists, in the same order,
 * straight to the constructor and does nothing else.
 */
using System.Collections.Generic;

namespace MelviNor.Utilities
{
    /// <summary>
    /// Non-generic holder for the factories, so a call reads ListTuple.Create(...) while the
    /// generic types take the lists.
    /// </summary>
    public class ListTuple
    {
        /// <summary>
        /// For example, Create(new List&lt;int&gt;()) returns a ListTuple&lt;int&gt; with no type
        /// argument written by the caller.
        /// </summary>
        public static ListTuple<A> Create<A>(List<A> a)
        {
            return new ListTuple<A>(a);
        }

        /// <summary>
        /// The order of the parameters fixes the order of the type arguments: Create(names, ids)
        /// with a List&lt;string&gt; and a List&lt;int&gt; yields ListTuple&lt;string, int&gt;.
        /// </summary>
        public static ListTuple<A, B> Create<A, B>(List<A> a, List<B> b)
        {
            return new ListTuple<A, B>(a,b);
        }

        public static ListTuple<A, B, C> Create<A, B, C>(List<A> a, List<B> b, List<C> c)
        {
            return new ListTuple<A, B, C>(a, b, c);
        }

        public static ListTuple<A, B, C, D> Create<A, B, C, D>(List<A> a, List<B> b, List<C> c, List<D> d)
        {
            return new ListTuple<A, B, C, D>(a, b, c, d);
        }

        public static ListTuple<A, B, C, D, E> Create<A, B, C, D, E>(List<A> a, List<B> b, List<C> c, List<D> d, List<E> e)
        {
            return new ListTuple<A, B, C, D, E>(a, b, c, d, e);
        }

        public static ListTuple<A, B, C, D, E, F> Create<A, B, C, D, E, F>(List<A> a, List<B> b, List<C> c, List<D> d, List<E> e, List<F> f)
        {
            return new ListTuple<A, B, C, D, E, F>(a, b, c, d, e, f);
        }

        public static ListTuple<A, B, C, D, E, F, G> Create<A, B, C, D, E, F, G>(List<A> a, List<B> b, List<C> c, List<D> d, List<E> e, List<F> f, List<G> g)
        {
            return new ListTuple<A, B, C, D, E, F, G>(a, b, c, d, e, f, g);
        }

        public static ListTuple<A, B, C, D, E, F, G, H> Create<A, B, C, D, E, F, G, H>(List<A> a, List<B> b, List<C> c, List<D> d, List<E> e, List<F> f, List<G> g, List<H> h)
        {
            return new ListTuple<A, B, C, D, E, F, G, H>(a, b, c, d, e, f, g, h);
        }

        public static ListTuple<A, B, C, D, E, F, G, H, I> Create<A, B, C, D, E, F, G, H, I>(List<A> a, List<B> b, List<C> c, List<D> d, List<E> e, List<F> f, List<G> g, List<H> h, List<I> i)
        {
            return new ListTuple<A, B, C, D, E, F, G, H, I>(a, b, c, d, e, f, g, h, i);
        }

        public static ListTuple<A, B, C, D, E, F, G, H, I, J> Create<A, B, C, D, E, F, G, H, I, J>(List<A> a, List<B> b, List<C> c, List<D> d, List<E> e, List<F> f, List<G> g, List<H> h, List<I> i, List<J> j)
        {
            return new ListTuple<A, B, C, D, E, F, G, H, I, J>(a, b, c, d, e, f, g, h, i, j);
        }

        public static ListTuple<A, B, C, D, E, F, G, H, I, J, K> Create<A, B, C, D, E, F, G, H, I, J, K>(List<A> a, List<B> b, List<C> c, List<D> d, List<E> e, List<F> f, List<G> g, List<H> h, List<I> i, List<J> j, List<K> k)
        {
            return new ListTuple<A, B, C, D, E, F, G, H, I, J, K>(a, b, c, d, e, f, g, h, i, j, k);
        }

        public static ListTuple<A, B, C, D, E, F, G, H, I, J, K, L> Create<A, B, C, D, E, F, G, H, I, J, K, L>(List<A> a, List<B> b, List<C> c, List<D> d, List<E> e, List<F> f, List<G> g, List<H> h, List<I> i, List<J> j, List<K> k, List<L> l)
        {
            return new ListTuple<A, B, C, D, E, F, G, H, I, J, K, L>(a, b, c, d, e, f, g, h, i, j, k, l);
        }

        public static ListTuple<A, B, C, D, E, F, G, H, I, J, K, L, M> Create<A, B, C, D, E, F, G, H, I, J, K, L, M>(List<A> a, List<B> b, List<C> c, List<D> d, List<E> e, List<F> f, List<G> g, List<H> h, List<I> i, List<J> j, List<K> k, List<L> l, List<M> m)
        {
            return new ListTuple<A, B, C, D, E, F, G, H, I, J, K, L, M>(a, b, c, d, e, f, g, h, i, j, k, l, m);
        }

        public static ListTuple<A, B, C, D, E, F, G, H, I, J, K, L, M, N> Create<A, B, C, D, E, F, G, H, I, J, K, L, M, N>(List<A> a, List<B> b, List<C> c, List<D> d, List<E> e, List<F> f, List<G> g, List<H> h, List<I> i, List<J> j, List<K> k, List<L> l, List<M> m, List<N> n)
        {
            return new ListTuple<A, B, C, D, E, F, G, H, I, J, K, L, M, N>(a, b, c, d, e, f, g, h, i, j, k, l, m, n);
        }

        /// <summary>
        /// The largest arity, fifteen lists; a sixteenth needs both a new generic ListTuple type
        /// and a matching overload here.
        /// </summary>
        public static ListTuple<A, B, C, D, E, F, G, H, I, J, K, L, M, N, O> Create<A, B, C, D, E, F, G, H, I, J, K, L, M, N, O>(List<A> a, List<B> b, List<C> c, List<D> d, List<E> e, List<F> f, List<G> g, List<H> h, List<I> i, List<J> j, List<K> k, List<L> l, List<M> m, List<N> n, List<O> o)
        {
            return new ListTuple<A, B, C, D, E, F, G, H, I, J, K, L, M, N, O>(a, b, c, d, e, f, g, h, i, j, k, l, m, n, o);
        }
    }
}
