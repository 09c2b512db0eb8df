/*
 * Holds the settings for one share connection in public fields with no checks: Host, User, Pass,
 * Conference, WHandle, ConnectMode, desktop-share flag and audio capture options.
 */
namespace MelviNor.Client.VoicemeetingManaged
{
    public class ConnectAppShareArgs
    {
        public string Host;
        public string User;
        public string Pass;
        public string Conference;
        public uint WHandle;
        public ConnectMode ConnectMode;
        public bool IsDesktopShare;
        public uint AudioCaptureProcessId;
        public bool IncludeAudioProcessTree;
        public bool AudioCaptureEnable;
    }
}
