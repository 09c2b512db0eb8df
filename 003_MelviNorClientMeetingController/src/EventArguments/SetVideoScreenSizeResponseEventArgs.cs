/*
 * Reports through a single flag whether a request to set the video screen size succeeded. The flag
 * is set once in the constructor and cannot be changed by handlers.
 */
using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// 設定視訊螢幕尺寸大小回應事件參數
    /// </summary>
    public class SetVideoScreenSizeResponseEventArgs : EventArgs
    {
        #region Constructors

        /// <summary>
        /// 依傳入參數初始化
        /// </summary>
        /// <param name="isSuccessful"></param>
        public SetVideoScreenSizeResponseEventArgs(bool isSuccessful)
        {
            IsSuccessful = isSuccessful;
        }

        #endregion

        #region Properties

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSuccessful { get; private set; }

        #endregion
    }
}
