/*
 * Two device events, where TOVM_ADD is 0 and is the default and TOVM_REMOVE is 1.
 */
namespace MelviNor.Client.VoicemeetingManaged
{
    public enum VoiceDeviceEvent
    {
        TOVM_ADD = 0,
        TOVM_REMOVE
    };
}
