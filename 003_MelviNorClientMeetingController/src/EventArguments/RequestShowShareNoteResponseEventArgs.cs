/*
 * Carries the RequestShowShareNoteResult returned for a request to show the shared note.
 */
using System;
using ProtoBuf.Message;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// 請求執行顯示共編註解操作回應事件參數
    /// </summary>
    public class RequestShowShareNoteResponseEventArgs : EventArgs
    {
        /// <summary>
        /// 依據給的操作結果參數成員
        /// </summary>
        /// <param name="OperationResult">操作結果</param>
        public RequestShowShareNoteResponseEventArgs(RequestShowShareNoteResponse.RequestShowShareNoteResult OperationResult)
        {
            // The parameter shares the property's name, so this. is required; without it
            // OperationResult would keep the enum's default value.
            this.OperationResult = OperationResult;
        }

        /// <summary>
        /// 操作結果
        /// </summary>
        public RequestShowShareNoteResponse.RequestShowShareNoteResult OperationResult { get; private set; }
    }
}
