using System;
using System.Reflection;
using System.Runtime.InteropServices;
using log4net;

namespace MelviNor.Client.UIFramework.DeviceChecker
{
    /// <summary>
    /// Has Windows tell the main window when a device comes or goes (WM_DEVICECHANGE for every
    /// device interface class) and logs each arrival and removal with the device's name. The
    /// sound and video device lists follow by themselves (MultimediaDeviceControl's watcher).
    /// </summary>
    public class DeviceChecker
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const int WM_DEVICECHANGE = 0x0219;
        private const int DEVICE_NOTIFY_WINDOW_HANDLE = 0x00000000;
        private const int DEVICE_NOTIFY_ALL_INTERFACE_CLASSES = 0x00000004;

        public static DeviceChecker Instance { get; } = new DeviceChecker();

        private IntPtr notificationHandle = IntPtr.Zero;

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr RegisterDeviceNotification(IntPtr hRecipient, ref DEV_BROADCAST_DEVICEINTERFACE notificationFilter, int flags);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool UnregisterDeviceNotification(IntPtr handle);

        private DeviceChecker()
        {
        }

        /// <summary>
        /// Registers the window for the device notifications; WndProc must be hooked to it.
        /// </summary>
        public void Init(IntPtr windowHandle)
        {
            var filter = new DEV_BROADCAST_DEVICEINTERFACE
            {
                dbcc_devicetype = (int)DeviceChangeType.DBT_DEVTYP_DEVICEINTERFACE
            };
            filter.dbcc_size = Marshal.SizeOf(filter);
            notificationHandle = RegisterDeviceNotification(windowHandle, ref filter, DEVICE_NOTIFY_WINDOW_HANDLE | DEVICE_NOTIFY_ALL_INTERFACE_CLASSES);
        }

        /// <summary>
        /// Ends the notifications Init asked for.
        /// </summary>
        public void Final()
        {
            if (notificationHandle != IntPtr.Zero)
            {
                UnregisterDeviceNotification(notificationHandle);
                notificationHandle = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Logs device-interface arrivals and removals; every message is left to the window.
        /// </summary>
        public IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_DEVICECHANGE && lParam != IntPtr.Zero
                && ((int)wParam == (int)DeviceChangeEvent.DBT_DEVICEARRIVAL || (int)wParam == (int)DeviceChangeEvent.DBT_DEVICEREMOVECOMPLETE))
            {
                var header = (DEV_BROADCAST_HDR)Marshal.PtrToStructure(lParam, typeof(DEV_BROADCAST_HDR));
                if (header.dbch_devicetype == (uint)DeviceChangeType.DBT_DEVTYP_DEVICEINTERFACE)
                {
                    var device = (DEV_BROADCAST_DEVICEINTERFACE)Marshal.PtrToStructure(lParam, typeof(DEV_BROADCAST_DEVICEINTERFACE));
                    logger.InfoFormat("{0}: {1}", (DeviceChangeEvent)(int)wParam, device.dbcc_name);
                }
            }
            return IntPtr.Zero;
        }
    }
}
