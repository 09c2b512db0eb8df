using System;
using System.Drawing;

namespace MelviNor.Client.Utilities
{
    public static class GraphicsWrapper
    {  
        /// <summary>
        /// Each read creates a new Graphics object and does not dispose it.
        /// </summary>
        public static double DpiXRatio
        {
            get
            {
                // A handle of zero gives the desktop's Graphics; 96 DPI is the 100% baseline, so
                // 144 DPI gives a ratio of 1.5.
                return Graphics.FromHwnd(IntPtr.Zero).DpiX / 96;
            }
        }
        public static double DpiYRatio
        {
            get
            {
                return Graphics.FromHwnd(IntPtr.Zero).DpiY / 96;
            }
        }

        /// <summary>
        /// Raw DPI values, without dividing by 96.
        /// </summary>
        public static double DpiX
        {
            get
            {
                return Graphics.FromHwnd(IntPtr.Zero).DpiX;
            }
        }

        public static double DpiY
        {
            get
            {
                return Graphics.FromHwnd(IntPtr.Zero).DpiY;
            }
        }
    }
}
