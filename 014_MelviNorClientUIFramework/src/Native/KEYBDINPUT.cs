using System;

namespace MelviNor.Client.UIFramework.Native
{
    /// <summary>
    /// Win32 KEYBDINPUT, the keyboard member of the SendInput union.
    /// </summary>
    public struct KEYBDINPUT
    {
        public ushort Vk;
        public ushort Scan;
        public uint Flags;
        public uint Time;
        public IntPtr ExtraInfo;
    }
}
