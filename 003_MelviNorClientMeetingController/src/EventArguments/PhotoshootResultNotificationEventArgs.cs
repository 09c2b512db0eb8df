/*
 * Reports the result of a photo shoot: the participant ID, the Guid of the resulting photo file
 * and a PhotoshootNotificationResult, all set once at construction.
 */
using System;
using ProtoBuf.Message;

namespace MelviNor.Client.MeetingController.EventArguments
{
    public class PhotoshootResultNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// PhotoshootResultNotificationEventArgs
        /// </summary>
        /// <param name="TargetParticipantId"></param>
        /// <param name="FileGuid"></param>
        /// <param name="OperationResult"></param>
        public PhotoshootResultNotificationEventArgs(Guid TargetParticipantId, Guid FileGuid, PhotoshootNotificationResult OperationResult)
        {
            // Each parameter has its property's name, so this. selects the property. Without it
            // the assignments would only write to the parameters, and every property would keep
            // its default.
            this.TargetParticipantId = TargetParticipantId;
            this.FileGuid = FileGuid;
            this.OperationResult = OperationResult;
        }

        /// <summary>
        /// 要求攝影參與者
        /// </summary>
        public Guid TargetParticipantId { get; private set; }

        /// <summary>
        /// 攝影照片ID
        /// </summary>
        public Guid FileGuid { get; private set; }

        /// <summary>
        /// 攝影完成結果
        /// </summary>
        public PhotoshootNotificationResult OperationResult { get; private set; }
    }
}
