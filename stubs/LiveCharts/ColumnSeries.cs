// Stand-in for LiveCharts.Wpf (package not served): a series drawn as columns. A chart is a
// renderer: this stand-in keeps the title and values and draws nothing.
using System.Collections;

namespace LiveCharts.Wpf
{
    /// <summary>
    /// A series shown as one column per value.
    /// </summary>
    public class ColumnSeries
    {
        public string Title { get; set; }

        public IList Values { get; set; }
    }
}
