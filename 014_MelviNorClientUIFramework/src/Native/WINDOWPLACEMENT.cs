using System;
using System.Runtime.InteropServices;

namespace MelviNor.Client.UIFramework.Native
{
    /// <summary>
    /// Win32 WINDOWPLACEMENT as Get/SetWindowPlacement use it; serializable so the window settings
    /// can store it in the user configuration.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential)]
    public struct WINDOWPLACEMENT
    {
        public int length;
        public int flags;
        public int showCmd;
        public POINT minPosition;
        public POINT maxPosition;
        public RECT normalPosition;
    }
}
