/*
 * Sign-in and conference states in sequence; SignedOut is zero and so the default.
 */
namespace MelviNor.Client.Desktop.Application.Model.Agent
{
    public enum VidyoStatusType
    {
        SignedOut,
        Signing,
        SignedIn,
        JoiningConference,
        ConferenceActive,
        ConferenceEnded
    }
}
