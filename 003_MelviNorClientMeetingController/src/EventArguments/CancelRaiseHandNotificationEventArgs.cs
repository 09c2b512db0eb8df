using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// CancelRaiseHandNotificationEventArgs
    /// </summary>
    public class CancelRaiseHandNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// CancelRaiseHandNotificationEventArgs
        /// </summary>
        /// <param name="participantId"></param>
        /// <param name="clientID"></param>
        public CancelRaiseHandNotificationEventArgs(Guid participantId, Guid clientID)
        {
            // Carries the same identifier pair as the raise hand notification, so a handler can
            // match this cancellation to the earlier raise hand.
            ParticipantId = participantId;
            ClientID = clientID;
        }

        /// <summary>
        /// 參與者ID
        /// </summary>
        public Guid ParticipantId { get; private set; }

        /// <summary>
        /// 參與者TCC送出的雲端ID
        /// </summary>
        public Guid ClientID { get; private set; }
    }
}
