/*
 * Bundles the reply to a TV conference device connection: the ConnectTVConferenceDeviceResult
 * outcome and a flag saying whether all media channels of that device are ready. Both values are
 * set together in the constructor and cannot be changed afterwards.
 */
using System;
using ProtoBuf.Message;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// 連接TV會議裝置回應事件參數
    /// </summary>
    public class ConnectTVConferenceDeviceResponseEventArgs : EventArgs
    {
        #region Constructors

        /// <summary>
        /// 依據給的參數成員
        /// </summary>
        /// <param name="result">操作結果</param>
        /// <param name="tVConferenceAllMediaChannelsReady">TV會議裝置準備所有媒體通道</param>
        public ConnectTVConferenceDeviceResponseEventArgs(
            ConnectTVConferenceDeviceResponse.ConnectTVConferenceDeviceResult result,
            bool tVConferenceAllMediaChannelsReady)
        {
            Result = result;
            // The readiness flag is stored independently of Result, and the constructor does not
            // tie one value to the other.
            TVConferenceAllMediaChannelsReady = tVConferenceAllMediaChannelsReady;
        }

        #endregion

        #region Properties

        /// <summary>
        /// 操作結果
        /// </summary>
        public ConnectTVConferenceDeviceResponse.ConnectTVConferenceDeviceResult Result { get; private set; }

        /// <summary>
        /// TV會議裝置準備所有媒體通道
        /// </summary>
        public bool TVConferenceAllMediaChannelsReady { get; private set; }

        #endregion
    }
}
