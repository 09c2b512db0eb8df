using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.Utilities
{
    /// <summary>
    /// A hidden window registered for the shell's notices about top-level windows, so the list
    /// of applications to share follows the windows that open, close, come to the front or change
    /// their title. Each event passes "handle:title".
    /// </summary>
    public class ShellHookForm : Form
    {
        private const int HSHELL_WINDOWCREATED = 1;
        private const int HSHELL_WINDOWDESTROYED = 2;
        private const int HSHELL_REDRAW = 6;
        private const int HSHELL_RUDEAPPACTIVATED = 0x8004;

        private readonly int shellHookMessage;
        private bool isRegistered;

        public event EventHandler<string> WindowCreatedEvent;
        public event EventHandler<string> WindowClosedEvent;
        public event EventHandler<string> WindowRudeAppActivated;
        public event EventHandler<string> WindowTitleChanged;

        public ShellHookForm()
        {
            ShowInTaskbar = false;
            shellHookMessage = RegisterWindowMessage("SHELLHOOK");
            isRegistered = RegisterShellHookWindow(Handle);
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == shellHookMessage)
            {
                var data = string.Format("{0}:{1}", m.LParam.ToInt32(), GetTitle(m.LParam));
                switch (m.WParam.ToInt32())
                {
                    case HSHELL_WINDOWCREATED:
                        WindowCreatedEvent.RaiseEvent(this, data);
                        break;
                    case HSHELL_WINDOWDESTROYED:
                        WindowClosedEvent.RaiseEvent(this, data);
                        break;
                    case HSHELL_RUDEAPPACTIVATED:
                        WindowRudeAppActivated.RaiseEvent(this, data);
                        break;
                    case HSHELL_REDRAW:
                        WindowTitleChanged.RaiseEvent(this, data);
                        break;
                }
            }
            base.WndProc(ref m);
        }

        private static string GetTitle(IntPtr hwnd)
        {
            var title = new StringBuilder(256);
            GetWindowText(hwnd, title, title.Capacity);
            return title.ToString();
        }

        protected override void Dispose(bool disposing)
        {
            if (isRegistered)
            {
                DeregisterShellHookWindow(Handle);
                isRegistered = false;
            }
            base.Dispose(disposing);
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int RegisterWindowMessage(string message);

        [DllImport("user32.dll")]
        private static extern bool RegisterShellHookWindow(IntPtr hwnd);

        [DllImport("user32.dll")]
        private static extern bool DeregisterShellHookWindow(IntPtr hwnd);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetWindowText(IntPtr hwnd, StringBuilder text, int maxCount);
    }
}
