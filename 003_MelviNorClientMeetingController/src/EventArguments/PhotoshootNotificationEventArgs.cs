/*
 * Carries a photo-shoot request: the requesting participant's ID and a Guid access token sent with
 * it.
 */
using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    public class PhotoshootNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// PhotoshootNotificationEventArgs
        /// </summary>
        /// <param name="SenderParticipantId"></param>
        /// <param name="AccessToken"></param>
        public PhotoshootNotificationEventArgs(Guid SenderParticipantId, Guid AccessToken)
        {
            // The parameters reuse the property names, so the this qualifier is required. Without
            // it both properties would remain Guid.Empty.
            this.SenderParticipantId = SenderParticipantId;
            this.AccessToken = AccessToken;
        }

        /// <summary>
        /// 要求攝影參與者
        /// </summary>
        public Guid SenderParticipantId { get; private set; }

        /// <summary>
        /// AccessToken
        /// </summary>
        public Guid AccessToken { get; private set; }
    }
}
