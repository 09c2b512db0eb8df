/*
 * Delivers the CloseSummaryRequestResult from a close-summary reply to handlers. The constructor
 * copies the enum into a privately settable property, so the outcome cannot be altered after the
 * event object is created and shared among subscribers.
 */
using System;
using ProtoBuf.Message;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// 關閉快速統計結果回應事件參數
    /// </summary>
    public class CloseSummaryResponseEventArgs : EventArgs
    {
        /// <summary>
        /// 依據給的操作結果參數成員
        /// </summary>
        /// <param name="operationResult">操作結果</param>
        public CloseSummaryResponseEventArgs(CloseSummaryResponse.CloseSummaryRequestResult operationResult)
        {
            this.OperationResult = operationResult;
        }

        #region Properties

        /// <summary>
        /// 操作結果
        /// </summary>
        public CloseSummaryResponse.CloseSummaryRequestResult OperationResult { get; private set; }

        #endregion
    }
}
