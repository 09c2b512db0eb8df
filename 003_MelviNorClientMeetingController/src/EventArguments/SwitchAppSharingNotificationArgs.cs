/*
 * Carries the new desktop height and width when app sharing switches, with no URL, unlike
 * StartAppSharingNotificationArgs; height comes first in the constructor.
 */
using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    public class SwitchAppSharingNotificationArgs : EventArgs
    {
        public int DesktopHeight;
        public int DesktopWidth;

        public SwitchAppSharingNotificationArgs(int desktopHeight, int desktoopWidth)
        {
            this.DesktopHeight = desktopHeight;
            this.DesktopWidth = desktoopWidth;
        }
    }
}
