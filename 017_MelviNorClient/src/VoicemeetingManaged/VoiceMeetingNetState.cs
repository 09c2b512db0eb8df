/*
 * Network states where 0 is none and 1 is connected, and every value from 2 to 7 is an ERR_
 * member.
 */
namespace MelviNor.Client.VoicemeetingManaged
{
    public enum VoiceMeetingNetState
    {
        TOVM_NETSTATE_NONE = 0,
        TOVM_NETSTATE_CONNECTED,
        TOVM_NETSTATE_ERR_INTERNAL,
        TOVM_NETSTATE_ERR_DNS,
        TOVM_NETSTATE_ERR_SIP_CONNECT,
        TOVM_NETSTATE_ERR_SIP_READ,
        TOVM_NETSTATE_ERR_RTP_LOST,
        TOVM_NETSTATE_ERR_SIP_RECONNECT
    }
}
