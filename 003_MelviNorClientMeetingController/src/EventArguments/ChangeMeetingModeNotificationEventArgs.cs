/*
 * Holds the meeting mode from a mode-change notification. The constructor sets it once, and the
 * private setter keeps handlers from changing it afterwards.
 */
using MelviNor.Client.MeetingController.Data;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// ChangeMeetingModeNotificationEventArgs
    /// </summary>
    public class ChangeMeetingModeNotificationEventArgs
    {
        /// <summary>
        /// ChangeMeetingModeNotificationEventArgs
        /// </summary>
        /// <param name="meetingMode"></param>
        public ChangeMeetingModeNotificationEventArgs(MeetingMode meetingMode)
        {
            MeetingMode = meetingMode;
        }

        /// <summary>
        /// 會議模式
        /// </summary>
        public MeetingMode MeetingMode { get; private set; }
    }
}
