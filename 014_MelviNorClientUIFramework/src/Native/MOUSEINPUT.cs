/*
 * Holds one mouse event's coordinates, data, flags, time and extra pointer for native calls.
 */
using System;

namespace MelviNor.Client.UIFramework.Native
{
    public struct MOUSEINPUT
    {
        public int X;
        public int Y;
        public uint MouseData;
        public uint Flags;
        public uint Time;
        public IntPtr ExtraInfo;
    }
}
