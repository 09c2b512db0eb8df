/*
 * Carries the new VideoControlMode from a notification, exposed through the property spelled
 * VideoContorolMode and set only in the constructor.
 */
using ProtoBuf.Message;

namespace MelviNor.Client.MeetingController.EventArguments
{
    public class VideoControlModeChangedNotificationEventArgs
    {
        public VideoControlMode VideoContorolMode { get; private set; }

        public VideoControlModeChangedNotificationEventArgs(VideoControlMode videoControlMode)
        {
            VideoContorolMode = videoControlMode;
        }
    }
}
