/*
 * Carries the RequestActionResult returned for a request-action call. The constructor copies the
 * enum into a property with a private setter, so every handler receiving this instance reads the
 * same unaltered outcome.
 */
using System;
using ProtoBuf.Message;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// RequestActionResponseEventArgs
    /// </summary>
    public class RequestActionResponseEventArgs : EventArgs
    {
        /// <summary>
        /// RequestActionResponseEventArgs
        /// </summary>
        /// <param name="actionResult"></param>
        public RequestActionResponseEventArgs(RequestActionResponse.RequestActionResult actionResult)
        {
            ActionResult = actionResult;
        }

        /// <summary>
        /// 要求動作操作結果
        /// </summary>
        public RequestActionResponse.RequestActionResult ActionResult { get; private set; }
    }
}
