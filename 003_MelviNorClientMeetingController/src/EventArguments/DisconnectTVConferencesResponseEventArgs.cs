/*
 * Reports whether disconnecting TV conferences succeeded, in one public field that stays writable
 * after construction.
 */
namespace MelviNor.Client.MeetingController.EventArguments
{
    public class DisconnectTVConferencesResponseEventArgs
    {
        public bool IsSuccessful;

        public DisconnectTVConferencesResponseEventArgs(bool isSuccessful)
        {
            this.IsSuccessful = isSuccessful;
        }
    }
}
