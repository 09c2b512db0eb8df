using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// DirectNominationNotificationEventArgs
    /// </summary>
    public class DirectNominationNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// DirectNominationNotificationEventArgs
        /// </summary>
        /// <param name="participantId"></param>
        /// <param name="fileId"></param>
        /// <param name="clientID"></param>
        public DirectNominationNotificationEventArgs(Guid participantId, Guid? fileId, Guid clientID)
        {
            ParticipantId = participantId;
            // FileId is nullable, so a handler must tell null apart from a real ID. Null and
            // Guid.Empty are different values here.
            FileId = fileId;
            ClientID = clientID;
        }

        /// <summary>
        /// 參與者ID
        /// </summary>
        public Guid ParticipantId { get; private set; }

        /// <summary>
        /// 共享檔案ID
        /// </summary>
        public Guid? FileId { get; private set; }

        /// <summary>
        /// 參與者TCC送出的雲端ID
        /// </summary>
        public Guid ClientID { get; private set; }
    }
}
