// Stand-in for Microsoft.DwayneNeed (package not served): the Win32 calls that the screen capture
// (GDI) and the toolbar placement (shcore) make, declared straight onto the system libraries.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.DwayneNeed.Win32
{
    /// <summary>
    /// GDI constants.
    /// </summary>
    public static class Gdi32
    {
        /// <summary>
        /// Raster operations of BitBlt.
        /// </summary>
        [Flags]
        public enum ROP : uint
        {
            /// <summary>Copies the source straight onto the destination.</summary>
            SRCCOPY = 0x00CC0020,
            /// <summary>Includes windows layered on top of the source.</summary>
            CAPTUREBLT = 0x40000000,
        }
    }

    /// <summary>
    /// Device-context, bitmap and monitor-DPI calls.
    /// </summary>
    public static class NativeMethods
    {
        /// <summary>
        /// Which DPI GetDpiForMonitor reports.
        /// </summary>
        public enum DpiType
        {
            Effective = 0,
        }

        [DllImport("gdi32.dll", SetLastError = true)]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        [DllImport("gdi32.dll", SetLastError = true)]
        public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int width, int height);

        [DllImport("gdi32.dll", SetLastError = true)]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

        [DllImport("gdi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool BitBlt(IntPtr hdcDest, int xDest, int yDest, int width, int height, IntPtr hdcSrc, int xSrc, int ySrc, Gdi32.ROP rop);

        [DllImport("gdi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DeleteDC(IntPtr hdc);

        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hdc);

        /// <summary>
        /// DPI of a monitor (Windows 8.1 and later); returns an HRESULT, 0 on success.
        /// </summary>
        [DllImport("shcore.dll")]
        public static extern int GetDpiForMonitor(IntPtr hmonitor, DpiType dpiType, out uint dpiX, out uint dpiY);
    }
}
