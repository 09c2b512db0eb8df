/*
 * Shows a duration as pies or as text. PieControl draws one slice by placing three points of its
 * template path on a circle of radius 100. Its angles are fractions of a full turn, and 1.0 is a
 * whole circle. TimeSpanPieLabel fills a StackPanel with one PieControl per hour, each starting at
 * the minute of StartTime. TimeSpanStopWatchLabel writes the duration as text in a TextBlock. Both
 * redraw when their template is applied and whenever the base class reports a change.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;

namespace MelviNor.Client.UIFramework.View.Controls
{
    [TemplatePart(Name = PART_ARC1, Type = typeof(ArcSegment))]
    [TemplatePart(Name = PART_ARC2, Type = typeof(ArcSegment))]
    [TemplatePart(Name = PART_FIGURE, Type = typeof(PathFigure))]
    public class PieControl : Control
    {
        private const string PART_ARC1 = "PART_ARC1";
        private const string PART_ARC2 = "PART_ARC2";
        private const string PART_FIGURE = "PART_FIGURE";
        public static readonly DependencyProperty StartAngleProperty = DependencyProperty.Register("StartAngle", typeof(double), typeof(PieControl), new PropertyMetadata(0.0, AngleChanged));
        /// <summary>
        /// The default of 1.0 draws a full circle.
        /// </summary>
        public static readonly DependencyProperty AngleProperty = DependencyProperty.Register("Angle", typeof(double), typeof(PieControl), new PropertyMetadata(1.0, AngleChanged));

        static PieControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PieControl), new FrameworkPropertyMetadata(typeof(PieControl)));
        }

        public double StartAngle
        {
            get { return (double)GetValue(StartAngleProperty); }
            set { SetValue(StartAngleProperty, value); }
        }

        public double Angle
        {
            get { return (double)GetValue(AngleProperty); }
            set { SetValue(AngleProperty, value); }
        }

        private static void AngleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as PieControl).DoRender();
        }

        private ArcSegment arc1;
        private ArcSegment arc2;
        private PathFigure pathFigure;

        public override void OnApplyTemplate()
        {
            // If any template part is missing, its field stays null, and DoRender then does
            // nothing until a template with all three parts is applied.
            pathFigure = (PathFigure)GetTemplateChild(PART_FIGURE); ;
            arc1 = (ArcSegment)GetTemplateChild(PART_ARC1);
            arc2 = (ArcSegment)GetTemplateChild(PART_ARC2);
            DoRender();
        }

        /// <summary>
        /// The slice is drawn as two arcs that meet at its midpoint, so each arc's end differs from
        /// its start even for a full turn of 1.0.
        /// </summary>
        private void DoRender()
        {
            if ((arc1 != null) && (arc2 != null) && (pathFigure != null))
            {
                pathFigure.StartPoint = GetPoint(100, GetR(StartAngle));
                SetArc(StartAngle + Angle / 2, 100, arc1);
                SetArc(StartAngle + Angle, 100, arc2);
            }
        }

        private static void SetArc(double angle, double r, ArcSegment arc)
        {
            arc.Point = GetPoint(r, GetR(angle));
        }

        private static double GetR(double angle)
        {
            // Converts turns to radians: 0.25 gives π/2.
            return Math.PI * angle * 2;
        }

        /// <summary>
        /// Places a point on a circle centred at (r, r), measured clockwise from the top in screen
        /// coordinates. With r = 100, angle 0 gives (100, 0) and π/2 gives (200, 100).
        /// </summary>
        private static Point GetPoint(double r, double angle)
        {
            var x = r + Math.Sin(angle) * r;
            var y = r - Math.Cos(angle) * r;
            return new Point(x, y);
        }
    }

    [TemplatePart(Name = PART_PIES, Type = typeof(StackPanel))]
    public class TimeSpanPieLabel : TimeSpanLabel
    {
        private const string PART_PIES = "PART_PIES";
        private StackPanel pies;

        static TimeSpanPieLabel()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TimeSpanPieLabel), new FrameworkPropertyMetadata(typeof(TimeSpanPieLabel)));
        }

        public override void OnApplyTemplate()
        {
            pies = (StackPanel)GetTemplateChild(PART_PIES);
            DoFormat();
        }

        protected override void DoFormat()
        {
            if (pies != null)
            {
                // Every pie starts at the minute of StartTime as a fraction of an hour: 9:15 gives
                // 0.25, a quarter turn.
                var start = StartTime.Minute / 60.0;
                // Each loop pass draws up to one hour. For 2.5 hours, that makes pies of 1, 1 and
                // 0.5.
                var h = TimeSpan.TotalHours;
                var n = 0;
                pies.Children.Clear();
                while (h > 0)
                {
                    pies.Children.Add(new PieControl() { StartAngle = start, Angle = Math.Min(1, h), Margin = new Thickness(2) });
                    h--;
                    n++;

                    // After ten pies, any remaining time is shown as five shrinking dots. For 12
                    // hours, that means ten full pies and the dots; exactly 10 hours draws ten
                    // pies and no dots.
                    if (n >= 10 && h > 0)
                    {
                        pies.Children.Add(CreatePoint(10));
                        pies.Children.Add(CreatePoint(8));
                        pies.Children.Add(CreatePoint(6));
                        pies.Children.Add(CreatePoint(4));
                        pies.Children.Add(CreatePoint(2));
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Scales a 20 by 20 ellipse into an r by r box. The fill takes the Foreground brush at the
        /// time the dot is created.
        /// </summary>
        private Viewbox CreatePoint(double r)
        {
            return new Viewbox()
            {
                Width = r,
                Height = r,
                Margin = new Thickness(1),

                Child = new Ellipse
                {
                    Width = 20,
                    Height = 20,
                    Fill = Foreground,
                    VerticalAlignment = System.Windows.VerticalAlignment.Center,
                }
            };
        }
    }

    [TemplatePart(Name = PART_TIMESPAN, Type = typeof(TextBlock))]
    public class TimeSpanStopWatchLabel : TimeSpanLabel
    {
        private const string PART_TIMESPAN = "PART_TIMESPAN";
        private TextBlock timespanLabel;

        static TimeSpanStopWatchLabel()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TimeSpanStopWatchLabel), new FrameworkPropertyMetadata(typeof(TimeSpanStopWatchLabel)));
        }

        public override void OnApplyTemplate()
        {
            timespanLabel = (TextBlock)GetTemplateChild(PART_TIMESPAN);
            DoFormat();
        }

        protected override void DoFormat()
        {
            if (timespanLabel != null)
            {
                // One hour or more uses hours; shorter spans use rounded minutes, so 30.6 minutes
                // reads "31m".
                if (TimeSpan >= TimeSpan.FromHours(1.0))
                {
                    // Only whole hours give the short form: 120 minutes reads "2h", and 90 minutes
                    // reads "1:30".
                    if (TimeSpan.TotalMinutes % 60 == 0)
                    {
                        timespanLabel.Text = string.Format("{0:0}h", TimeSpan.TotalHours);
                    }
                    else
                    {
                        // Hours are counted in total, so days are included: 25.5 hours reads
                        // "25:30".
                        timespanLabel.Text = string.Format("{0}:{1:mm}", (int)TimeSpan.TotalHours, TimeSpan);
                    }
                }
                else
                {
                    timespanLabel.Text = string.Format("{0:0}m", TimeSpan.TotalMinutes);
                }
            }
        }
    }
}
