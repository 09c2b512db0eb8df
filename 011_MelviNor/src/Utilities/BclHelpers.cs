/*
 * Converts Guids, DateTimes and TimeSpans to and from the Bcl message types, where a Guid is two
 * 64-bit halves and a time value is an offset plus a unit scale. The Guid writers split the
 * 16-byte array into lo and hi, and GetSystemGuid and GetBclGuidOfBytes reassemble it in the same
 * order, so the pairs round-trip. The time writers pick a scale and an offset. The two private
 * ReadTimeSpanTicks overloads turn a scale and offset back into ticks, and GetSystemDateTime adds
 * those ticks to EpochOrigin, with MINMAX sentinels mapped to the MinValue and MaxValue ends.
 */
using System;
using Bcl = ProtoBuf.Message.bcl;

namespace MelviNor.Utilities
{
    /// <summary>
    ///   Utilities for converting between .NET data and the well-known types defined in bcl.proto
    /// </summary>
	public static class BclHelpers
    {
        /// <summary>
        ///   Converts a .net string to a Bcl.Guid
        /// </summary>
        public static Bcl.Guid ToBclGuid(this string stringGuid)
        {
            Guid netGuid;
            // A null or unparsable string falls through to Guid.Empty instead of failing, so the
            // result cannot be told apart from a real empty Guid.
            if (Guid.TryParse(stringGuid, out netGuid))
            {
                return GetBclGuid(netGuid);
            }
            return GetBclGuid(Guid.Empty);
        }

        /// <summary>
        ///   Converts a .net Guid to a Bcl.Guid
        /// </summary>
        public static Bcl.Guid GetBclGuid(this Guid value)
        {
            var bclGuid = new Bcl.Guid();
            try
            {
                // ToByteArray yields 16 bytes. Bytes 0-7 become lo and bytes 8-15 become hi, read
                // by BitConverter in the machine's byte order, and the ulong cast keeps the bit
                // pattern even when the signed value is negative.
                var byteInput = value.ToByteArray();
                bclGuid.lo = (ulong)BitConverter.ToInt64(byteInput, 0);
                bclGuid.hi = (ulong)BitConverter.ToInt64(byteInput, 8);
            }
            catch
            {
                // Any exception yields null rather than a half-filled Guid.
                bclGuid = null;
            }

            return bclGuid;
        }


        /// <summary>
        /// Both halves must match. Neither argument is null-checked, so both must be non-null.
        /// </summary>
        public static bool BclGuidsCompare(Bcl.Guid value1, Bcl.Guid value2)
        {
            return value1.hi == value2.hi && value1.lo == value2.lo;
        }

        /// <summary>
        ///   Converts a Bcl.Guid to .Net Guid
        /// </summary>
        public static Guid GetSystemGuid(this Bcl.Guid value)
        {
            Guid netGuid = Guid.Empty;
            try
            {
                if (value != null)
                {
                    // BitConverter.GetBytes on a ulong gives 8 bytes, so lo fills bytes 0-7 and hi
                    // fills bytes 8-15. This mirrors the split in GetBclGuid, so a Guid survives
                    // the round trip.
                    var low = BitConverter.GetBytes(value.lo);
                    var hi = BitConverter.GetBytes(value.hi);
                    var guidBytes = new byte[16];
                    var i = 0;
                    foreach (var b in low)
                    {
                        guidBytes[i] = b;
                        i++;
                    }

                    foreach (var b in hi)
                    {
                        guidBytes[i] = b;
                        i++;
                    }

                    netGuid = new Guid(guidBytes);
                }
                else
                {
                    netGuid = Guid.Empty;
                }
            }
            catch
            {
                netGuid = Guid.Empty;
            }

            return netGuid;
        }

        /// <summary>
        /// Its Kind is Unspecified, so results of GetSystemDateTime carry the Unspecified kind, and
        /// the subtraction in GetTimeSpan ignores the input's Kind.
        /// </summary>
        internal static readonly DateTime EpochOrigin = new DateTime(
            1970, 1, 1, 0, 0, 0, 0);

        public static Bcl.DateTime GetBclDateTime(this DateTime value)
        {
            // Stores milliseconds since 1970 and drops sub-millisecond ticks. For example,
            // 1970-01-01 00:00:01.2345 is 12,345,000 ticks and is stored as offset 1234.
            return WriteTimeSpanMilliseconds(GetTimeSpan(value));
        }

