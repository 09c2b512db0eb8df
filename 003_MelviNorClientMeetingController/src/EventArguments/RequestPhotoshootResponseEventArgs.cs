/*
 * Carries the RequestPhotoshootResult returned for a photo-shoot request.
 */
using System;
using ProtoBuf.Message;

namespace MelviNor.Client.MeetingController.EventArguments
{
    public class RequestPhotoshootResponseEventArgs : EventArgs
    {
        /// <summary>
        /// 依據給的操作結果參數成員
        /// </summary>
        /// <param name="OperationResult"></param>
        public RequestPhotoshootResponseEventArgs(RequestPhotoshootResponse.RequestPhotoshootResult OperationResult)
        {
            // The parameter shares the property's name, so this. is needed; without it
            // OperationResult would keep the enum's default value.
            this.OperationResult = OperationResult;
        }

        /// <summary>
        /// 操作結果
        /// </summary>
        public RequestPhotoshootResponse.RequestPhotoshootResult OperationResult { get; private set; }
    }
}
