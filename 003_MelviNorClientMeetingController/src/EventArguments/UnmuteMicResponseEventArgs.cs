/*
 * Reports, for one int invite id, whether unmuting its microphone succeeded; both values are
 * public, writable fields.
 */
namespace MelviNor.Client.MeetingController.EventArguments
{
    public class UnmuteMicResponseEventArgs
    {
        public int InviteID;
        public bool IsSuccessful;

        public UnmuteMicResponseEventArgs(int inviteID, bool isSuccessful)
        {
            this.InviteID = inviteID;
            this.IsSuccessful = isSuccessful;
        }
    }
}
