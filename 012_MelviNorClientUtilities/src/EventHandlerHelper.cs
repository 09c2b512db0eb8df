using System;

namespace MelviNor.Client.Utilities
{
    /// <summary>
    /// Provides extension methods for raising events.
    /// </summary>
    public static class EventHandlerHelper
    {
        /// <summary>
        /// Raises an event with the specified arguments.
        /// </summary>
        public static bool RaiseHandlableEvent<T>(this EventHandler<Handlable<T>> handler, object sender, Func<T> GetArgs)
        {
            // Wraps the produced value in a Handlable so the handlable overload can report whether
            // any subscriber handled it.
            return RaiseHandlableEvent<Handlable<T>>(handler, sender, () => new Handlable<T> { Args = GetArgs() });
        }

        /// <summary>
        /// Raises an event with the specified arguments.
        /// </summary>
        public static bool RaiseHandlableEvent<T>(this EventHandler<T> handler, object sender, Func<T> GetArgs) where T : HandlableEventArgs
        {
            if (handler != null)
            {
                // The args factory runs only when at least one subscriber exists, so building
                // arguments costs nothing otherwise.
                var arg = GetArgs();
                handler(sender, arg);
                // Handled reflects whatever the last subscriber left on the shared argument
                // object.
                return arg.Handled;
            }

            // With no subscribers the event counts as not handled.
            return false;
        }

        /// <summary>
        /// Raises an event with the specified arguments.
        /// </summary>
        public static void RaiseEvent<T>(this EventHandler<T> handler, object sender, T args)
        {
            // The value is captured in a lambda so both overloads share one null check.
            RaiseEvent<T>(handler, sender, () => args);
        }

        /// <summary>
        /// Raises an event with the specified arguments.
        /// </summary>
        public static void RaiseEvent<T>(this EventHandler<T> handler, object sender, Func<T> GetArgs)
        {
            if (handler != null)
            {
                handler(sender, GetArgs());
            }
        }

        /// <summary>
        /// Raises an event with <see cref="EventArgs.Empty"/>.
        /// </summary>
        public static void RaiseEvent(this EventHandler handler, object sender)
        {
            if (handler != null)
            {
                handler(sender, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Invoking through this extension lets callers pass a null action without checking it
        /// first.
        /// </summary>
        public static void Callback(this Action action)
        {
            if (action != null)
                action();
        }

        /// <summary>
        /// The parameter factory is evaluated only when the action is non-null.
        /// </summary>
        public static void Callback<T>(this Action<T> action, Func<T> GetP1)
        {
            if (action != null)
                action(GetP1());
        }

        public static void Callback<T1, T2>(this Action<T1, T2> action, Func<T1> GetP1, Func<T2> GetP2)
        {
            // GetP1 runs before GetP2, following C# left-to-right argument evaluation.
            if (action != null)
                action(GetP1(), GetP2());
        }
    }
}
