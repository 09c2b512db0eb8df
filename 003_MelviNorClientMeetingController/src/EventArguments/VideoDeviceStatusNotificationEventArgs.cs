/*
 * Carries a list of VideoDeviceStatus entries from a notification, in a public, writable field
 * holding the caller's list rather than a copy.
 */
using ProtoBuf.Message;
using System.Collections.Generic;

namespace MelviNor.Client.MeetingController.EventArguments
{
    public class VideoDeviceStatusNotificationEventArgs
    {
        public List<VideoDeviceStatus> VideoDeviceStatuses;

        public VideoDeviceStatusNotificationEventArgs(List<VideoDeviceStatus> videoDeviceStatuses)
        {
            this.VideoDeviceStatuses = videoDeviceStatuses;
        }
    }
}
