using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using MelviNor.Client.UIFramework.Utilities;

namespace MelviNor.Client.Desktop.Application.Helper
{
    /// <summary>
    /// Showing a window in front of the others, and the scale of the screen it stands on.
    /// </summary>
    public static class WindowExtension
    {
        /// <summary>
        /// Shows the window, restores it when minimized and brings it in front of the other
        /// windows (Topmost is set and cleared, so it does not stay on top).
        /// </summary>
        public static void ShowTop(this Window window)
        {
            window.Show();
            if (window.WindowState == WindowState.Minimized)
            {
                window.WindowState = WindowState.Normal;
            }
            window.Activate();
            window.Topmost = true;
            window.Topmost = false;
            window.Focus();
        }

        /// <summary>
        /// Device pixels per device-independent pixel of the window's screen (1.25 at 120 dpi),
        /// read with GetDpiForWindow where Windows has it (10 1607 and later).
        /// </summary>
        public static double GetWindowDPiWithWinAPI(Window window)
        {
            if (WinApi.IsWindows10_1607Up)
            {
                return WinApi.GetDpiForWindow(new WindowInteropHelper(window).Handle) / 96.0;
            }
            return VisualTreeHelper.GetDpi(window).DpiScaleX;
        }
    }
}
