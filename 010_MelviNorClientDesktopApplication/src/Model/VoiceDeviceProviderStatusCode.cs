using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.VoicemeetingManaged;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// Status codes for the device errors the voice engine reports through its common events,
    /// in HTTP style: 401 for a device the system denies access to, 500 for a device that fails.
    /// </summary>
    public static class VoiceDeviceProviderStatusCode
    {
        public enum CommonEventCode
        {
            http_401 = 401,
            http_500 = 500
        }

        /// <summary>
        /// The code of an engine event, or null for an event that is not a device error.
        /// </summary>
        public static CommonEventCode? FromCommonEvent(VoiceMeetingCommonEvent commonEvent)
        {
            switch (commonEvent)
            {
                case VoiceMeetingCommonEvent.LinphoneWasapiMicrophoneAccessDeny:
                    return CommonEventCode.http_401;
                case VoiceMeetingCommonEvent.LinphoneWasapiCaptureInterfaceError:
                case VoiceMeetingCommonEvent.LinphoneWasapiRenderInterfaceError:
                case VoiceMeetingCommonEvent.LinphoneCameraFailedStartCapturing:
                case VoiceMeetingCommonEvent.LinphoneMixedRecordingError:
                case VoiceMeetingCommonEvent.LinphoneAppAuidoCaptureError:
                    return CommonEventCode.http_500;
                default:
                    return null;
            }
        }

        /// <summary>
        /// What the user is told about a device error.
        /// </summary>
        public static string MessageOf(VoiceMeetingCommonEvent commonEvent)
        {
            switch (commonEvent)
            {
                case VoiceMeetingCommonEvent.LinphoneWasapiMicrophoneAccessDeny:
                    return Strings.MicrophoneDeny;
                case VoiceMeetingCommonEvent.LinphoneCameraFailedStartCapturing:
                    return Strings.CameraStartCapturingFailed;
                case VoiceMeetingCommonEvent.LinphoneWasapiCaptureInterfaceError:
                    return Strings.MicrophoneIsNotWorking;
                default:
                    return commonEvent.ToString();
            }
        }
    }
}
