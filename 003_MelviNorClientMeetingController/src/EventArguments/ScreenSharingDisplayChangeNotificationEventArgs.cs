/*
 * Carries the new desktop width and height for a screen-sharing display change.
 */
using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// 變更影像顯示顯示設定
    /// </summary>
    public class ScreenSharingDisplayChangeNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// These are public fields rather than private-set properties, so any handler can overwrite
        /// the size that later handlers see. No range check rejects zero or negative values.
        /// </summary>
        public int DesktopWidth;
        public int DesktopHeight;

        /// <summary>
        /// ScreenSharingDisplayChangeNotificationEventArgs
        /// </summary>
        /// <param name="desktopWidth"></param>
        /// <param name="desktopHeight"></param>
        public ScreenSharingDisplayChangeNotificationEventArgs(int desktopWidth, int desktopHeight)
        {
            DesktopWidth = desktopWidth;
            DesktopHeight = desktopHeight;
        }
    }
}
