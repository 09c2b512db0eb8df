using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// RaiseHandNotificationEventArgs
    /// </summary>
    public class RaiseHandNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// RaiseHandNotificationEventArgs
        /// </summary>
        /// <param name="participantId"></param>
        /// <param name="clientID"></param>
        public RaiseHandNotificationEventArgs(Guid participantId, Guid clientID)
        {
            // Identifies who raised a hand. The cancel, approve, step back and step in events
            // carry the same pair.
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
