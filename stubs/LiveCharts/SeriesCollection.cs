// Stand-in for LiveCharts (package not served): the series a chart shows, an observable list. A
// chart is a renderer: this stand-in draws nothing.
using System.Collections.ObjectModel;

namespace LiveCharts
{
    /// <summary>
    /// One plotted series: its title and values.
    /// </summary>
    public interface ISeriesView
    {
        string Title { get; set; }

        IChartValues Values { get; set; }
    }

    /// <summary>
    /// The series of one chart, in drawing order.
    /// </summary>
    public class SeriesCollection : ObservableCollection<ISeriesView>
    {
    }
}
