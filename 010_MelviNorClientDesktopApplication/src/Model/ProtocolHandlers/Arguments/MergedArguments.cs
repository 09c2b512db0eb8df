/*
 * Holds at most one pending argument set for ProtocolHandler and merges bursts of bulk launches
 * into it. Add stores or merges incoming arguments, and every bulk arrival restarts a 7000 ms
 * one-shot timer. When no further bulk arrival restarts it in time, the timer calls
 * ComputeQueue(true) on the handler last passed to SetHandler. ProtocolHandler reads
 * SavedArgsToMerge, dispatches it, and calls SetConsumed to clear the slot once an event handler
 * accepts it.
 */
using System;
using System.Reflection;
using System.Threading;
using log4net;

namespace MelviNor.Client.Desktop.Application.Model.ProtocolHandlers.Arguments
{
    class MergedArguments
    {
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Null when nothing waits; replaced or merged by Add and cleared by SetConsumed.
        /// </summary>
        private ProgramArguments savedargstomerge;

        bool hastimedout;
        MergeTimer timeout;

        internal ProgramArguments SavedArgsToMerge { get { return savedargstomerge; } }

        internal bool HasTimedOut { get { return hastimedout; } }

        internal MergedArguments()
        {
            timeout = new MergeTimer();
        }

        /// <summary>
        /// Static because MergeTimer holds no reference to its outer object and reaches the handler
        /// only through this field.
        /// </summary>
        internal static ProtocolHandler _handler;

        internal void SetHandler(ProtocolHandler handler)
        {
            _handler = handler;
        }

        internal void SetTimedOut()
        {
            hastimedout = true;
        }

        internal void SetConsumed()
        {
            savedargstomerge = null;
            hastimedout = false;
        }

        void SetArguments(ProgramArguments toSet)
        {
            savedargstomerge = toSet;
            hastimedout = false;
        }

        /// <summary>
        /// Bulk arguments with the same action as a saved, not yet timed-out set are merged into it
        /// (BULK:1). A different action (BULK:2) or no live set (BULK:3) replaces it. Example: bulk
        /// uploadfiles, uploadfiles, then a bulk newmeeting in one burst leave only the newmeeting
        /// set.
        /// </summary>
        internal void Add(ProgramArguments toAdd)
        {
            if (toAdd.IsBulk)
            {
                if (savedargstomerge != null && !hastimedout)
                {
                    if (savedargstomerge.Action.Action == toAdd.Action.Action)
                    {
                        logger.Info("BULK:1");
                        savedargstomerge.MergeFiles(toAdd);
                        savedargstomerge.MergeDescription(toAdd);
                    }
                    else
                    {
                        logger.Info("BULK:2");
                        SetArguments(toAdd);
                    }
                }
                else
                {
                    logger.Info("BULK:3");
                    SetArguments(toAdd);
                }

                //restart timer
                lock (timeout)
                {
                    timeout.Start();
                }

            }
            else if (toAdd.Action.Action != ActionParam.ActionType.Unknown)
            {
                // A known non-bulk action replaces the saved set without touching the timer.
                SetArguments(toAdd);
            }
        }

        class MergeTimer
        {
            object timerlock = new object();
            private const int BURST_TIMEOUT_VALIDATION = 7000; // ms

            private System.Threading.Timer _timer;
            private bool _requestStop = false;

            void OnTimerElapsed(object data)
            {
                lock (timerlock)
                {
                    // Timer callbacks run on thread-pool threads, and a thread name can be set
                    // only once, hence the null check.
                    if (Thread.CurrentThread.Name == null)
                    {
                        Thread.CurrentThread.Name = "TIMERQUEUE_PROTOCOLHANDLER";
                    }

                    if (!_requestStop)
                    {
                        MergedArguments._handler.ComputeQueue(true);
                        Stop();
                    }
                    // Disposed on every expiry, so each timer fires at most once.
                    _timer.Dispose();
                }
            }

            internal void Stop()
            {

                lock (timerlock)
                {
                    _requestStop = true;
                }
            }

            internal void Start()
            {
                lock (timerlock)
                {
                    _requestStop = false;
                    try
                    {
                        if (_timer != null)
                            _timer.Change(BURST_TIMEOUT_VALIDATION, BURST_TIMEOUT_VALIDATION);
                        else
                            _timer = new System.Threading.Timer(new TimerCallback(OnTimerElapsed), null, BURST_TIMEOUT_VALIDATION, Timeout.Infinite);
                    }
                    catch
                    {
                        // Change on a disposed timer throws ObjectDisposedException, so after an
                        // expiry a new one-shot timer is created here.
                        _timer = new System.Threading.Timer(new TimerCallback(OnTimerElapsed), null, BURST_TIMEOUT_VALIDATION, Timeout.Infinite);
                    }
                }
            }
        }
    }
}