        public static Bcl.DateTime GetBclDateTimeMinutes(this DateTime value)
        {
            // Integer division truncates toward zero. 01:30:45 after the epoch becomes offset 90.
            // 90 seconds before the epoch (-900,000,000 ticks) becomes -1, a minute that lies
            // after the original time.
            return WriteTimeSpanMinutes(GetTimeSpan(value));
        }

        public static Bcl.DateTime GetBclDateTimeMinutes(this DateTime? value)
        {
            // A missing date stays null instead of becoming the epoch.
            if(!value.HasValue)
            {
                return null;
            }

            return WriteTimeSpanMinutes(GetTimeSpan(value.Value));
        }

        private static TimeSpan GetTimeSpan(DateTime value)
        {
            return value - EpochOrigin;
        }


        public static DateTime GetSystemDateTime(this Bcl.DateTime value)
        {
            long ticks = ReadTimeSpanTicks(value);
            // The sentinels from a MINMAX scale become the DateTime extremes directly, because
            // adding long.MinValue or long.MaxValue ticks to the epoch would be out of range.
            if (ticks == long.MinValue) return DateTime.MinValue;
            if (ticks == long.MaxValue) return DateTime.MaxValue;

            // Any other tick count is taken as relative to EpochOrigin. AddTicks throws
            // ArgumentOutOfRangeException if the sum falls outside DateTime's range.
            return EpochOrigin.AddTicks(ticks);
        }




        /// <summary>
        ///   Converts a System.Timespan to its Bcl.TimeSpan
        /// </summary>
        /// <param name="timeSpan">The original System.Timespan object.</param>
        /// <returns></returns>
        public static Bcl.TimeSpan GetBclTimeSpan(this TimeSpan timeSpan)
        {
            Bcl.TimeSpan bclTimeSpan = new Bcl.TimeSpan();
            Bcl.TimeSpan.TimeSpanScale scale;
            // Picks the coarsest unit that divides the ticks exactly, testing days first. For
            // example, 90 minutes is 54,000,000,000 ticks, which is not a whole number of days or
            // hours, so it is stored as MINUTES with offset 90.
            long ticks = timeSpan.Ticks;

            if (timeSpan == TimeSpan.MaxValue)
            {
                // MaxValue and MinValue cannot be scaled, so they are flagged with MINMAX and
                // offset 1 or -1, which ReadTimeSpanTicks maps back to the long extremes.
                ticks = 1;
                scale = Bcl.TimeSpan.TimeSpanScale.MINMAX;
            }
            else if (timeSpan == TimeSpan.MinValue)
            {
                ticks = -1;

                scale = Bcl.TimeSpan.TimeSpanScale.MINMAX;
            }
            else if (ticks % TimeSpan.TicksPerDay == 0)
            {
                scale = Bcl.TimeSpan.TimeSpanScale.DAYS;
                ticks /= TimeSpan.TicksPerDay;
            }
            else if (ticks % TimeSpan.TicksPerHour == 0)
            {
                scale = Bcl.TimeSpan.TimeSpanScale.HOURS;
                ticks /= TimeSpan.TicksPerHour;
            }
            else if (ticks % TimeSpan.TicksPerMinute == 0)
            {
                scale = Bcl.TimeSpan.TimeSpanScale.MINUTES;
                ticks /= TimeSpan.TicksPerMinute;
            }
            else if (ticks % TimeSpan.TicksPerSecond == 0)
            {
                scale = Bcl.TimeSpan.TimeSpanScale.SECONDS;
                ticks /= TimeSpan.TicksPerSecond;
            }
            else if (ticks % TimeSpan.TicksPerMillisecond == 0)
            {
                scale = Bcl.TimeSpan.TimeSpanScale.MILLISECONDS;
                ticks /= TimeSpan.TicksPerMillisecond;
            }
            else
            {
                scale = Bcl.TimeSpan.TimeSpanScale.TICKS;
            }


            // A zero offset and the DAYS scale are never assigned, so the new instance keeps its
            // own values for them. A zero TimeSpan divides evenly by a day, so it sets neither
            // field.
            if (ticks != 0)
            {
                bclTimeSpan.offset = ticks;
            }

            if (scale != Bcl.TimeSpan.TimeSpanScale.DAYS)
            {
                bclTimeSpan.scale = scale;
            }

            return bclTimeSpan;
        }



