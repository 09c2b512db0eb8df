namespace MelviNor.Utilities
{
    /// <summary>
    /// Collects statistical information about the time needed for processing something.
    /// </summary>
    public interface IPerformanceCollector
    {
    }
}
