using System;

namespace MelviNor.Utilities
{
    /// <summary>
    /// Collects statistical information about the time needed for processing something.
    /// Should be used when a lot of samples are expected.
    /// Percentile messages shouldn't be used when there are a lot of samples that take long time
    /// e.g. because they will require a lot of memory (which isn't available on mobile devices).
    /// </summary>
    public class PerformanceCollector : IPerformanceCollector
    {
        /// <summary>
        /// This lock is separate from the derived class's lock; the derived class takes its own
        /// lock before calling into this one.
        /// </summary>
        private object lockObj = new object();

        /// <summary>
        /// Number of values added
        /// </summary>
        public int Count { get; private set; }

        /// <summary>
        /// Average time required.
        /// </summary>
        public TimeSpan Average { get; private set; }

        /// <summary>
        /// The smallest time.
        /// </summary>
        public TimeSpan Min { get; set; }

        /// <summary>
        /// The longest time.
        /// </summary>
        public TimeSpan Max { get; set; }

        /// <summary>
        /// Adds a time measurement to the collector.
        /// Updates the average, min and max.
        /// </summary>
        public virtual void AddTime(TimeSpan time)
        {
            lock (lockObj)
            {
                // Running mean without storing samples; for example, average 10 ms over 2 samples
                // plus 40 ms gives (20+40)/3 = 20 ms.
                Average = TimeSpan.FromMilliseconds((Average.TotalMilliseconds * Count + time.TotalMilliseconds) / (Count + 1));
                // The first sample sets Max and Min directly, because their default of zero would
                // otherwise distort Min.
                Max = Count > 0 ? TimeSpan.FromMilliseconds(Math.Max(Max.TotalMilliseconds, time.TotalMilliseconds)) : time;
                Min = Count > 0 ? TimeSpan.FromMilliseconds(Math.Min(Min.TotalMilliseconds, time.TotalMilliseconds)) : time;
                Count++;
            }
        }

        /// <summary>
        /// Returns a string with the Average, Max and Min.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Average: {0}, Max {1}, Min {2}", Average, Max, Min);
        }
    }
}
