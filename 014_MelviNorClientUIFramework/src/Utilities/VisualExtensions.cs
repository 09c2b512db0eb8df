using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using Screen = System.Windows.Forms.Screen;

namespace MelviNor.Client.UIFramework.Utilities
{
    /// <summary>
    /// Screen positions of elements and windows, in device pixels or in device-independent units
    /// of the monitor they are on.
    /// </summary>
    public static class VisualExtensions
    {
        /// <summary>
        /// The point in screen device pixels.
        /// </summary>
        public static Point PointToScreenWithoutDpi(this Visual visual, Point point)
        {
            return visual.PointToScreen(point);
        }

        /// <summary>
        /// The point on screen in device-independent units: device pixels divided by the
        /// element's DPI scale.
        /// </summary>
        public static Point PointToScreenWithDpi(this Visual visual, Point point)
        {
            Point pixels = visual.PointToScreen(point);
            DpiScale dpi = VisualTreeHelper.GetDpi(visual);
            return new Point(pixels.X / dpi.DpiScaleX, pixels.Y / dpi.DpiScaleY);
        }

        /// <summary>
        /// PointToScreenWithoutDpi called as a plain method (a using static imports no extension method).
        /// </summary>
        public static Point PointToScreenWithoutDpi(UIElement element, Point point)
        {
            return element.PointToScreenWithoutDpi(point);
        }

        /// <summary>
        /// PointToScreenWithDpi called as a plain method (a using static imports no extension method).
        /// </summary>
        public static Point PointToScreenWithDpi(UIElement element, Point point)
        {
            return element.PointToScreenWithDpi(point);
        }

        /// <summary>
        /// The working area of the monitor holding the window, in device-independent units of
        /// that monitor.
        /// </summary>
        public static Rect GetWorkingAreaPerMonitorWithDPI(this Window window)
        {
            Screen screen = Screen.FromHandle(new WindowInteropHelper(window).Handle);
            double ratioX;
            double ratioY;
            var ratios = screen.DpiPerMonitorRatio();
            if (!ratios.TryGetValue(DPIKey.DpiX, out ratioX) || ratioX == 0)
            {
                ratioX = 1.0;
            }

            if (!ratios.TryGetValue(DPIKey.DpiY, out ratioY) || ratioY == 0)
            {
                ratioY = ratioX;
            }

            var area = screen.WorkingArea;
            return new Rect(area.Left / ratioX, area.Top / ratioY, area.Width / ratioX, area.Height / ratioY);
        }
    }
}
