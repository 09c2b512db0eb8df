/*
 * Carries one value of any type as event data, and Value can be set only by the constructor.
 */
using System;

namespace MelviNor.Utilities
{
	public class EventArgs<T> : EventArgs
	{
		public T Value { get; private set; }

		public EventArgs(T value)
		{
			this.Value = value;
		}
	}
}