        /// <summary>
        ///   Converts a Bcl.TimeSpan to its System.Timespan equivalent.
        /// </summary>
        /// <param name="value">The Bcl.TimeSpan value we are converting.</param>
        /// <returns></returns>
        public static TimeSpan GetSystemTimeSpan(this Bcl.TimeSpan value)
        {
            // MINMAX sentinels come back as the TimeSpan extremes, and any other result is used
            // directly as a tick count.
            long ticks = ReadTimeSpanTicks(value);
            if (ticks == long.MinValue) return TimeSpan.MinValue;
            if (ticks == long.MaxValue) return TimeSpan.MaxValue;

            return TimeSpan.FromTicks(ticks);
        }

        /// <summary>
        ///   Writes a System.Timespan to its Bcl.Datetime
        /// </summary>
        /// <param name="timeSpan">The System.Timepsan we are converting.</param>
        /// <returns></returns>
        public static Bcl.DateTime WriteTimeSpan(this TimeSpan timeSpan)
        {
            // Uses the same unit selection as GetBclTimeSpan but writes into a Bcl.DateTime, whose
            // offset GetSystemDateTime later reads as time after EpochOrigin.
            Bcl.DateTime.TimeSpanScale scale;
            long ticks = timeSpan.Ticks;

            if (timeSpan == TimeSpan.MaxValue)
            {
                ticks = 1;
                scale = Bcl.DateTime.TimeSpanScale.MINMAX;
            }
            else if (timeSpan == TimeSpan.MinValue)
            {
                ticks = -1;

                scale = Bcl.DateTime.TimeSpanScale.MINMAX;
            }
            else if (ticks % TimeSpan.TicksPerDay == 0)
            {
                scale = Bcl.DateTime.TimeSpanScale.DAYS;
                ticks /= TimeSpan.TicksPerDay;
            }
            else if (ticks % TimeSpan.TicksPerHour == 0)
            {
                scale = Bcl.DateTime.TimeSpanScale.HOURS;
                ticks /= TimeSpan.TicksPerHour;
            }
            else if (ticks % TimeSpan.TicksPerMinute == 0)
            {
                scale = Bcl.DateTime.TimeSpanScale.MINUTES;
                ticks /= TimeSpan.TicksPerMinute;
            }
            else if (ticks % TimeSpan.TicksPerSecond == 0)
            {
                scale = Bcl.DateTime.TimeSpanScale.SECONDS;
                ticks /= TimeSpan.TicksPerSecond;
            }
            else if (ticks % TimeSpan.TicksPerMillisecond == 0)
            {
                scale = Bcl.DateTime.TimeSpanScale.MILLISECONDS;
                ticks /= TimeSpan.TicksPerMillisecond;
            }
            else
            {
                scale = Bcl.DateTime.TimeSpanScale.TICKS;
            }

            var bclDatetime = new Bcl.DateTime();

            if (ticks != 0)
            {
                bclDatetime.offset = ticks;
            }

            if (scale != Bcl.DateTime.TimeSpanScale.DAYS)
            {
                bclDatetime.scale = scale;
            }

            return bclDatetime;
        }

        /// <summary>
        ///   Writes a TimeSpan to its Wrapped equivalent.
        /// </summary>
        /// <param name="timeSpan">The TimeSpan we are converting.</param>
        /// <returns></returns>
        public static Bcl.DateTime WriteTimeSpanMilliseconds(this TimeSpan timeSpan)
        {
            // Always writes MILLISECONDS, even for a zero offset, and truncates sub-millisecond
            // ticks. TimeSpan.MaxValue and MinValue get no MINMAX sentinel here.
            return new Bcl.DateTime
            {
                scale = Bcl.DateTime.TimeSpanScale.MILLISECONDS,
                offset = timeSpan.Ticks / TimeSpan.TicksPerMillisecond
            };
        }

        public static Bcl.DateTime WriteTimeSpanMinutes(this TimeSpan timeSpan)
        {
            // Works like WriteTimeSpanMilliseconds but in whole minutes, so seconds and smaller
            // units are dropped; 2.5 minutes gives offset 2.
            return new Bcl.DateTime
            {
                scale = Bcl.DateTime.TimeSpanScale.MINUTES,
                offset = timeSpan.Ticks / TimeSpan.TicksPerMinute
            };
        }

