/*
 * Carries the RequestDesktopCaptureResult returned for a desktop-capture request.
 */
using System;
using ProtoBuf.Message;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// 請求螢幕截圖回應事件參數
    /// </summary>
    public class RequestDesktopCaptureResponseEventArgs : EventArgs
    {
        /// <summary>
        /// 依據給的操作結果參數成員
        /// </summary>
        /// <param name="OperationResult">操作結果</param>
        public RequestDesktopCaptureResponseEventArgs(RequestDesktopCaptureResponse.RequestDesktopCaptureResult OperationResult)
        {
            // The parameter shares the property's name, so this. is required; without it
            // OperationResult would keep the enum's default value.
            this.OperationResult = OperationResult;
        }

        /// <summary>
        /// 操作結果
        /// </summary>
        public RequestDesktopCaptureResponse.RequestDesktopCaptureResult OperationResult { get; private set; }
    }
}
