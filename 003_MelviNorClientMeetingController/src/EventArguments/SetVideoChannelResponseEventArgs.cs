/*
 * Reports, per participant, whether a video channel setting request succeeded.
 */
using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// 設定視訊通道回應事件參數
    /// </summary>
    public class SetVideoChannelResponseEventArgs
    {
        #region Constructors

        /// <summary>
        /// 依傳入參數初始化
        /// </summary>
        /// <param name="participantId">參與者ID</param>
        /// <param name="isSuccessful">是否成功</param>
        public SetVideoChannelResponseEventArgs(Guid participantId, bool isSuccessful)
        {
            // The property is spelled ParticipantID, not ParticipantId as in
            // SetVideoChannelNotificationEventArgs, so code reading both classes must use each
            // name as written.
            ParticipantID = participantId;
            IsSuccessful = isSuccessful;
        }

        #endregion

        #region Properties

        /// <summary>
        /// 參與者ID
        /// </summary>
        public Guid ParticipantID { get; private set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSuccessful { get; private set; }

        #endregion
    }
}
