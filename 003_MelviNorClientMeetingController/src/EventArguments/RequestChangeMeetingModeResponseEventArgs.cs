/*
 * Reports the ChangeMeetingModeResult of a meeting-mode change request. The result type comes from
 * the Data namespace rather than the protobuf messages, and it is set once in the constructor.
 */
using MelviNor.Client.MeetingController.Data;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// RequestChangeMeetingModeResponseEventArgs
    /// </summary>
    public class RequestChangeMeetingModeResponseEventArgs
    {
        /// <summary>
        /// RequestChangeMeetingModeResponseEventArgs
        /// </summary>
        /// <param name="result"></param>
        public RequestChangeMeetingModeResponseEventArgs(ChangeMeetingModeResult result)
        {
            Result = result;
        }

        /// <summary>
        /// 切換會議模式結果
        /// </summary>
        public ChangeMeetingModeResult Result { get; private set; }
    }
}
