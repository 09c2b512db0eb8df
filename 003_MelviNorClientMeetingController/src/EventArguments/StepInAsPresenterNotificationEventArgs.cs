using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// StepInAsPresenterNotificationEventArgs
    /// </summary>
    public class StepInAsPresenterNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// StepInAsPresenterNotificationEventArgs
        /// </summary>
        /// <param name="participantId"></param>
        /// <param name="clientID"></param>
        public StepInAsPresenterNotificationEventArgs(Guid participantId, Guid clientID)
        {
            // Identifies the participant stepping in as presenter. It carries the same participant
            // and client identifier pair as the raise hand events.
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
