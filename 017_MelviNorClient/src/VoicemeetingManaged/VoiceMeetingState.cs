/*
 * Meeting states and notify codes in one enum, with values 0 to 16 set explicitly and the rest
 * numbered implicitly.
 */
namespace MelviNor.Client.VoicemeetingManaged
{
    public enum VoiceMeetingState
    {
        TOVM_STATE_NONE = 0,
        TOVM_STATE_CREATED = 1,
        TOVM_STATE_INITIALIZED = 2,
        TOVM_STATE_EC_TEST_START = 3,
        TOVM_STATE_EC_TESTING = 4,
        TOVM_STATE_STARTED = 5,
        TOVM_STATE_REGISTERING = 6,
        TOVM_STATE_REGISTERED = 7,
        TOVM_STATE_CALLING = 8,
        TOVM_STATE_CONNECTED = 9,
        TOVM_STATE_STREAMSRUNNING = 10,
        TOVM_STATE_DEVICECHANGE = 11,
        TOVM_STATE_TERMINATED_FROM_SERVER = 12,
        TOVM_STATE_PAUSED = 13,
        TOVM_STATE_RESUMING = 14,
        TOVM_STATE_UPDATING = 15,
        TOVM_STATE_TERMINATING = 16,
        /// <summary>
        /// Implicit numbering goes on from 16, so TERMINATED is 17 and CAMERA_OFF is 24, and a
        /// member inserted above here would shift every value after it.
        /// </summary>
        TOVM_STATE_TERMINATED,
        TOVM_STATE_UNREGISTERING,
        TOVM_STATE_UNREGISTERED,
        TOVM_STATE_STOPPED,
        TOVM_NOTIFY_INFO,
        TOVM_NOTIFY_APPSHARERUNNING,
        TOVM_STATE_TERMINATED_UNEXPECTED_ERROR,
        TOVM_STATE_CAMERA_OFF
    }
}
