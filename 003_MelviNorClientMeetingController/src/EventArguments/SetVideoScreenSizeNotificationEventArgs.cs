/*
 * Carries the VideoScreenSizeType chosen in a video screen size notification. The constructor
 * stores the enum without checking that it is a defined value, and the private setter keeps it
 * fixed for all handlers.
 */
using System;
using ProtoBuf.Message;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// 設定視訊螢幕尺寸大小通知事件參數
    /// </summary>
    public class SetVideoScreenSizeNotificationEventArgs : EventArgs
    {
        #region Constructors

        /// <summary>
        /// 依傳入參數初始化
        /// </summary>
        /// <param name="videoScreenSize">視訊螢幕尺寸大小</param>
        public SetVideoScreenSizeNotificationEventArgs(VideoScreenSizeType videoScreenSize)
        {
            VideoScreenSize = videoScreenSize;
        }

        #endregion

        #region Properties

        /// <summary>
        /// 視訊螢幕尺寸大小
        /// </summary>
        public VideoScreenSizeType VideoScreenSize { get; private set; }

        #endregion
    }
}
