/*
 * Carries the RequestStopRecordResult for a stop-recording request. The constructor sets it once,
 * and it is read-only to handlers.
 */
using System;
using ProtoBuf.Message;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// 停止錄影回應事件參數
    /// </summary>
    public class RequestStopRecordResponseEventArgs : EventArgs
    {
        /// <summary>
        /// 操作結果
        /// </summary>
        public RequestStopRecordResult Result { get; private set; }
        public RequestStopRecordResponseEventArgs(RequestStopRecordResult result)
        {
            Result = result;
        }
    }
}
