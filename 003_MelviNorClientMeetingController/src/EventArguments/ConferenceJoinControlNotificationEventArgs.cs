/*
 * Carries the ConferenceJoinControlType sent in a conference join-control notification. The
 * constructor stores the enum as received without range checks, so an undefined numeric value
 * would pass through to handlers unchanged.
 */
using System;
using ProtoBuf.Message;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// ConferenceJoinControlNotificationEventArgs
    /// </summary>
    public class ConferenceJoinControlNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// ConferenceJoinControlNotificationEventArgs
        /// </summary>
        /// <param name="conferenceJoinControl"></param>
        public ConferenceJoinControlNotificationEventArgs(ConferenceJoinControlType conferenceJoinControl)
        {
            ConferenceJoinControl = conferenceJoinControl;
        }

        /// <summary>
        /// 會議加入控制型別
        /// </summary>
        public ConferenceJoinControlType ConferenceJoinControl { get; private set; }
    }
}
