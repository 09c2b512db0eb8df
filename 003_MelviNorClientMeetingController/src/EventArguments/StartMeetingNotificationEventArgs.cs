/*
 * Announces that a meeting started, with the presenter's participant and client ids, the meeting
 * code and an initial navigation built from NavigateNotificationEventArgs.
 */
using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    public class StartMeetingNotificationEventArgs : System.EventArgs
    {
        public Guid PresenterId { get; private set; }
        public Guid PresenterClientId { get; private set; }
        public string MeetingCode { get; private set; }
        public NavigateNotificationEventArgs Navigation { get; private set; }
        /// <summary>
        /// The parameter participantId is stored as PresenterId and clientId as PresenterClientId.
        /// </summary>
        public StartMeetingNotificationEventArgs(Guid participantId, Guid clientId, string meetingCode, NavigateNotificationEventArgs navigation)
        {
            PresenterId = participantId;
            PresenterClientId = clientId;
            MeetingCode = meetingCode;
            Navigation = navigation;
        }
    }
}
