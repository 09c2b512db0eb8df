/*
 * A lock-guarded stack of reusable objects that builds a new one with the parameterless
 * constructor when it is empty, plus one process-wide pool of SocketAsyncEventArgs shared by all
 * tunnels.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;

namespace MelviNor.Client.NetworkFramework.Sockets
{
    public class Pool<T> : Stack<T>
    {
        private object lockObject = new object();

        /// <summary>
        /// new hides the Stack&lt;T&gt; members, so calls made through a Stack&lt;T&gt; reference
        /// bypass the lock and the empty-case creation.
        /// </summary>
        public new T Pop()
        {
            lock (lockObject)
            {
                if (base.Count == 0)
                {
                    return (T)Activator.CreateInstance(typeof(T));
                }
                else
                {
                    return base.Pop();
                }
            }
        }

        public new void Push(T item)
        {
            lock (lockObject)
            {
                base.Push(item);
            }
        }
    }

    public class SocketAsyncEventArgsPool : Pool<SocketAsyncEventArgs>
    {
        private static SocketAsyncEventArgsPool instance = null;
        private static object staticLock = new object();

        public static SocketAsyncEventArgsPool GetInstance()
        {
            lock (staticLock) {
                // Lazy creation under a lock gives concurrent first callers the same instance.
                if (instance == null)
                {
                    instance = new SocketAsyncEventArgsPool();
                }
                return instance;
            }
        }

        private SocketAsyncEventArgsPool()
        {

        }
    }
}
