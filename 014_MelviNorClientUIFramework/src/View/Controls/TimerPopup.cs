using System;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace MelviNor.Client.UIFramework.View.Controls
{
    /// <summary>
    /// Popup that closes itself five seconds after each opening.
    /// </summary>
    public class TimerPopup : Popup
    {
        private DispatcherTimer timer = new DispatcherTimer();

        protected override void OnOpened(EventArgs e)
        {
            // Store timeout value
            timer.Interval = TimeSpan.FromSeconds(5);
            // Subscribed on every open; OnClosed and the tick both unsubscribe, so handlers do not
            // pile up across openings.
            timer.Tick += TimerTick;
            timer.Start();
            base.OnOpened(e);
        }

        /// <summary>
        /// take care of releasing and stopping the timer
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            timer.Tick -= TimerTick;
            timer.Stop();

            base.OnClosed(e);
        }

        /// <summary>
        /// Handles our Timer.Tick Event.
        /// </summary>
        private void TimerTick(object sender, EventArgs e)
        {
            //Close our Popup.
            ClosePopup();

            //Free the event and stop the timer.
            timer.Tick -= TimerTick;
            timer.Stop();
        }

        private void ClosePopup()
        {
            // Setting IsOpen must happen on the popup's own dispatcher thread, so other threads
            // marshal the call.
            if (this.Dispatcher.CheckAccess())
            {
                IsOpen = false;
            }
            else
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(ClosePopup));
        }
    }
}
