/*
 * Reports whether changing the video control mode succeeded, as a flag only the constructor sets.
 */
namespace MelviNor.Client.MeetingController.EventArguments
{
    public class VideoControlModeChangedResponseEventArgs
    {
        public bool IsSuccessful { get; private set; }

        public VideoControlModeChangedResponseEventArgs(bool isSuccessful)
        {
            IsSuccessful = isSuccessful;
        }
    }
}
