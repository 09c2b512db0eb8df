/*
 * Reports the result of a desktop capture: the participant ID, the Guid of the captured file and a
 * DesktopCaptureNotificationResult outcome, all fixed at construction.
 */
using System;
using ProtoBuf.Message;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// DesktopCaptureResultNotificationEventArgs
    /// </summary>
    public class DesktopCaptureResultNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// DesktopCaptureResultNotificationEventArgs
        /// </summary>
        /// <param name="TargetParticipantId"></param>
        /// <param name="FileGuid"></param>
        /// <param name="OperationResult"></param>
        public DesktopCaptureResultNotificationEventArgs(Guid TargetParticipantId, Guid FileGuid, DesktopCaptureNotificationResult OperationResult)
        {
            // Each parameter shares its property's name, so the this qualifier decides which one
            // is written. Without it every property would keep its default value.
            this.TargetParticipantId = TargetParticipantId;
            this.FileGuid = FileGuid;
            // The outcome enum is stored without any check.
            this.OperationResult = OperationResult;
        }

        /// <summary>
        /// 要求發送螢幕截圖參與者
        /// </summary>
        public Guid TargetParticipantId { get; private set; }

        /// <summary>
        /// 螢幕截圖ID
        /// </summary>
        public Guid FileGuid { get; private set; }

        /// <summary>
        /// 螢幕截圖完成結果
        /// </summary>
        public DesktopCaptureNotificationResult OperationResult { get; private set; }
    }
}
