/*
 * Converts the desktop's horizontal DPI into a ratio to 96 DPI; for example, 144 DPI gives 1.5.
 */
using System.Drawing;
using System.Runtime.Remoting.Messaging;
using System.Windows;

namespace TOZoomCanvas
{
    public class TOZoomHelper
    {
        /// <summary>
        /// ディスプレイの物理解像度と見かけの解像度はスケーリングにより異なるので調整する
        /// </summary>
        public static double DpiScaleRate
        {
            get { return Graphics.FromHwnd(System.IntPtr.Zero).DpiX / 96.0f; }
        }
    }
}
