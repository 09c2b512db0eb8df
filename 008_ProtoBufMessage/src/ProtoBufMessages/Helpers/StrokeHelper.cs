/*
 * Turns protobuf note stroke messages into WPF ink objects. ToInkStroke builds the point
 * collection through GetNoteStylusPoints and the drawing attributes through GetDrawingAttributes,
 * which in turn uses GetColor. The aliases at the top resolve the names shared between
 * ProtoBuf.Message and the WPF ink types.
 */
using ProtoBuf.Message;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Ink;

using Color = ProtoBuf.Message.Color;
using MColor = System.Windows.Media.Color;
using Stroke = System.Windows.Ink.Stroke;
using DrawingAttributes = System.Windows.Ink.DrawingAttributes;
using StylusPoint = System.Windows.Input.StylusPoint;

namespace ProtoBufMessages.Helpers
{
    public static class StrokeHelper
    {
        public static Stroke ToInkStroke(this NoteStrokeItem stroke)
        {
            // WPF's Stroke constructor throws ArgumentException when the point collection is
            // empty, so a stroke message with no points (or only null ones) fails here.
            return new Stroke(stroke.StylusPoints.GetNoteStylusPoints(), stroke.DrawingAttributes.GetDrawingAttributes());
        }

        public static StylusPointCollection GetNoteStylusPoints(this IEnumerable<NoteStylusPoint> stylusPoints)
        {    
            if (stylusPoints != null)
            {
                // Null entries are dropped before conversion, so a list of [p1, null, p2] yields
                // two WPF points.
                return new StylusPointCollection(stylusPoints.Where(stylusPoint => stylusPoint != null)
                    .Select(stylusPoint => GetNoteStylusPoint(stylusPoint)));
            }

            return new StylusPointCollection();
        }

        /// <summary>
        /// WPF requires PressureFactor to lie between 0 and 1, so an out-of-range value throws when
        /// the StylusPoint is built.
        /// </summary>
        public static StylusPoint GetNoteStylusPoint(this NoteStylusPoint stylusPoint)
        {
            return new StylusPoint()
            {
                X = stylusPoint.X,
                Y = stylusPoint.Y,
                PressureFactor = stylusPoint.PressureFactor
            };

        }

        public static DrawingAttributes GetDrawingAttributes(this ProtoBuf.Message.DrawingAttributes drawingAttributes)
        {
            // These fixed settings apply whether or not a source exists; a null source returns
            // them together with WPF's own default size and color.
            DrawingAttributes result = new DrawingAttributes()
            {
                FitToCurve = false,
                IsHighlighter = false,
                IgnorePressure = false,
                StylusTip = StylusTip.Ellipse
            };

            if(drawingAttributes == null)
            {
                return result;
            }

            result.Width = drawingAttributes.Width;
            result.Height = drawingAttributes.Height;
            // A null protobuf color becomes default(MColor), whose channels are all zero, so the
            // ink is fully transparent.
            result.Color = drawingAttributes.Color.GetColor();
            return result;
        }

        public static MColor GetColor(this Color color)
        {
            if(color == null)
            {
                return new MColor();
            }

            return new MColor()
            {
                A = (byte)color.A,
                B = (byte)color.B,
                G = (byte)color.G,
                R = (byte)color.R
            };
        }
    }
}
