/*
 * Bundles several typed lists into one object so that a method can return them together. There is
 * one class for each count of lists from one to fifteen. The classes share a name and differ only
 * in how many type parameters they take, so the number of type arguments written at the call site
 * picks the class. Each constructor takes its lists in order and assigns the first to List1, the
 * second to List2 and so on, keeping the references as given without copying or checking them.
 * After construction no shown code reassigns a property, but the lists can still be changed
 * through the object and through any reference the caller kept.
 */
using System.Collections.Generic;

namespace MelviNor.Utilities
{
    /// <summary>
    /// 1 为泛型创建类, 参考https://stackoverflow.com/questions/4195102/is-there-an-easy-way-to-return-a-tuple-from-a-c-sharp-function
    /// </summary>
    public class ListTuple<A>
    {
        /// <summary>
        /// The private setter lets only code inside this class replace the list, and here that is
        /// just the constructor, so List1 points at the same list object for the whole life of the
        /// instance.
        /// </summary>
        public List<A> List1 { get; private set; }
        /// <summary>
        /// Keeps the caller's list reference, not a copy: items added later, by the caller or
        /// through List1, are seen from both sides.
        /// </summary>
        public ListTuple(List<A> a)
        {
            // A null argument is stored as null, so the first later use such as List1.Count throws
            // NullReferenceException instead of failing here.
            List1 = a;
        }
    }

    /// <summary>
    /// 2 为泛型创建类, 参考https://stackoverflow.com/questions/4195102/is-there-an-easy-way-to-return-a-tuple-from-a-c-sharp-function
    /// </summary>
    public class ListTuple<A, B>
    {
        /// <summary>
        /// The lists are independent and nothing ties their lengths together, so List1 may hold
        /// three items while List2 is empty.
        /// </summary>
        public List<A> List1 { get; private set; }
        public List<B> List2 { get; private set; }
        /// <summary>
        /// Arguments are matched by position only. With ListTuple&lt;int, int&gt;, passing (ids,
        /// counts) or (counts, ids) both compile and simply swap what List1 and List2 hold.
        /// </summary>
        public ListTuple(List<A> a, List<B> b)
        {
            // Example: new ListTuple<int, string>(new List<int> { 1, 2 }, new List<string>())
            // gives List1.Count 2 and List2.Count 0.
            List1 = a;
            List2 = b;
        }
    }

    /// <summary>
    /// 3 为泛型创建类, 参考https://stackoverflow.com/questions/4195102/is-there-an-easy-way-to-return-a-tuple-from-a-c-sharp-function
    /// </summary>
    public class ListTuple<A, B, C>
    {
        /// <summary>
        /// The rule is the same as for the smaller counts: three references, each fixed once the
        /// constructor has run.
        /// </summary>
        public List<A> List1 { get; private set; }
        public List<B> List2 { get; private set; }
        public List<C> List3 { get; private set; }
        /// <summary>
        /// C# does not infer type arguments for constructor calls, so callers must write all three
        /// types, as in new ListTuple&lt;int, string, bool&gt;(a, b, c).
        /// </summary>
        public ListTuple(List<A> a, List<B> b, List<C> c)
        {
            List1 = a;
            List2 = b;
            // The order of these assignments does not matter, because each statement writes its
            // own property from its own parameter.
            List3 = c;
        }
    }

    /// <summary>
    /// 4 为泛型创建类, 参考https://stackoverflow.com/questions/4195102/is-there-an-easy-way-to-return-a-tuple-from-a-c-sharp-function
    /// </summary>
    public class ListTuple<A, B, C, D>
    {
        /// <summary>
        /// The class is not sealed, but a derived class still cannot call these private setters, so
        /// only this constructor sets List1 to List4.
        /// </summary>
        public List<A> List1 { get; private set; }
        public List<B> List2 { get; private set; }
        public List<C> List3 { get; private set; }
        public List<D> List4 { get; private set; }
        /// <summary>
        /// The same list object may be passed for two parameters of one type. Both properties then
        /// refer to a single list, and a change through either shows in both.
        /// </summary>
        public ListTuple(List<A> a, List<B> b, List<C> c, List<D> d)
        {
            List1 = a;
            List2 = b;
            List3 = c;
            List4 = d;
        }
    }

