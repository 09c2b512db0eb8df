/*
 * Carries a recording notification: whether recording is on, a RecordStoppedCause and a profile
 * string.
 */
using System;
using ProtoBuf.Message;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// 錄影通知事件參數
    /// </summary>
    public class RecordNotificationEventArgs : EventArgs
    {
        /// <summary>
        /// 是否在錄影
        /// </summary>
        public bool IsRecording { get; private set; }
        public RecordNotification.RecordStoppedCause Cause { get; private set; }
        public String Profile { get; private set; }
        /// <summary>
        /// All three values are stored unchecked. Cause is stored whatever isRecording says,
        /// because the constructor does not relate the two.
        /// </summary>
        public RecordNotificationEventArgs(bool isRecording, RecordNotification.RecordStoppedCause cause, String profile)
        {
            IsRecording = isRecording;
            Cause = cause;
            Profile = profile;
        }
    }
}
