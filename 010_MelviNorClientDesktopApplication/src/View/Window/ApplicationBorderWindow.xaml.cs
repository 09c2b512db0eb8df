/*
 * Positions a window through its native handle, which is captured once the Win32 source exists.
 * MoveThisWindow then places the window at a pixel rectangle through WinApi.MoveWindow.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using MelviNor.Client.UIFramework.Utilities;

namespace MelviNor.Client.Desktop.Application.View.Window
{
    /// <summary>
    /// Interaction logic for ApplicationBorderWindow.xaml
    /// </summary>
    public partial class ApplicationBorderWindow : System.Windows.Window
    {
        /// <summary>
        /// Native handle. It stays IntPtr.Zero until SourceInitialized fires, so MoveThisWindow
        /// should run only after that.
        /// </summary>
        private IntPtr _hwnd;
        public ApplicationBorderWindow()
        {
            InitializeComponent();
            this.SourceInitialized += new System.EventHandler(this.AppBorderWindow_SourceInitialized);
            this.Unloaded += ApplicationBorderWindow_Unloaded;
        }

        private void ApplicationBorderWindow_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.SourceInitialized -= new System.EventHandler(this.AppBorderWindow_SourceInitialized);
            this.Unloaded -= ApplicationBorderWindow_Unloaded;
        }

        private void AppBorderWindow_SourceInitialized(object sender, System.EventArgs e)
        {
            _hwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
        }
        public void MoveThisWindow(System.Drawing.Rectangle rect)
        {
            // Moving first to a rectangle one pixel narrower and shifted right, without
            // repainting, means the exact second move always changes the bounds and is applied
            // with a repaint.
            WinApi.MoveWindow(_hwnd, rect.Left + 1, rect.Top, rect.Width - 1, rect.Height, false);
            WinApi.MoveWindow(_hwnd, rect.Left, rect.Top, rect.Width, rect.Height, true);
        }
    }
}
