/*
 * Builds nullable DateTimes from tick counts and relabels dates as UTC, passing null through
 * unchanged.
 */
using System;

namespace MelviNor.Utilities
{
	public class DateTimeConverter
	{
		public DateTime? ToNullableDate(long? ticks, DateTimeKind kind = DateTimeKind.Utc)
		{
			if (!ticks.HasValue)
			{
				return null;
			}

			return new DateTime(ticks.Value, kind);
		}

		public DateTime ToUtcDate(DateTime date)
		{
			// Only the Kind changes and the ticks are kept, so a local time is not shifted.
			return DateTime.SpecifyKind(date, DateTimeKind.Utc);
		}

		public DateTime? ToUtcDate(DateTime? date)
		{
			if (!date.HasValue)
			{
				return null;
			}

			return this.ToUtcDate(date.Value);
		}
	}
}
