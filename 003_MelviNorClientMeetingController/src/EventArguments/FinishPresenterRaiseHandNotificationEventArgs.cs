using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// FinishPresenterRaiseHandNotificationEventArgs
    /// </summary>
    public class FinishPresenterRaiseHandNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// FinishPresenterRaiseHandNotificationEventArgs
        /// </summary>
        /// <param name="participantId"></param>
        /// <param name="clientID"></param>
        public FinishPresenterRaiseHandNotificationEventArgs(Guid participantId, Guid clientID)
        {
            // Identifies the participant whose presenter raise hand finished. It carries the same
            // identifier pair as the other raise hand events.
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
