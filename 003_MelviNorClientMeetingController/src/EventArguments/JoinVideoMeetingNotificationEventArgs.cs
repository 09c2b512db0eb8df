/*
 * Tells handlers whether a given participant joins the video meeting by pairing the participant ID
 * with a flag.
 */
using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    public class JoinVideoMeetingNotificationEventArgs
    {
        /// <summary>
        /// JoinVideoMeetingNotificationEventArgs
        /// </summary>
        /// <param name="participantId"></param>
        /// <param name="joinVideoMeeting"></param>
        public JoinVideoMeetingNotificationEventArgs(Guid participantId, bool joinVideoMeeting)
        {
            // Both values are set only here, and the private setters keep them fixed for the
            // lifetime of the object.
            ParticipantId = participantId;
            JoinVideoMeeting = joinVideoMeeting;
        }

        /// <summary>
        /// 參與者ID
        /// </summary>
        public Guid ParticipantId { get; private set; }

        /// <summary>
        /// 是否參加視訊會議
        /// </summary>
        public bool JoinVideoMeeting { get; private set; }
    }
}
