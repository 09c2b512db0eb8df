using System;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// A device or engine error to show to the user: the provider's status code and its message.
    /// </summary>
    public class LinphoneErrorMessageNotificationEventArgs : EventArgs
    {
        public VoiceDeviceProviderStatusCode.CommonEventCode CommonEventCode { get; private set; }

        public string Message { get; private set; }

        public LinphoneErrorMessageNotificationEventArgs(VoiceDeviceProviderStatusCode.CommonEventCode commonEventCode, string message)
        {
            CommonEventCode = commonEventCode;
            Message = message;
        }
    }
}
