/*
 * Carries the RequestCollaborateResult for a request to join collaborative editing. The value
 * comes from the Data namespace, is stored unchecked by the constructor, and cannot be changed
 * afterwards.
 */
using System;
using MelviNor.Client.MeetingController.Data;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// RequestCollaborateResponseEventArgs
    /// </summary>
    public class RequestCollaborateResponseEventArgs : EventArgs
    {
        /// <summary>
        /// RequestCollaborateResponseEventArgs
        /// </summary>
        /// <param name="result"></param>
        public RequestCollaborateResponseEventArgs(RequestCollaborateResult result)
        {
            Result = result;
        }

        /// <summary>
        /// 要求加入共編結果
        /// </summary>
        public RequestCollaborateResult Result { get; private set; }
    }
}
