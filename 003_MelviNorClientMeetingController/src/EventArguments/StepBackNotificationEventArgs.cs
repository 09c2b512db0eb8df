using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// StepBackNotificationEventArgs
    /// </summary>
    public class StepBackNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// StepBackNotificationEventArgs
        /// </summary>
        /// <param name="participantId"></param>
        /// <param name="clientID"></param>
        public StepBackNotificationEventArgs(Guid participantId, Guid clientID)
        {
            // Identifies the participant stepping back. It carries the same identifier pair as the
            // raise hand events.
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
