/*
 * Three device capability values, and default gives the zero member TOVM_IGONRE.
 */
namespace MelviNor.Client.VoicemeetingManaged
{
    public enum VoiceDeviceCapability
    {
        TOVM_IGONRE = 0,
        TOVM_MIC,
        TOVM_SPEAKER
    };
}