    /// <summary>
    /// 5 为泛型创建类, 参考https://stackoverflow.com/questions/4195102/is-there-an-easy-way-to-return-a-tuple-from-a-c-sharp-function
    /// </summary>
    public class ListTuple<A, B, C, D, E>
    {
        /// <summary>
        /// Type parameters A to E match List1 to List5 in that order; the letters only mark
        /// positions.
        /// </summary>
        public List<A> List1 { get; private set; }
        public List<B> List2 { get; private set; }
        public List<C> List3 { get; private set; }
        public List<D> List4 { get; private set; }
        public List<E> List5 { get; private set; }
        /// <summary>
        /// There is no parameterless constructor, so all five arguments must be supplied when the
        /// object is created, even if some of them are null.
        /// </summary>
        public ListTuple(List<A> a, List<B> b, List<C> c, List<D> d, List<E> e)
        {
            List1 = a;
            List2 = b;
            List3 = c;
            List4 = d;
            List5 = e;
        }
    }

    /// <summary>
    /// 6 为泛型创建类, 参考https://stackoverflow.com/questions/4195102/is-there-an-easy-way-to-return-a-tuple-from-a-c-sharp-function
    /// </summary>
    public class ListTuple<A, B, C, D, E, F>
    {
        /// <summary>
        /// No class here overrides Equals or GetHashCode, so two instances that hold the very same
        /// lists still compare unequal unless they are one object.
        /// </summary>
        public List<A> List1 { get; private set; }
        public List<B> List2 { get; private set; }
        public List<C> List3 { get; private set; }
        public List<D> List4 { get; private set; }
        public List<E> List5 { get; private set; }
        public List<F> List6 { get; private set; }
        /// <summary>
        /// Six parameters, a to f, go one-to-one into List1 to List6.
        /// </summary>
        public ListTuple(List<A> a, List<B> b, List<C> c, List<D> d, List<E> e, List<F> f)
        {
            List1 = a;
            List2 = b;
            List3 = c;
            List4 = d;
            List5 = e;
            List6 = f;
        }
    }

    /// <summary>
    /// 7 为泛型创建类, 参考https://stackoverflow.com/questions/4195102/is-there-an-easy-way-to-return-a-tuple-from-a-c-sharp-function
    /// </summary>
    public class ListTuple<A, B, C, D, E, F, G>
    {
        /// <summary>
        /// The getters are public, so any holder of the object can add or remove elements of List1
        /// to List7 but cannot swap a list for another.
        /// </summary>
        public List<A> List1 { get; private set; }
        public List<B> List2 { get; private set; }
        public List<C> List3 { get; private set; }
        public List<D> List4 { get; private set; }
        public List<E> List5 { get; private set; }
        public List<F> List6 { get; private set; }
        public List<G> List7 { get; private set; }
        /// <summary>
        /// For seven lists the call site must name seven type arguments, and their order has to
        /// match the argument order exactly.
        /// </summary>
        public ListTuple(List<A> a, List<B> b, List<C> c, List<D> d, List<E> e, List<F> f, List<G> g)
        {
            List1 = a;
            List2 = b;
            List3 = c;
            List4 = d;
            List5 = e;
            List6 = f;
            List7 = g;
        }
    }

