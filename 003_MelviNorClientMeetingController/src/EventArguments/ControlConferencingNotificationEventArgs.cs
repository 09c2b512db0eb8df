/*
 * Holds a single flag from a conferencing-control notification.
 */
using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// ControlConferencingNotificationEventArgs
    /// </summary>
    public class ControlConferencingNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// ControlConferencingNotificationEventArgs
        /// </summary>
        /// <param name="EnableConferencing"></param>
        public ControlConferencingNotificationEventArgs(bool EnableConferencing)
        {
            // The parameter has the same name as the property, so this. is required. Without it
            // the parameter would be assigned to itself and the property would stay false.
            this.EnableConferencing = EnableConferencing;
        }

        /// <summary>
        /// 是否允許會議中依個人偏好設置進行參與
        /// </summary>
        public bool EnableConferencing { get; private set; }
    }
}
