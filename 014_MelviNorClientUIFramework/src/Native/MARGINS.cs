/*
 * Four int margin widths laid out in declaration order for interop.
 */
namespace MelviNor.Client.UIFramework.Native
{
    public struct MARGINS
    {
        public int leftWidth;
        public int rightWidth;
        public int topHeight;
        public int bottomHeight;
    }
}
