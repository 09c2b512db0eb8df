using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;

namespace MelviNor.Client.Desktop.Application.View.Controls
{
    /// <summary>
    /// The shape pens (PenType.GestureOnly): the gesture recognised in what was drawn is replaced by
    /// a clean shape of the same size - a rectangle, an ellipse, a triangle or a straight line.
    /// </summary>
    internal static class GestureHelper
    {
        private const int EllipsePointCount = 72;

        /// <summary>
        /// The most confident recognised gesture; NoGesture when nothing was recognised or the best
        /// guess is poor.
        /// </summary>
        public static ApplicationGesture SelectGesture(ReadOnlyCollection<GestureRecognitionResult> results)
        {
            GestureRecognitionResult best = results
                .Where(r => r.ApplicationGesture != ApplicationGesture.NoGesture && r.RecognitionConfidence != RecognitionConfidence.Poor)
                .OrderBy(r => r.RecognitionConfidence)
                .FirstOrDefault();
            return best == null ? ApplicationGesture.NoGesture : best.ApplicationGesture;
        }

        /// <summary>
        /// The shape of the gesture over the bounds of the drawn strokes, with their drawing
        /// attributes; null for a gesture that has no shape.
        /// </summary>
        public static Stroke CreateShapeStroke(ApplicationGesture gesture, StrokeCollection strokes)
        {
            if (strokes == null || strokes.Count == 0)
            {
                return null;
            }

            Rect bounds = strokes.GetBounds();
            StylusPointCollection points = new StylusPointCollection();
            switch (gesture)
            {
                case ApplicationGesture.Square:
                    points.Add(new StylusPoint(bounds.Left, bounds.Top));
                    points.Add(new StylusPoint(bounds.Right, bounds.Top));
                    points.Add(new StylusPoint(bounds.Right, bounds.Bottom));
                    points.Add(new StylusPoint(bounds.Left, bounds.Bottom));
                    points.Add(new StylusPoint(bounds.Left, bounds.Top));
                    break;
                case ApplicationGesture.Circle:
                    double radiusX = bounds.Width / 2;
                    double radiusY = bounds.Height / 2;
                    for (int i = 0; i <= EllipsePointCount; i++)
                    {
                        double angle = 2 * Math.PI * i / EllipsePointCount;
                        points.Add(new StylusPoint(bounds.Left + radiusX + radiusX * Math.Cos(angle), bounds.Top + radiusY + radiusY * Math.Sin(angle)));
                    }
                    break;
                case ApplicationGesture.Triangle:
                    points.Add(new StylusPoint(bounds.Left + bounds.Width / 2, bounds.Top));
                    points.Add(new StylusPoint(bounds.Right, bounds.Bottom));
                    points.Add(new StylusPoint(bounds.Left, bounds.Bottom));
                    points.Add(new StylusPoint(bounds.Left + bounds.Width / 2, bounds.Top));
                    break;
                case ApplicationGesture.Up:
                case ApplicationGesture.Down:
                case ApplicationGesture.Left:
                case ApplicationGesture.Right:
                    StylusPointCollection drawn = strokes[0].StylusPoints;
                    StylusPointCollection last = strokes[strokes.Count - 1].StylusPoints;
                    points.Add(new StylusPoint(drawn[0].X, drawn[0].Y));
                    points.Add(new StylusPoint(last[last.Count - 1].X, last[last.Count - 1].Y));
                    break;
                default:
                    return null;
            }

            return new Stroke(points, strokes[0].DrawingAttributes.Clone());
        }
    }
}
