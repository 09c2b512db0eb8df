/*
 * Truncates a DateTime to whole seconds and keeps its Kind; 12:00:05.987 becomes 12:00:05.
 */
using System;

namespace MelviNor.Utilities
{
	public static class DateTimeExtensions
	{
		public static DateTime RemoveMilliseconds(this DateTime dt)
		{
			var longTicks = dt.Ticks;
			return new DateTime(longTicks - (longTicks % TimeSpan.TicksPerSecond), dt.Kind);
		}
	}
}
