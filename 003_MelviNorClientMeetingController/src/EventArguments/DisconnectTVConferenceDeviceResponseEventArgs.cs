/*
 * Passes the DisconnectTVConferenceDeviceResult of a disconnect request to handlers. The
 * constructor stores the enum unchanged and exposes it through a property with a private setter,
 * so all subscribers read the same outcome.
 */
using System;
using ProtoBuf.Message;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// 中斷TV會議裝置連線回應事件參數
    /// </summary>
    public class DisconnectTVConferenceDeviceResponseEventArgs : EventArgs
    {
        #region Constructors

        /// <summary>
        /// 依據給的操作結果參數成員
        /// </summary>
        /// <param name="result">操作結果</param>
        public DisconnectTVConferenceDeviceResponseEventArgs(DisconnectTVConferenceDeviceResult result)
        {
            Result = result;
        }

        #endregion

        #region Properties

        /// <summary>
        /// 操作結果
        /// </summary>
        public DisconnectTVConferenceDeviceResult Result { get; private set; }

        #endregion
    }
}
