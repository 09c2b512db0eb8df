/*
 * Raises an event only when it has subscribers, so callers need no null check.
 */
using System;

namespace MelviNor.Utilities
{
	public static class EventHandlerHelper
	{
		public static void Raise<T>(this EventHandler<T> handler, object sender, Func<T> GetArgs)
			where T : EventArgs
		{
			if (handler != null)
			{
				// GetArgs runs only when a handler exists, so no arguments are built otherwise.
				handler(sender, GetArgs());
			}
		}

		public static void Raise(this EventHandler handler, object sender)
		{
			if (handler != null)
			{
				handler(sender, EventArgs.Empty);
			}
		}
	}
}
