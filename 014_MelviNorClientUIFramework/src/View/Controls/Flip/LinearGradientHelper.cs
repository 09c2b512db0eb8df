using System;
using System.Linq;
using System.Windows;

namespace MelviNor.Client.UIFramework.View.Controls.Flip
{
    internal static class LinearGradientHelper
    {
        /// <summary>
        /// Thinking of the direction vector which is the normal to the mirror.
        /// Moving form the control's corner to its opposite, the point of transition from the darker color to the lighter color.
        /// 
        /// </summary>
        /// <param name="controlWidth">Width of the Control</param>
        /// <param name="controlHeight">Height of the Control</param>
        /// <param name="x">X of Normal, translate from the control's corner</param>
        /// <param name="y">Y of Normal, translate from the control's corner</param>
        /// <param name="r1">Radius1 of AnimationCircle</param>
        /// <param name="r2">Radius2 of AnimationCircle, at first r2 = 0.0, create a hard edge between the lighter color and darker one</param>
        /// <param name="fromCorner">User Click Corner</param>
        /// <param name="startPoint">LinearGradientBrush.StartPoint</param>
        /// <param name="endPoint">LinearGradientBrush.EndPoint</param>
        public static void ComputePoints(double controlWidth, double controlHeight,
            double x, double y, double r1, double r2,
            CornerOrigin fromCorner,
            out Point startPoint, out Point endPoint)
        {
            // P is the point on the line through (x,0) and (0,y) that lies nearest the corner. For
            // x = y = 2 this gives P = (1,1). Both x and y must be nonzero, or the results become
            // infinite or NaN.
            double nx = x, ny = y;

            double topPoint = -nx / ny;
            double rightPoint = -topPoint;

            double px = nx / (1 - topPoint * rightPoint);
            double py = rightPoint * px;

            double d = Math.Sqrt(px * px + py * py);

            // E moves on past P, away from the corner, by r1 + r2. With x = y = 2 and r1 + r2 =
            // √2, E = (2,2).
            double ex = px * (r1 + r2) / d + px;
            double ey = py * (r1 + r2) / d + py;

            // The points are measured from the clicked corner and are mirrored here into control
            // coordinates. TopLeft needs no change.
            switch (fromCorner)
            {
                case CornerOrigin.TopRight:
                    px = controlWidth - px;
                    ex = controlWidth - ex;
                    break;

                case CornerOrigin.BottomLeft:
                    py = controlHeight - py;
                    ey = controlHeight - ey;
                    break;

                case CornerOrigin.BottomRight:
                    px = controlWidth - px;
                    ex = controlWidth - ex;

                    py = controlHeight - py;
                    ey = controlHeight - ey;
                    break;
            }

            // Dividing by the size gives the relative 0..1 coordinates that LinearGradientBrush
            // uses by default.
            startPoint = new Point(px / controlWidth, py / controlHeight);
            endPoint = new Point(ex / controlWidth, ey / controlHeight);
        }

        public static void ComputePointsFromTop(double controlWidth, double controlHeight, double x, double y, double r1, double r2, CornerOrigin fromCorner,
                                             out Point startPoint, out Point endPoint)
        {
            double nx = x, ny = y;

            double topPoint = -nx / ny;
            double rightPoint = -topPoint;

            double px = nx / (1 - topPoint * rightPoint);
            double py = rightPoint * px;

            double d = Math.Sqrt(px * px + py * py);

            // This is the mirror of ComputePoints: E moves back from P toward the corner. The same
            // example gives E = (0,0).
            double ex = px - px * (r1 + r2) / d;
            double ey = py - py * (r1 + r2) / d;

            switch (fromCorner)
            {
                case CornerOrigin.TopRight:
                    px = controlWidth - px;
                    ex = controlWidth - ex;
                    break;

                case CornerOrigin.BottomLeft:
                    py = controlHeight - py;
                    ey = controlHeight - ey;
                    break;

                case CornerOrigin.BottomRight:
                    px = controlWidth - px;
                    ex = controlWidth - ex;

                    py = controlHeight - py;
                    ey = controlHeight - ey;
                    break;
            }

            startPoint = new Point(px / controlWidth, py / controlHeight);
            endPoint = new Point(ex / controlWidth, ey / controlHeight);
        }

    }
}
