using System;
using System.Threading;

namespace MelviNor.Client.ProductUpgrader.VersionUpgrader.Threading
{
    internal static class WorkerLockerAutoCancel
    {
        private static readonly object _locker = new object();

        internal static void WaitForAuthorization(ref EventHandler facadeeventhandler, Action trigger)
        {
            lock (_locker)
            {

                AutoResetEvent waitHandle = new AutoResetEvent(false);

                EventHandler downloadhandler = (object lock_sender, EventArgs lock_e) =>
                {
                    waitHandle.Set();
                };

                if (facadeeventhandler != null)
                {
                    facadeeventhandler -= downloadhandler;
                    // Assigning null drops every handler subscribed earlier, so an earlier
                    // waiter's handler is no longer reached through this delegate.
                    facadeeventhandler = null;
                }


                if (facadeeventhandler == null)
                {
                    facadeeventhandler += downloadhandler;
                }

                // trigger runs only after the subscription, so a signal raised while trigger is
                // running is not lost.
                trigger();

                try
                {
                    waitHandle.WaitOne();
                }
                catch (ThreadInterruptedException)
                {
                }

                // Clearing to null also discards any handler another thread added to this delegate
                // while this one waited.
                if (facadeeventhandler != null)
                {
                    facadeeventhandler -= downloadhandler;
                    facadeeventhandler = null;
                }

            }
        }
    }
}
