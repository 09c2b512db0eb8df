/*
 * Overlays mouse, keyboard and hardware input at offset zero as a union, so writing one field
 * overwrites the others.
 */
using System.Runtime.InteropServices;

namespace MelviNor.Client.UIFramework.Native
{
    [StructLayout(LayoutKind.Explicit)]
    public struct MOUSEKEYBDHARDWAREINPUT
    {
        [FieldOffset(0)]
        public MOUSEINPUT Mouse;
        [FieldOffset(0)]
        public KEYBDINPUT Keyboard;
        [FieldOffset(0)]
        public HARDWAREINPUT Hardware;
    }
}
