/*
 * Returns the RequestStartRecordResult of a start-recording request together with a profile
 * string. Both are stored as passed, so a null profile stays null.
 */
using System;
using ProtoBuf.Message;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// 開始錄影回應事件參數
    /// </summary>
    public class RequestStartRecordResponseEventArgs : EventArgs
    {
        /// <summary>
        /// 操作結果
        /// </summary>
        public RequestStartRecordResult Result { get; private set; }
        public String Profile { get; private set; }
        public RequestStartRecordResponseEventArgs(RequestStartRecordResult result, String profile)
        {
            Result = result;
            Profile = profile;
        }
    }
}
