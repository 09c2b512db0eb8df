using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

namespace MelviNor.Client.UIFramework.Helper
{
    /// <summary>
    /// Opens and closes the Windows touch keyboard (TabTip) for password and text boxes on touch
    /// screens. IsOpening stays true from Open until Close.
    /// </summary>
    public static class SoftKeyboardHelper
    {
        private const uint WM_SYSCOMMAND = 0x0112;
        private const int SC_CLOSE = 0xF060;
        private const string KeyboardWindowClass = "IPTip_Main_Window";

        public static bool IsOpening { get; private set; }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll")]
        private static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        public static void Open()
        {
            string tabTip = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), @"microsoft shared\ink\TabTip.exe");
            if (File.Exists(tabTip))
            {
                Process.Start(tabTip);
                IsOpening = true;
            }
        }

        public static void Close()
        {
            IsOpening = false;
            IntPtr keyboard = FindWindow(KeyboardWindowClass, null);
            if (keyboard != IntPtr.Zero)
            {
                PostMessage(keyboard, WM_SYSCOMMAND, new IntPtr(SC_CLOSE), IntPtr.Zero);
            }
        }
    }
}
