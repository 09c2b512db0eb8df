/*
 * Holds the outcome of one awaited reply. trigger stores a return value and raises TaskCompleted.
 * An optional timer calls trigger with a TimeoutException if the timeout, in milliseconds, runs
 * out first.
 */
using System;
using System.Timers;

namespace NamedPipes.Message_objects
{
    internal class Answer
    {

        internal EventHandler TaskCompleted;

        internal object retval
        {
            get;
            private set;
        }

        internal string messageid
        {
            get;
            private set;
        }

        private void timeoutevent(object source, ElapsedEventArgs e)
        {
            // The timer is turned off before triggering because a System.Timers.Timer repeats by
            // default.
            timertimeout.Enabled = false;
            trigger(new TimeoutException());
        }

        private Answer() { }

        internal Answer(int timeout, string messageid)
        {
            this.messageid = messageid;
            // A negative timeout creates no timer, so only an explicit trigger call completes the
            // answer.
            if (timeout >-1)
            { //Setup timeout
                timertimeout = new System.Timers.Timer();
                timertimeout.Elapsed += new ElapsedEventHandler(timeoutevent);
                timertimeout.Interval = timeout;
                timertimeout.Enabled = true;
            }
        }

        private System.Timers.Timer timertimeout;
          
        internal void trigger(object retval)
        {
            //Pass returnedval object to answer and trigger eventhandler. 
            if (timertimeout != null) timertimeout.Enabled = false;
            this.retval = retval;
            // Handlers read the result from retval on the sender, which may be a TimeoutException.
            TaskCompleted(this, new EventArgs());
        }
    }
}
