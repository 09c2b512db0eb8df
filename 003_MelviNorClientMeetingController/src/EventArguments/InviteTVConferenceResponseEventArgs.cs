/*
 * Reports whether a TV conference invite succeeded; its invite id is a string, while the mute and
 * disconnect replies here use int.
 */
namespace MelviNor.Client.MeetingController.EventArguments
{
    public class InviteTVConferenceResponseEventArgs
    {
        public string InviteID;
        public bool IsSuccessful;

        public InviteTVConferenceResponseEventArgs(string inviteID, bool isSuccessful)
        {
            this.InviteID = inviteID;
            this.IsSuccessful = isSuccessful;
        }
    }
}
