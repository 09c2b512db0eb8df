using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using MelviNor.Client.UIFramework.Native;

namespace MelviNor.Client.UIFramework.Utilities
{
    /// <summary>
    /// DPI scale of each monitor, as ratios to 96 DPI (1.5 for 144 DPI).
    /// </summary>
    public static class PerMonitorDPI
    {
        private const uint MONITOR_DEFAULTTONEAREST = 2;

        [DllImport("shcore.dll")]
        private static extern int GetDpiForMonitor(IntPtr hmonitor, DpiType dpiType, out uint dpiX, out uint dpiY);

        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromPoint(POINT pt, uint dwFlags);

        /// <summary>
        /// DpiX and DpiY ratios of the monitor; empty when the system cannot tell (before Windows
        /// 8.1, or for an unknown handle), so callers fall back to the system ratio.
        /// </summary>
        public static IDictionary<DPIKey, double> DpiPerMonitorRatio(IntPtr hmonitor)
        {
            var ratios = new Dictionary<DPIKey, double>();
            try
            {
                uint dpiX;
                uint dpiY;
                if (GetDpiForMonitor(hmonitor, DpiType.Effective, out dpiX, out dpiY) == 0)
                {
                    ratios[DPIKey.DpiX] = dpiX / 96.0;
                    ratios[DPIKey.DpiY] = dpiY / 96.0;
                }
            }
            catch (DllNotFoundException)
            {
            }
            catch (EntryPointNotFoundException)
            {
            }

            return ratios;
        }

        public static IDictionary<DPIKey, double> DpiPerMonitorRatio(this Screen screen)
        {
            var topLeft = new POINT(screen.Bounds.Left, screen.Bounds.Top);
            return DpiPerMonitorRatio(MonitorFromPoint(topLeft, MONITOR_DEFAULTTONEAREST));
        }

        /// <summary>
        /// The X ratio of the monitor nearest the point, or 1 when it is unknown.
        /// </summary>
        public static double DpiFromPoint(Point point)
        {
            double ratio;
            IntPtr monitor = MonitorFromPoint(new POINT((int)point.X, (int)point.Y), MONITOR_DEFAULTTONEAREST);
            if (!DpiPerMonitorRatio(monitor).TryGetValue(DPIKey.DpiX, out ratio) || ratio == 0)
            {
                ratio = 1.0;
            }

            return ratio;
        }
    }
}