        private static long ReadTimeSpanTicks(this Bcl.DateTime bclDateTime)
        {
            Bcl.DateTime.TimeSpanScale scale = Bcl.DateTime.TimeSpanScale.DAYS;
            long offset = 0;

            // The initial values above are overwritten at once, so bclDateTime must be non-null.
            scale = bclDateTime.scale;
            offset = bclDateTime.offset;

            // Multiplies the offset by the ticks per unit; for example, HOURS with offset 3 gives
            // 108,000,000,000 ticks.
            switch (scale)
            {
                case Bcl.DateTime.TimeSpanScale.DAYS:
                    return offset * TimeSpan.TicksPerDay;
                case Bcl.DateTime.TimeSpanScale.HOURS:
                    return offset * TimeSpan.TicksPerHour;
                case Bcl.DateTime.TimeSpanScale.MINUTES:
                    return offset * TimeSpan.TicksPerMinute;
                case Bcl.DateTime.TimeSpanScale.SECONDS:
                    return offset * TimeSpan.TicksPerSecond;
                case Bcl.DateTime.TimeSpanScale.MILLISECONDS:
                    return offset * TimeSpan.TicksPerMillisecond;
                case Bcl.DateTime.TimeSpanScale.TICKS:
                    return offset;
                case Bcl.DateTime.TimeSpanScale.MINMAX:
                    // Only offsets 1 and -1 are sentinels. Any other MINMAX offset, and any scale
                    // not listed, reads as zero ticks, which means the epoch or an empty span to
                    // the callers.
                    switch (offset)
                    {
                        case 1:
                            return long.MaxValue;
                        case -1:
                            return long.MinValue;
                        default:
                            return 0;
                    }
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Mirrors the Bcl.DateTime overload for Bcl.TimeSpan, with the same scale multipliers and
        /// the same MINMAX sentinels.
        /// </summary>
        private static long ReadTimeSpanTicks(this Bcl.TimeSpan bclTimeSpan)
        {
            Bcl.TimeSpan.TimeSpanScale scale = Bcl.TimeSpan.TimeSpanScale.DAYS;
            long offset = 0;

            scale = bclTimeSpan.scale;
            offset = bclTimeSpan.offset;

            switch (scale)
            {
                case Bcl.TimeSpan.TimeSpanScale.DAYS:
                    return offset * TimeSpan.TicksPerDay;
                case Bcl.TimeSpan.TimeSpanScale.HOURS:
                    return offset * TimeSpan.TicksPerHour;
                case Bcl.TimeSpan.TimeSpanScale.MINUTES:
                    return offset * TimeSpan.TicksPerMinute;
                case Bcl.TimeSpan.TimeSpanScale.SECONDS:
                    return offset * TimeSpan.TicksPerSecond;
                case Bcl.TimeSpan.TimeSpanScale.MILLISECONDS:
                    return offset * TimeSpan.TicksPerMillisecond;
                case Bcl.TimeSpan.TimeSpanScale.TICKS:
                    return offset;
                case Bcl.TimeSpan.TimeSpanScale.MINMAX:
                    switch (offset)
                    {
                        case 1:
                            return long.MaxValue;
                        case -1:
                            return long.MinValue;
                        default:
                            return 0;
                    }
                default:
                    return 0;
            }
        }

        public static byte[] GetBytesOfBclGuid(this Bcl.Guid value)
        {
            var returnValue = new byte[16];
            try
            {
                if (value != null)
                {
                    // Goes through GetSystemGuid, so the bytes are lo's 8 bytes followed by hi's 8
                    // bytes, the same layout GetBclGuidOfBytes reads back. The 16-byte array
                    // allocated above is replaced on every path.
                    returnValue = value.GetSystemGuid().ToByteArray();
                }
                else
                {
                    // A null input yields null, not an empty array.
                    returnValue = null;
                }
            }
            catch
            {
                returnValue = null;
            }

            return returnValue;
        }

        public static Bcl.Guid GetBclGuidOfBytes(this byte[] value)
        {
            var bclGuid = new Bcl.Guid();
            try
            {
                if (value != null)
                {
                    // Reads bytes 0-7 into lo and bytes 8-15 into hi, and ignores any bytes past
                    // 16. An array shorter than 16 bytes makes BitConverter throw, which the catch
                    // turns into null.
                    bclGuid.lo = (ulong)BitConverter.ToInt64(value, 0);
                    bclGuid.hi = (ulong)BitConverter.ToInt64(value, 8);
                }
                else
                {
                    bclGuid = null;
                }
            }
            catch
            {
                bclGuid = null;
            }

            return bclGuid;
        }
    }
}
