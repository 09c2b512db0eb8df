using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using MelviNor.Client.UIFramework.Native;

namespace MelviNor.Client.UIFramework.View.Controls
{
    /// <summary>
    /// Restores a window's placement from its settings when it is shown and saves it when it
    /// closes (attached property Save).
    /// </summary>
    public static class WindowSettings
    {
        private const int SW_SHOWNORMAL = 1;
        private const int SW_SHOWMINIMIZED = 2;

        public static readonly DependencyProperty SaveProperty =
            DependencyProperty.RegisterAttached("Save", typeof(IWindowPlacementSettings), typeof(WindowSettings), new PropertyMetadata(null, OnSaveChanged));

        [DllImport("user32.dll")]
        private static extern bool GetWindowPlacement(IntPtr hWnd, out WINDOWPLACEMENT lpwndpl);

        [DllImport("user32.dll")]
        private static extern bool SetWindowPlacement(IntPtr hWnd, [In] ref WINDOWPLACEMENT lpwndpl);

        public static void SetSave(DependencyObject obj, IWindowPlacementSettings settings)
        {
            obj.SetValue(SaveProperty, settings);
        }

        private static void OnSaveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var window = d as Window;
            var settings = e.NewValue as IWindowPlacementSettings;
            if (window == null || settings == null)
            {
                return;
            }

            if (new WindowInteropHelper(window).Handle != IntPtr.Zero)
            {
                Load(window, settings);
            }
            else
            {
                window.SourceInitialized += (sender, args) => Load(window, settings);
            }

            window.Closing += (sender, args) => Save(window, settings);
        }

        private static void Load(Window window, IWindowPlacementSettings settings)
        {
            settings.Reload();
            if (settings.Placement == null)
            {
                return;
            }

            WINDOWPLACEMENT placement = settings.Placement.Value;
            placement.length = Marshal.SizeOf(typeof(WINDOWPLACEMENT));
            placement.flags = 0;
            // A window is never restored minimized.
            placement.showCmd = placement.showCmd == SW_SHOWMINIMIZED ? SW_SHOWNORMAL : placement.showCmd;
            SetWindowPlacement(new WindowInteropHelper(window).Handle, ref placement);
        }

        private static void Save(Window window, IWindowPlacementSettings settings)
        {
            WINDOWPLACEMENT placement;
            if (GetWindowPlacement(new WindowInteropHelper(window).Handle, out placement))
            {
                settings.Placement = placement;
                settings.Save();
            }
        }
    }
}
