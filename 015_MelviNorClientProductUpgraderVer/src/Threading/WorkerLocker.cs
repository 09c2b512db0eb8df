using System;
using System.Threading;

namespace MelviNor.Client.ProductUpgrader.VersionUpgrader.Threading
{
    /// <summary>
    /// This class locks facade thread to accomplish a purpose:
    /// For some steps like initalizing or downloading request,
    /// this is necessary because if there is not a handler at worker thread,
    /// the facade thread must wait for the result and continue its execution
    /// after the callback trigger already attached.
    /// 
    /// It is packaged as a separate class to limit the access to
    /// WaitHandle args that will be used with or without a event handler
    /// execution usage.
    /// </summary>
    internal static class WorkerLocker
    {
        /// <summary>
        /// Dedicated object used for locking purposes
        /// because the purpose of method is generalizing the functionality,
        /// so other critical objects must not be used for internal process
        /// flow interruption.
        /// </summary>
        static readonly object _locker = new object();

        /// <summary>
        /// Synchronize multi-thread work with worker thread backbone.
        /// </summary>
        /// <param name="facadeeventhandler">
        /// Referenced handler value at worker thread caller member
        /// that will be registered up to Locker end.
        /// </param>
        /// <param name="trigger">
        /// Callback trigger at worker thread caller member
        /// with their actions that will be registered up to Locker end.
        /// </param>
        internal static void WaitForAuthorization(ref EventHandler facadeeventhandler, Action trigger)
        {
            // The static lock lets only one wait run at a time, so a second caller blocks until
            // the first one's event fires. The wait has no timeout. If the event is never raised,
            // this thread keeps waiting and holds the lock. A thread interrupt ends the wait and
            // the handler is still removed.
            lock (_locker)
            {
                // Instantiate a synchronization object to synchronize multi-thread work
                AutoResetEvent waitHandle = new AutoResetEvent(false);

                // Attach an event handler from worker request module
                // alongside any handler that is already attached
                EventHandler atlockerclosure = (lock_sender, lock_e) =>
                {
                    // Unlock the waitHandle, released and continue lock executions
                    waitHandle.Set();
                };
                // The handler is attached to the caller's own field through ref, and before
                // trigger runs, so an event raised during trigger still releases the wait.
                // AutoResetEvent keeps a signal set before WaitOne is reached.
                facadeeventhandler += atlockerclosure;

                // Run trigger handler from worker request
                trigger();

                // By default, it is set to Infinite Timeout
                try
                {
                    // Wait until waitHandler call trigger
                    waitHandle.WaitOne();
                }
                catch (ThreadInterruptedException)
                {
                }

                // Unregister handler
                if (facadeeventhandler != null)
                    facadeeventhandler -= atlockerclosure;
            }
        }
    }
}
