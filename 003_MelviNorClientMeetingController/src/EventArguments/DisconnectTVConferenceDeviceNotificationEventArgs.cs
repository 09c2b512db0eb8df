/*
 * Identifies, by participant Guid, the TV conference device that a disconnect notification refers
 * to. The ID is the only data; it is set once in the constructor and is read-only to handlers.
 */
using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// 中斷TV會議裝置連線事件參數
    /// </summary>
    public class DisconnectTVConferenceDeviceNotificationEventArgs : EventArgs
    {
        #region Constructors

        /// <summary>
        /// 依據給的參數成員
        /// </summary>
        /// <param name="participantGuid">參與者ID</param>
        public DisconnectTVConferenceDeviceNotificationEventArgs(Guid participantGuid)
        {
            ParticipantGuid = participantGuid;
        }

        #endregion

        #region Properties

        /// <summary>
        /// 參與者ID
        /// </summary>
        public Guid ParticipantGuid { get; private set; }

        #endregion
    }
}
