// Stand-in for LiveCharts (package not served): the values of one series, an observable list so a
// bound chart sees values added and cleared. A chart is a renderer: this stand-in draws nothing.
using System.Collections.ObjectModel;

namespace LiveCharts
{
    /// <summary>
    /// The values one series plots, in order.
    /// </summary>
    public class ChartValues<T> : ObservableCollection<T>
    {
    }
}
