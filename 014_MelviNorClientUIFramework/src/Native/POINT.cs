using System.Runtime.InteropServices;

namespace MelviNor.Client.UIFramework.Native
{
    /// <summary>
    /// Win32 POINT, in device pixels.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int X;
        public int Y;

        public POINT(int x, int y)
        {
            X = x;
            Y = y;
        }

        public override string ToString()
        {
            return string.Format("{0},{1}", X, Y);
        }
    }
}
