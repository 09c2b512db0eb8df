using System;

namespace MelviNor.Client.Utilities
{
    /// <summary>
    /// Event arguments that a subscriber can mark as handled, so the raiser (and later
    /// subscribers) know the event was taken care of.
    /// </summary>
    public class HandlableEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    /// <summary>
    /// Handlable event arguments carrying a value.
    /// </summary>
    public class Handlable<T> : HandlableEventArgs
    {
        public T Args { get; set; }
    }
}
