/*
 * Explicit error codes 0 to 4, so an unset value reads as TOVM_ERROR_NONE.
 */
namespace MelviNor.Client.VoicemeetingManaged
{
    public enum VoiceMeetingError
    {
        TOVM_ERROR_NONE = 0,
        TOVM_ERROR_REGISTRATION_IO_ERROR = 1,
        TOVM_ERROR_NOTFOUND = 2,
        TOVM_ERROR_SIP_TIMEOUT = 3,
        TOVM_ERROR_RTP_TIMEOUT = 4
    };
}
