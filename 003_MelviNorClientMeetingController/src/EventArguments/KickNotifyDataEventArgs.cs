using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// 被踢出通知資料事件參數類別
    /// </summary>
    public class KickNotifyDataEventArgs : EventArgs
    {
        /// <summary>
        /// 依據給的踢出原因參數初始化
        /// </summary>
        /// <param name="reason"></param>
        public KickNotifyDataEventArgs(String reason)
        {
            // The reason string is stored as given, with no null check.
            KickReason = reason;
        }

        /// <summary>
        /// 踢出原因
        /// </summary>
        public String KickReason { get; private set; }
    }
}
