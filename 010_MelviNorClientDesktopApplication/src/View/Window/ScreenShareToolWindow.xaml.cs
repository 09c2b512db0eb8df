/*
 * Keeps a screen share toolbar centred along the top edge of the screen its owner is on, scaled to
 * the owner's DPI. When the Win32 source is ready, it records its own and its owner's handles and
 * hooks the window procedure. Show, display change and DPI change messages each queue
 * MoveThisWindow, which picks the DPI scale and screen, then moves the window in pixels. The move
 * is posted at ApplicationIdle, so it runs once the dispatcher has no higher-priority work.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using Microsoft.DwayneNeed.Win32;
using MelviNor.Client.UIFramework.Utilities;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.View.Window
{
    /// <summary>
    /// Interaction logic for ScreenShareToolWindow.xaml
    /// </summary>
    public partial class ScreenShareToolWindow : System.Windows.Window
    {
        private const int WM_SHOWWINDOW = 0x0018;
        private const int WM_DISPLAYCHANGE = 0x007E;
        private const int WM_DPICHANGED = 0x02E0;

        /// <summary>
        /// Holds the owner's native handle. IntPtr.Zero means none, and MoveThisWindow then uses
        /// this window's own screen and the GraphicsWrapper DPI.
        /// </summary>
        private static readonly DependencyProperty OwnerHwndProperty =
            DependencyProperty.RegisterAttached(
                "OwnerHwnd",
                typeof(IntPtr),
                typeof(ScreenShareToolWindow),
                new PropertyMetadata(IntPtr.Zero));

        public ScreenShareToolWindow()
        {
            InitializeComponent();
            this.SourceInitialized += ScreenShareToolWindow_SourceInitialized;
            this.Unloaded += ScreenShareToolWindow_Unloaded;
        }

        private void ScreenShareToolWindow_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            SourceInitialized -= ScreenShareToolWindow_SourceInitialized;
            this.Unloaded -= ScreenShareToolWindow_Unloaded;
        }

        private IntPtr _hwnd;

        private void ScreenShareToolWindow_SourceInitialized(object sender, System.EventArgs e)
        {
            try
            {
                _hwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
                // Set here only when Owner is already assigned at the time the source is created.
                if (Owner != null) OwnerHwnd = new WindowInteropHelper(Owner).Handle;
                ((HwndSource)PresentationSource.FromVisual(this)).AddHook(new HwndSourceHook(this.WndProc));
            }
            catch (System.Exception ex)
            {
                App.logger.ErrorFormat("Failed to get the Handle for Screen Share Toolbar. \r\n {0} \r\n {1}", ex.Message, ex.StackTrace);
            }
        }

        public IntPtr OwnerHwnd
        {
            get { return (IntPtr)GetValue(OwnerHwndProperty); }
            // SetCurrentValue changes the value without replacing a binding or style that may
            // supply it.
            set { SetCurrentValue(OwnerHwndProperty, value); }
        }

        public void MoveThisWindow()
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(
            () =>
            {
                // Default scale, replaced below by the owner's window or monitor DPI when an owner
                // handle is known.
                double dpiscale = GraphicsWrapper.DpiXRatio / 96.0;
                var owner_screen = System.Windows.Forms.Screen.FromHandle(_hwnd);
                if (OwnerHwnd != IntPtr.Zero && WinApi.IsWindows10_1607Up)
                {
                    dpiscale = WinApi.GetDpiForWindow(OwnerHwnd) / 96.0;
                    owner_screen = System.Windows.Forms.Screen.FromHandle(OwnerHwnd);
                }
                else if (OwnerHwnd != IntPtr.Zero)
                {
                    uint dpiX = 96, dpiY = 96;
                    // Fallback branch: the effective DPI of the monitor holding the owner, using
                    // the horizontal axis only.
                    NativeMethods.GetDpiForMonitor(WinApi.GetMonitorIntPtr(OwnerHwnd), NativeMethods.DpiType.Effective, out dpiX, out dpiY);
                    dpiscale = dpiX / 96.0;
                    owner_screen = System.Windows.Forms.Screen.FromHandle(OwnerHwnd);
                }
                // Centres the scaled width on the screen. For example, with Bounds X 1920, Bounds
                // Width 2560, Width 400 and scale 1.5, left = 1920 + (1280 - 300) = 2900.
                // Bounds.Width / 2 uses integer division.
                int left = (int)(owner_screen.Bounds.Location.X + (owner_screen.Bounds.Width / 2 - this.Width / 2.0 * dpiscale));
                Rect rect = new Rect(left, owner_screen.Bounds.Y, this.Width * dpiscale, this.Height * dpiscale);
                App.logger.InfoFormat("Show Screen Share Tool before move, Top: {0}, left: {1}, dpi:{2}, screen: {3}", this.Top, this.Left, dpiscale, owner_screen.Bounds);
                App.logger.InfoFormat("Show Screen Share Tool before move, Top: {0}, left: {1}", this.Top, this.Left);
                // The first move, one pixel off and without repaint, makes the exact second move
                // always a change, applied with a repaint.
                WinApi.MoveWindow(_hwnd, (int)(rect.X + 1), (int)rect.Y, (int)(rect.Width - 1), (int)rect.Height, false);
                WinApi.MoveWindow(_hwnd, (int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height, true);
                App.logger.InfoFormat("Show Screen Share Tool after move, Top: {0}, left: {1}", this.Top, this.Left);
            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Hook on this window's messages. Handled is never set and zero is returned, so WPF still
        /// processes each message after a reposition is queued.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case WM_SHOWWINDOW:
                    {
                        MoveThisWindow();
                        break;
                    }

                case WM_DISPLAYCHANGE:
                    {
                        MoveThisWindow();
                        break;
                    }

                case WM_DPICHANGED:
                    {
                        MoveThisWindow();
                        break;
                    }
            }
            return IntPtr.Zero;
        }
    }
}
