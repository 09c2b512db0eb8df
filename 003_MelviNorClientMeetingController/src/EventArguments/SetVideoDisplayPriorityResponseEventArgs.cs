/*
 * Returns whether a video display priority change succeeded, along with the list of Guids that
 * describes the resulting priority.
 */
using System;
using System.Collections.Generic;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// 設定視訊下載優先度回應事件參數
    /// </summary>
    public class SetVideoDisplayPriorityResponseEventArgs
    {
        #region Constructors

        /// <summary>
        /// 依傳入參數初始化
        /// </summary>
        /// <param name="isSuccessful">是否成功</param>
        /// <param name="videoDisplayPriorityList">優先度清單</param>
        public SetVideoDisplayPriorityResponseEventArgs(bool isSuccessful, List<Guid> videoDisplayPriorityList)
        {
            IsSuccessful = isSuccessful;
            // The list is kept as passed, not copied. A null list stays null, and later changes by
            // the caller show through VideoDisplayPriorityList.
            VideoDisplayPriorityList = videoDisplayPriorityList;
        }

        #endregion

        #region Properties

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSuccessful { get; private set; }

        /// <summary>
        /// 優先度清單
        /// </summary>
        public List<Guid> VideoDisplayPriorityList { get; private set; }

        #endregion
    }
}
