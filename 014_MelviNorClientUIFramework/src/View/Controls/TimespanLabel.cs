/*
 * Serves as the base for controls that show a duration starting at StartTime. A change to either
 * property calls the subclass's DoFormat to redraw. The control is made non-focusable in the
 * constructor.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MelviNor.Client.UIFramework.View.Controls
{
    public abstract class TimeSpanLabel : Control
    {
        public TimeSpanLabel()
        {
            Focusable = false;
        }

        public static readonly DependencyProperty StartTimeProperty =
            DependencyProperty.Register("StartTime", typeof(DateTime), typeof(TimeSpanLabel), new PropertyMetadata(TimeSpanChanged));

        public static readonly DependencyProperty TimeSpanProperty =
            DependencyProperty.Register("TimeSpan", typeof(TimeSpan), typeof(TimeSpanLabel), new PropertyMetadata(TimeSpanChanged));

        public DateTime StartTime
        {
            get { return (DateTime)GetValue(StartTimeProperty); }
            set { SetValue(StartTimeProperty, value); }
        }

        public TimeSpan TimeSpan
        {
            get { return (TimeSpan)GetValue(TimeSpanProperty); }
            set { SetValue(TimeSpanProperty, value); }
        }

        /// <summary>
        /// Both properties share this callback, so changing either one reformats the label.
        /// </summary>
        private static void TimeSpanChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as TimeSpanLabel).DoFormat();
        }

        protected abstract void DoFormat();
    }
}
