/*
 * Holds the guest auto-join setting returned in a response as a single flag set by the
 * constructor. It carries no separate success or result value, only the setting itself.
 */
using ProtoBuf.Message;
using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// 訪賓加入會議自動加入設定回應事件參數
    /// </summary>
    public class GuestAutoJoinSettingResponseEventArgs : EventArgs
    {
        #region Constructors

        /// <summary>
        /// 依據給的參數成員
        /// </summary>
        /// <param name="guestAutoJoin">訪賓加入會議自動加入設定</param>
        public GuestAutoJoinSettingResponseEventArgs(bool guestAutoJoin)
        {
            this.GuestAutoJoin = guestAutoJoin;
        }

        #endregion

        #region Properties

        /// <summary>
        /// 訪賓加入會議自動加入設定
        /// </summary>
        public bool GuestAutoJoin { get; private set; }

        #endregion
    }
}
