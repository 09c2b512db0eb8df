/*
 * Window message codes: custom eraser and pen input messages offset from WM_USER (0x0400), so
 * WM_ERASEMODE_ON is 1024 + 300 = 1324, alongside standard system message codes.
 */
namespace MelviNor.Client.Desktop.Application.Model
{
    public static class VM_Messages
    {
        public const int WM_USER = 0x0400;
        public const int WM_ERASEMODE_ON = WM_USER + 300;
        public const int WM_ERASEMODE_OFF = WM_USER + 301;

        public const int WM_PEN_CHG_INPUTMODE = WM_USER + 302;

        public const int WM_QUERYENDSESSION = 0x0011;
        public const int WM_ENDSESSION = 0x0016;

        public const int WM_DEVICECHANGE = 0x0219;
        public const int WM_DPICHANGED = 0x02E0;
        public const int WM_SHOWWINDOW = 0x00000018;
        public const int WM_DISPLAYCHANGE = 0x007E;
    }
}
