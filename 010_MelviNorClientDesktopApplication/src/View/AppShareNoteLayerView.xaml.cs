using System;
using MelviNor.Client.UIFramework.Utilities;

namespace MelviNor.Client.Desktop.Application.View
{
    /// <summary>
    /// Interaction logic for AppShareNoteLayerView.xaml: the transparent window the host of a
    /// share annotates on, laid exactly over the shared screen or window.
    /// </summary>
    public partial class AppShareNoteLayerView : System.Windows.Window
    {
        private IntPtr hwnd = IntPtr.Zero;

        public AppShareNoteLayerView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Lays the window over the given area, in screen pixels.
        /// </summary>
        public void MoveThisWindow(System.Drawing.Rectangle bounds)
        {
            if (hwnd == IntPtr.Zero)
            {
                hwnd = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            }
            App.logger.InfoFormat("AppShareNoteLayerView move to {0}", bounds);
            WinApi.MoveWindow(hwnd, bounds.X, bounds.Y, bounds.Width, bounds.Height, true);
        }
    }
}
