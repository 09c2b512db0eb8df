using System.Runtime.InteropServices;

namespace MelviNor.Client.UIFramework.Native
{
    /// <summary>
    /// Win32 RECT, edges in device pixels; right and bottom are exclusive.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;

        public RECT(int left, int top, int right, int bottom)
        {
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
        }

        public int Width
        {
            get { return right - left; }
        }

        public int Height
        {
            get { return bottom - top; }
        }

        public override string ToString()
        {
            return string.Format("left: {0}, top: {1}, right: {2}, bottom: {3}", left, top, right, bottom);
        }
    }
}
