/*
 * Starts application sharing with the URL to connect to and the desktop size; the constructor
 * takes height before width, so swapped arguments compile silently.
 */
using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    public class StartAppSharingNotificationArgs : EventArgs
    {
        public string AppSharingURL;
        public int DesktopHeight;
        public int DesktopWidth;

        public StartAppSharingNotificationArgs(string appSharingURL, int desktopHeight, int desktoopWidth)
        {
            this.AppSharingURL = appSharingURL;
            this.DesktopHeight = desktopHeight;
            this.DesktopWidth = desktoopWidth;
        }
    }
}
