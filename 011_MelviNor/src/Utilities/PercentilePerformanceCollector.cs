using System;
using System.Collections.Generic;
using System.Linq;

namespace MelviNor.Utilities
{
    /// <summary>
    /// Specializes the general collector to store the times for Percentile drill-down.
    /// Use for messages that are frequently processed and taking long to process but they're not taking too long.
    /// </summary>
    public class PercentilePerformanceCollector : PerformanceCollector
    {
        /// <summary>
        /// Keyed by duration, so repeated identical times are stored only once and percentiles are
        /// computed over distinct values.
        /// </summary>
        private SortedList<TimeSpan, TimeSpan> data = new SortedList<TimeSpan, TimeSpan>();
        private object lockObj = new object();

        public TimeSpan Percentile95
        {
            get
            {
                return GetPercentile(0.95);
            }
        }

        public TimeSpan Percentile99
        {
            get
            {
                return GetPercentile(0.99);
            }
        }

        public TimeSpan GetPercentile(double percentile)
        {
            lock (lockObj)
            {
                if (data.Count == 0)
                {
                    return default(TimeSpan);
                }

                // Index is count times fraction truncated; with 10 samples, 0.95 gives index 9,
                // the largest. A fraction of 1.0 or more throws.
                return data.ElementAt((int)(data.Count * percentile)).Key;
            }
        }

        public override void AddTime(TimeSpan time)
        {
            // Base statistics and the sorted list are updated under one lock so readers see them
            // in step.
            lock (lockObj)
            {
                base.AddTime(time);
                data[time] = time;
            }
        }

        public override string ToString()
        {
            return string.Format("{0}, Percentile95 {1}, Percentile99 {2}", base.ToString(), Percentile95, Percentile99);
        }
    }
}
