using System.Windows;

namespace MelviNor.Client.UIFramework.View.Controls
{
    /// <summary>
    /// NumericUpDown数值框改变路由事件参数
    /// </summary>
    public class NumericUpDownChangedRoutedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// 步长
        /// </summary>
        public double Interval { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="routedEvent">路由事件</param>
        /// <param name="interval">步长</param>
        public NumericUpDownChangedRoutedEventArgs(RoutedEvent routedEvent, double interval) : base(routedEvent)
        {
            // Interval stays settable after construction, so a handler along the route can change
            // the value that later handlers read.
            this.Interval = interval;
        }
    }
}
