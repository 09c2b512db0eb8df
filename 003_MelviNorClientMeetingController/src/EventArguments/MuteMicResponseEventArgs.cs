/*
 * Reports, for one int invite id, whether muting its microphone succeeded; both values are public,
 * writable fields.
 */
namespace MelviNor.Client.MeetingController.EventArguments
{
    public class MuteMicResponseEventArgs
    {
        public int InviteID;
        public bool IsSuccessful;

        public MuteMicResponseEventArgs(int inviteID, bool isSuccessful)
        {
            this.InviteID = inviteID;
            this.IsSuccessful = isSuccessful;
        }
    }
}
