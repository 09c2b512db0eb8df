/*
 * Gives the video display numbers for control, one for participants and one for facilitators; as
 * uint values they can never be negative.
 */
namespace MelviNor.Client.MeetingController.EventArguments
{
    public class VideoDisplayNumberForControlNotificationEventArgs
    {
        public uint ParticipantNumber { get; private set; }
        public uint FacilitatorNumber { get; private set; }

        public VideoDisplayNumberForControlNotificationEventArgs(uint participantNumber, uint facilitatorNumber)
        {
            ParticipantNumber = participantNumber;
            FacilitatorNumber = facilitatorNumber;
        }
    }
}
