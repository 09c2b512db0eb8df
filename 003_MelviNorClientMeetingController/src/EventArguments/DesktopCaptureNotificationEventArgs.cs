/*
 * Carries a desktop-capture request: the ID of the participant who asked for it and a Guid access
 * token that comes with the request.
 */
using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// DesktopCaptureNotificationEventArgs
    /// </summary>
    public class DesktopCaptureNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// DesktopCaptureNotificationEventArgs
        /// </summary>
        /// <param name="SenderParticipantId"></param>
        /// <param name="AccessToken"></param>
        public DesktopCaptureNotificationEventArgs(Guid SenderParticipantId, Guid AccessToken)
        {
            // The parameters share the property names, so the this qualifier is needed. Without it
            // both properties would stay at Guid.Empty.
            this.SenderParticipantId = SenderParticipantId;
            this.AccessToken = AccessToken;
        }

        /// <summary>
        /// 要求發送螢幕截圖參與者
        /// </summary>
        public Guid SenderParticipantId { get; private set; }

        /// <summary>
        /// Token
        /// </summary>
        public Guid AccessToken { get; private set; }
    }
}
