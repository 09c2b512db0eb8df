/*
 * Reports whether a video auto-switching request succeeded, as a flag only the constructor sets.
 */
namespace MelviNor.Client.MeetingController.EventArguments
{
    public class VideoAutoSwitchingResponseEventArgs
    {
        public bool IsSuccessful { get; private set; }

        public VideoAutoSwitchingResponseEventArgs(bool isSuccessful)
        {
            IsSuccessful = isSuccessful;
        }
    }
}
