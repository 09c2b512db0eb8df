// Stand-in for LiveCharts (package not served): the series a chart shows, an observable list. A
// chart is a renderer: this stand-in draws nothing.
using System.Collections.ObjectModel;
using LiveCharts.Wpf;

namespace LiveCharts
{
    /// <summary>
    /// The series of one chart, in drawing order.
    /// </summary>
    public class SeriesCollection : ObservableCollection<ColumnSeries>
    {
    }
}
