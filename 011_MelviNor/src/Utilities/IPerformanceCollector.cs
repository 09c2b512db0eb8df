using System;

namespace MelviNor.Utilities
{
    /// <summary>
    /// Collects statistical information about the time needed for processing something.
    /// </summary>
    public interface IPerformanceCollector
    {
        int Count { get; }

        TimeSpan Average { get; }

        TimeSpan Min { get; }

        TimeSpan Max { get; }

        void AddTime(TimeSpan time);
    }
}
