/*
 * Integer-valued enums shared with the native voicemeeting layer, each member pinned to an
 * explicit number, so int casts such as those in ECMiddleWare.SetAgc and SetNS always send fixed
 * values.
 */
namespace MelviNor.Client.VoicemeetingManaged
{
    public enum AgcMode
    {
        kAdaptiveAnalog = 0,
        kAdaptiveDigital = 1,
        kFixedDigital = 2
    }

    public enum BoolPlusSelectable
    {
        False = 0,
        True = 1,
        Selectable = 2
    }

    public enum ConnectMode
    {
        TOVM_CONNECTMODE_LOW = 0,
        TOVM_CONNECTMODE_NORMAL = 1,
        TOVM_CONNECTMODE_HIGH = 2,
        TOVM_CONNECTMODE_POOR = 3,
        Server = 4
    }

    public enum MSAVRecMode
    {
        MSAVRecModeAudioOnly = 0,
        MSAVRecModeAudioVideo = 1
    }

    public enum NoiseSuppressionLevel
    {
        kLow = 0,
        kModerate = 1,
        kHigh = 2,
        kVeryHigh = 3,
        kOff = 4,
        SelectDefault = 5,
        Level40db = 6
    }

    public enum StreamDirection
    {
        TOVM_DIRECTION_SENDRECV = 0,
        TOVM_DIRECTOIN_RECVONLY = 1,
        TOVM_DIRECTION_SENDONLY = 2,
        /// <summary>
        /// Inactive is 3 here, whereas SBStreamDirection uses 4.
        /// </summary>
        TOVM_DIRECTION_INACTIVE = 3
    }

    public enum TOVDTState
    {
        TOVDT_STATE_NONE = 0,
        TOVDT_STATE_CREATED = 1,
        TOVDT_STATE_STARTED = 2
    }

    public enum TOVMLinphoneCoreType
    {
        TOVM_LINPHONE_CORE_TYPE_MAIN = 0,
        TOVM_LINPHONE_CORE_TYPE_VDTEST = 1,
        TOVM_LINPHONE_CORE_TYPE_ADTEST = 2,
        /// <summary>
        /// The sub core types sit at 1001 and 1002, apart from the 0 to 2 range; the invalid marker
        /// is -1.
        /// </summary>
        TOVM_LINPHONE_CORE_TYPE_SUB1 = 1001,
        TOVM_LINPHONE_CORE_TYPE_SUB2 = 1002,
        LINPHONECORE_TYPE_INVALID = -1
    }
}
