/*
 * Gives a single video display number, a uint set only in the constructor.
 */
namespace MelviNor.Client.MeetingController.EventArguments
{
    public class VideoDisplayNumberNotificationEventArgs
    {
        public uint DisplayNumber { get; private set; }

        public VideoDisplayNumberNotificationEventArgs(uint displayNumber)
        {
            DisplayNumber = displayNumber;
        }
    }
}
