using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// 設定視訊通道通知事件參數
    /// </summary>
    public class SetVideoChannelNotificationEventArgs
    {
        /// <summary>
        /// 依傳入參數初始化
        /// </summary>
        /// <param name="participantId">參與者ID</param>
        /// <param name="cameraOn">循環啟動設定影像</param>
        /// <param name="videoDisplayPriority"></param>
        public SetVideoChannelNotificationEventArgs(Guid participantId, bool cameraOn, uint videoDisplayPriority)
        {
            ParticipantId = participantId;
            CameraOn = cameraOn;
            // VideoDisplayPriority is an unsigned value stored unchanged. The constructor gives
            // zero no special meaning.
            VideoDisplayPriority = videoDisplayPriority;
        }

        /// <summary>
        /// 參與者ID
        /// </summary>
        public Guid ParticipantId { get; private set; }

        /// <summary>
        /// 循環啟動設定影像
        /// </summary>
        public bool CameraOn { get; private set; }

        /// <summary>
        /// 視訊下載優先度
        /// </summary>
        public uint VideoDisplayPriority { get; private set; }
    }
}
