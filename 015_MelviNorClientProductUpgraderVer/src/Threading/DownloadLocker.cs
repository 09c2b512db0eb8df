/*
 * Runs a start action and then blocks the calling thread until a given EventHandler fires; one
 * shared lock lets only one such wait in the process run at a time.
 */
using System;
using System.Threading;

namespace MelviNor.Client.ProductUpgrader.VersionUpgrader.Threading
{
    internal static class DownloadLocker
    {
        private static readonly object _locker = new object();

        /// <summary>
        /// Starts the work once the watchdog is subscribed, then blocks until the handler is
        /// invoked.
        /// </summary>
        internal static void WaitForCompletion(ref EventHandler eventhandler, Action start)
        {
            lock (_locker)
            {

                // Created unsignalled; if the handler fires while start() is still running, the
                // event stays set and WaitOne returns at once.
                AutoResetEvent waitHandle = new AutoResetEvent(false);

                EventHandler watchdog = (object lock_sender, EventArgs lock_e) =>
                {
                    waitHandle.Set();
                };

                eventhandler += watchdog;
                start();
                try
                {
                    // An interrupt ends the wait early and is swallowed, so the method returns
                    // normally without the handler having fired.
                    waitHandle.WaitOne();
                }
                catch (ThreadInterruptedException)
                {
                }

                if (eventhandler != null)
                {
                    eventhandler -= watchdog;
                }

            }
        }
    }
}
