// Stand-in for LiveCharts.Wpf (package not served): a series drawn as columns. A chart is a
// renderer: this stand-in keeps the title and values and draws nothing.
using LiveCharts;

namespace LiveCharts.Wpf
{
    /// <summary>
    /// A series shown as one column per value.
    /// </summary>
    public class ColumnSeries : ISeriesView
    {
        public string Title { get; set; }

        public IChartValues Values { get; set; }
    }
}
