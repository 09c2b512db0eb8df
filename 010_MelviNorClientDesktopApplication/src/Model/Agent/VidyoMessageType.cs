/*
 * Three message kinds; with no neutral member, the default is VidyoInitError.
 */
namespace MelviNor.Client.Desktop.Application.Model.Agent
{
    public enum VidyoMessageType
    {
        VidyoInitError,
        FailedToJoinConference,
        Initializing
    }
}
