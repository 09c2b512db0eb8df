/*
 * Reports, for one int invite id, whether disconnecting its video device succeeded; both are
 * public fields that stay writable.
 */
namespace MelviNor.Client.MeetingController.EventArguments
{
    public class DisconnectVideoDeviceResponseEventArgs
    {
        public int InviteID;
        public bool IsSuccessful;

        public DisconnectVideoDeviceResponseEventArgs(int inviteID, bool isSuccessful)
        {
            this.InviteID = inviteID;
            this.IsSuccessful = isSuccessful;
        }
    }
}