    /// <summary>
    /// 8 为泛型创建类, 参考https://stackoverflow.com/questions/4195102/is-there-an-easy-way-to-return-a-tuple-from-a-c-sharp-function
    /// </summary>
    public class ListTuple<A, B, C, D, E, F, G, H>
    {
        /// <summary>
        /// List8 is the first property past the seven lists of the previous class. Otherwise the
        /// pattern of storage and access is unchanged.
        /// </summary>
        public List<A> List1 { get; private set; }
        public List<B> List2 { get; private set; }
        public List<C> List3 { get; private set; }
        public List<D> List4 { get; private set; }
        public List<E> List5 { get; private set; }
        public List<F> List6 { get; private set; }
        public List<G> List7 { get; private set; }
        public List<H> List8 { get; private set; }
        /// <summary>
        /// Parameters a to h are stored as List1 to List8. Passing a list of the wrong element type
        /// fails at compile time, not at run time.
        /// </summary>
        public ListTuple(List<A> a, List<B> b, List<C> c, List<D> d, List<E> e, List<F> f, List<G> g, List<H> h)
        {
            List1 = a;
            List2 = b;
            List3 = c;
            List4 = d;
            List5 = e;
            List6 = f;
            List7 = g;
            List8 = h;
        }
    }
    /// <summary>
    /// 9 为泛型创建类, 参考https://stackoverflow.com/questions/4195102/is-there-an-easy-way-to-return-a-tuple-from-a-c-sharp-function
    /// </summary>
    public class ListTuple<A, B, C, D, E, F, G, H, I>
    {
        /// <summary>
        /// The nine properties follow the same rule: a public getter and a setter used only by the
        /// constructor below.
        /// </summary>
        public List<A> List1 { get; private set; }
        public List<B> List2 { get; private set; }
        public List<C> List3 { get; private set; }
        public List<D> List4 { get; private set; }
        public List<E> List5 { get; private set; }
        public List<F> List6 { get; private set; }
        public List<G> List7 { get; private set; }
        public List<H> List8 { get; private set; }
        public List<I> List9 { get; private set; }
        /// <summary>
        /// Nine references are taken as given; none is copied, counted or checked for null.
        /// </summary>
        public ListTuple(List<A> a, List<B> b, List<C> c, List<D> d, List<E> e, List<F> f, List<G> g, List<H> h, List<I> i)
        {
            List1 = a;
            List2 = b;
            List3 = c;
            List4 = d;
            List5 = e;
            List6 = f;
            List7 = g;
            List8 = h;
            List9 = i;
        }
    }
    /// <summary>
    /// 10 为泛型创建类, 参考https://stackoverflow.com/questions/4195102/is-there-an-easy-way-to-return-a-tuple-from-a-c-sharp-function
    /// </summary>
    public class ListTuple<A, B, C, D, E, F, G, H, I, J>
    {
        /// <summary>
        /// List10 continues the numbering; the number in each property name matches the argument
        /// position, not the letter of the type parameter.
        /// </summary>
        public List<A> List1 { get; private set; }
        public List<B> List2 { get; private set; }
        public List<C> List3 { get; private set; }
        public List<D> List4 { get; private set; }
        public List<E> List5 { get; private set; }
        public List<F> List6 { get; private set; }
        public List<G> List7 { get; private set; }
        public List<H> List8 { get; private set; }
        public List<I> List9 { get; private set; }
        public List<J> List10 { get; private set; }
        /// <summary>
        /// Ten arguments, with the j-th argument stored in List10.
        /// </summary>
        public ListTuple(List<A> a, List<B> b, List<C> c, List<D> d, List<E> e, List<F> f, List<G> g, List<H> h, List<I> i, List<J> j)
        {
            List1 = a;
            List2 = b;
            List3 = c;
            List4 = d;
            List5 = e;
            List6 = f;
            List7 = g;
            List8 = h;
            List9 = i;
            List10 = j;
        }
    }
    /// <summary>
    /// 11 为泛型创建类, 参考https://stackoverflow.com/questions/4195102/is-there-an-easy-way-to-return-a-tuple-from-a-c-sharp-function
    /// </summary>
    public class ListTuple<A, B, C, D, E, F, G, H, I, J, K>
    {
        /// <summary>
        /// Eleven lists can be returned through this class, again as shared references rather than
        /// snapshots.
        /// </summary>
        public List<A> List1 { get; private set; }
        public List<B> List2 { get; private set; }
        public List<C> List3 { get; private set; }
        public List<D> List4 { get; private set; }
        public List<E> List5 { get; private set; }
        public List<F> List6 { get; private set; }
        public List<G> List7 { get; private set; }
        public List<H> List8 { get; private set; }
        public List<I> List9 { get; private set; }
        public List<J> List10 { get; private set; }
        public List<K> List11 { get; private set; }
        /// <summary>
        /// Arguments a to k fill List1 to List11 in order, with no check between them.
        /// </summary>
        public ListTuple(List<A> a, List<B> b, List<C> c, List<D> d, List<E> e, List<F> f, List<G> g, List<H> h, List<I> i, List<J> j, List<K> k)
        {
            List1 = a;
            List2 = b;
            List3 = c;
            List4 = d;
            List5 = e;
            List6 = f;
            List7 = g;
            List8 = h;
            List9 = i;
            List10 = j;
            List11 = k;
        }
    }
    /// <summary>
    /// 12 为泛型创建类, 参考https://stackoverflow.com/questions/4195102/is-there-an-easy-way-to-return-a-tuple-from-a-c-sharp-function
    /// </summary>
    public class ListTuple<A, B, C, D, E, F, G, H, I, J, K, L>
    {
        /// <summary>
        /// Twelve lists, each with its own element type, so a caller can mix types such as int,
        /// string and custom classes in one result.
        /// </summary>
        public List<A> List1 { get; private set; }
        public List<B> List2 { get; private set; }
        public List<C> List3 { get; private set; }
        public List<D> List4 { get; private set; }
        public List<E> List5 { get; private set; }
        public List<F> List6 { get; private set; }
        public List<G> List7 { get; private set; }
        public List<H> List8 { get; private set; }
        public List<I> List9 { get; private set; }
        public List<J> List10 { get; private set; }
        public List<K> List11 { get; private set; }
        public List<L> List12 { get; private set; }
        /// <summary>
        /// Twelve parameters map one-to-one to List1 to List12.
        /// </summary>
        public ListTuple(List<A> a, List<B> b, List<C> c, List<D> d, List<E> e, List<F> f, List<G> g, List<H> h, List<I> i, List<J> j, List<K> k, List<L> l)
        {
            List1 = a;
            List2 = b;
            List3 = c;
            List4 = d;
            List5 = e;
            List6 = f;
            List7 = g;
            List8 = h;
            List9 = i;
            List10 = j;
            List11 = k;
            List12 = l;
        }
    }
    /// <summary>
    /// 13 为泛型创建类, 参考https://stackoverflow.com/questions/4195102/is-there-an-easy-way-to-return-a-tuple-from-a-c-sharp-function
    /// </summary>
    public class ListTuple<A, B, C, D, E, F, G, H, I, J, K, L, M>
    {
        /// <summary>
        /// Thirteen properties; as in the smaller classes, reading one that was built from null
        /// gives null.
        /// </summary>
        public List<A> List1 { get; private set; }
        public List<B> List2 { get; private set; }
        public List<C> List3 { get; private set; }
        public List<D> List4 { get; private set; }
        public List<E> List5 { get; private set; }
        public List<F> List6 { get; private set; }
        public List<G> List7 { get; private set; }
        public List<H> List8 { get; private set; }
        public List<I> List9 { get; private set; }
        public List<J> List10 { get; private set; }
        public List<K> List11 { get; private set; }
        public List<L> List12 { get; private set; }
        public List<M> List13 { get; private set; }
        /// <summary>
        /// Thirteen arguments are stored in declaration order.
        /// </summary>
        public ListTuple(List<A> a, List<B> b, List<C> c, List<D> d, List<E> e, List<F> f, List<G> g, List<H> h, List<I> i, List<J> j, List<K> k, List<L> l, List<M> m)
        {
            List1 = a;
            List2 = b;
            List3 = c;
            List4 = d;
            List5 = e;
            List6 = f;
            List7 = g;
            List8 = h;
            List9 = i;
            List10 = j;
            List11 = k;
            List12 = l;
            List13 = m;
        }
    }
    /// <summary>
    /// 14 为泛型创建类, 参考https://stackoverflow.com/questions/4195102/is-there-an-easy-way-to-return-a-tuple-from-a-c-sharp-function
    /// </summary>
    public class ListTuple<A, B, C, D, E, F, G, H, I, J, K, L, M, N>
    {
        /// <summary>
        /// Fourteen lists; only the references are fixed, and the contents stay open to change by
        /// any holder.
        /// </summary>
        public List<A> List1 { get; private set; }
        public List<B> List2 { get; private set; }
        public List<C> List3 { get; private set; }
        public List<D> List4 { get; private set; }
        public List<E> List5 { get; private set; }
        public List<F> List6 { get; private set; }
        public List<G> List7 { get; private set; }
        public List<H> List8 { get; private set; }
        public List<I> List9 { get; private set; }
        public List<J> List10 { get; private set; }
        public List<K> List11 { get; private set; }
        public List<L> List12 { get; private set; }
        public List<M> List13 { get; private set; }
        public List<N> List14 { get; private set; }
        /// <summary>
        /// Fourteen parameters, a to n, are assigned positionally.
        /// </summary>
        public ListTuple(List<A> a, List<B> b, List<C> c, List<D> d, List<E> e, List<F> f, List<G> g, List<H> h, List<I> i, List<J> j, List<K> k, List<L> l, List<M> m, List<N> n)
        {
            List1 = a;
            List2 = b;
            List3 = c;
            List4 = d;
            List5 = e;
            List6 = f;
            List7 = g;
            List8 = h;
            List9 = i;
            List10 = j;
            List11 = k;
            List12 = l;
            List13 = m;
            List14 = n;
        }
    }
    /// <summary>
    /// 15 为泛型创建类, 参考https://stackoverflow.com/questions/4195102/is-there-an-easy-way-to-return-a-tuple-from-a-c-sharp-function
    /// </summary>
    public class ListTuple<A, B, C, D, E, F, G, H, I, J, K, L, M, N, O>
    {
        /// <summary>
        /// Fifteen is the largest count of lists among the classes declared here.
        /// </summary>
        public List<A> List1 { get; private set; }
        public List<B> List2 { get; private set; }
        public List<C> List3 { get; private set; }
        public List<D> List4 { get; private set; }
        public List<E> List5 { get; private set; }
        public List<F> List6 { get; private set; }
        public List<G> List7 { get; private set; }
        public List<H> List8 { get; private set; }
        public List<I> List9 { get; private set; }
        public List<J> List10 { get; private set; }
        public List<K> List11 { get; private set; }
        public List<L> List12 { get; private set; }
        public List<M> List13 { get; private set; }
        public List<N> List14 { get; private set; }
        public List<O> List15 { get; private set; }
        /// <summary>
        /// As in every smaller class, the arguments go straight into List1 to List15 with no
        /// checks.
        /// </summary>
        public ListTuple(List<A> a, List<B> b, List<C> c, List<D> d, List<E> e, List<F> f, List<G> g, List<H> h, List<I> i, List<J> j, List<K> k, List<L> l, List<M> m, List<N> n, List<O> o)
        {
            List1 = a;
            List2 = b;
            List3 = c;
            List4 = d;
            List5 = e;
            List6 = f;
            List7 = g;
            List8 = h;
            List9 = i;
            List10 = j;
            List11 = k;
            List12 = l;
            List13 = m;
            List14 = n;
            // This is the last assignment. After it the object holds fifteen references and
            // exposes them only through getters.
            List15 = o;
        }
    }
}
