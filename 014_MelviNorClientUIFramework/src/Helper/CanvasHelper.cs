using System;
using System.Windows;
using System.Windows.Controls;

namespace MelviNor.Client.UIFramework.Helper
{
    /// <summary>
    /// Keeps elements placed on a Canvas (Canvas.Left/Top) inside the canvas bounds.
    /// </summary>
    public static class CanvasHelper
    {
        /// <summary>
        /// True when the element reaches past an edge of its parent canvas; it is then moved back
        /// inside. False, with nothing moved, when it lies inside or has no Canvas parent.
        /// </summary>
        public static bool IsObjectOutsideCanvas(FrameworkElement element)
        {
            var canvas = element.Parent as Canvas;
            if (canvas == null)
            {
                return false;
            }

            bool outside = false;
            double left = Canvas.GetLeft(element);
            double top = Canvas.GetTop(element);

            if (left < 0)
            {
                Canvas.SetLeft(element, 0);
                outside = true;
            }
            else if (left + element.ActualWidth > canvas.ActualWidth)
            {
                Canvas.SetLeft(element, Math.Max(0, canvas.ActualWidth - element.ActualWidth));
                outside = true;
            }

            if (top < 0)
            {
                Canvas.SetTop(element, 0);
                outside = true;
            }
            else if (top + element.ActualHeight > canvas.ActualHeight)
            {
                Canvas.SetTop(element, Math.Max(0, canvas.ActualHeight - element.ActualHeight));
                outside = true;
            }

            return outside;
        }

        /// <summary>
        /// True when the element, at its place, would reach past the right or bottom edge of its
        /// parent canvas with the given size.
        /// </summary>
        public static bool IsNewSizeOutsideCanvas(FrameworkElement element, Size newSize)
        {
            var canvas = element.Parent as Canvas;
            if (canvas == null)
            {
                return false;
            }

            return Canvas.GetLeft(element) + newSize.Width > canvas.ActualWidth
                || Canvas.GetTop(element) + newSize.Height > canvas.ActualHeight;
        }
    }
}
