/*
 * Carries a VideoAutoSwitching message received as a notification; it does not derive from
 * EventArgs, and only its constructor sets it.
 */
using ProtoBuf.Message;

namespace MelviNor.Client.MeetingController.EventArguments
{
    public class VideoAutoSwitchingNotificationEventArgs
    {
        public VideoAutoSwitching VideoAutoSwitching { get; private set; }

        public VideoAutoSwitchingNotificationEventArgs(VideoAutoSwitching videoAutoSwitching)
        {
            VideoAutoSwitching = videoAutoSwitching;
        }
    }
}
