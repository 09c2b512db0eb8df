using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// GuestJoinRequestNotificationEventArgs
    /// </summary>
    public class GuestJoinRequestNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// GuestJoinRequestNotificationEventArgs
        /// </summary>
        /// <param name="participantId"></param>
        /// <param name="guestName"></param>
        public GuestJoinRequestNotificationEventArgs(Guid participantId, string guestName)
        {
            // ParticipantId, not GuestName, identifies the guest. GuestName is passed through as
            // received, with no trimming and no null check.
            ParticipantId = participantId;
            GuestName = guestName;
        }

        /// <summary>
        /// 參與者ID
        /// </summary>
        public Guid ParticipantId { get; private set; }

        /// <summary>
        /// 訪賓姓名
        /// </summary>
        public string GuestName { get; private set; }
    }
}
