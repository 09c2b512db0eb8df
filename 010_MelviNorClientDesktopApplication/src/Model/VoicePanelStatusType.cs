/*
 * Voice panel states; vEnded is zero and therefore the default.
 */
namespace MelviNor.Client.Desktop.Application.Model
{
    public enum VoicePanelStatusType
    {
        vEnded,
        vEnding,
        vJoining,
        vStarted,
        vConfirm
    }
}
