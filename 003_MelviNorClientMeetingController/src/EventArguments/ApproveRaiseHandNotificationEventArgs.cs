using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// ApproveRaiseHandNotificationEventArgs
    /// </summary>
    public class ApproveRaiseHandNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// ApproveRaiseHandNotificationEventArgs
        /// </summary>
        /// <param name="participantId"></param>
        /// <param name="clientID"></param>
        public ApproveRaiseHandNotificationEventArgs(Guid participantId, Guid clientID)
        {
            // Identifies whose raised hand was approved. The raise hand, cancel, step back and
            // step in events carry the same participant and client pair.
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
