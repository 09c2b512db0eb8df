/*
 * Event codes that are negative and consecutive, starting at int.MinValue plus one (-2147483648 +
 * 1 = -2147483647), so none of them equals 0, the enum default.
 */
namespace MelviNor.Client.VoicemeetingManaged
{
    public enum VoiceMeetingCommonEvent
    {
        LinphoneWasapiCaptureInterfaceError = -2147483647,
        LinphoneWasapiRenderInterfaceError = -2147483646, // LINPHONE_WASAPI_RENDER_ERROR
        LinphoneWasapiNotCaptured = -2147483645,
        LinphoneCameraFailedStartCapturing = -2147483644, // camera failed to start capturing

        LinphoneMixedRecordingStarted = -2147483643, // record meeting
        LinphoneMixedRecordingClosed = -2147483642,
        LinphoneMixedRecordingError = -2147483641,

        LinphoneWasapiMicrophoneAccessDeny = -2147483640, // get mic access failed
        LinphoneWasapiCaptureInterfaceInitialized = -2147483639,
        /// <summary>
        /// A new member placed after this one with no explicit value would take -2147483637.
        /// </summary>
        LinphoneAppAuidoCaptureError = -2147483638
    };
}
