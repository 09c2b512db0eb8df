// Stand-in for Microsoft.DwayneNeed (package not served): where a WPF window stands on the desktop,
// in device pixels, and the screen that holds it.
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace Microsoft.DwayneNeed.Media
{
    public static class WindowExtensions
    {
        /// <summary>
        /// The screen that holds the larger part of the window (the primary one before the window
        /// has a handle).
        /// </summary>
        public static System.Windows.Forms.Screen GetScreen(this Window window)
        {
            return System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(window).Handle);
        }

        /// <summary>
        /// The left edge of the window on the desktop, in device pixels.
        /// </summary>
        public static double GetWindowLeft(this Window window)
        {
            return GetWindowRect(window).Left;
        }

        /// <summary>
        /// The top edge of the window on the desktop, in device pixels.
        /// </summary>
        public static double GetWindowTop(this Window window)
        {
            return GetWindowRect(window).Top;
        }

        private static RECT GetWindowRect(Window window)
        {
            RECT rect;
            GetWindowRect(new WindowInteropHelper(window).Handle, out rect);
            return rect;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool GetWindowRect(IntPtr hWnd, out RECT rect);
    }
}
