/*
 * Tells handlers the media channel status of the TV conference device belonging to a given
 * participant by pairing the participant Guid with a MediaChannelStatus.
 */
using System;
using ProtoBuf.Message;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// TV會議裝置媒體通道狀態通知事件參數
    /// </summary>
    public class TVConferenceDeviceMediaChannelStatusNotificationEventArgs
    {
        /// <summary>
        /// TVConferenceDeviceMediaChannelStatusNotificationEventArgs
        /// </summary>
        /// <param name="participantGuid"></param>
        /// <param name="mediaChannelStatus"></param>
        public TVConferenceDeviceMediaChannelStatusNotificationEventArgs(Guid participantGuid, MediaChannelStatus mediaChannelStatus)
        {
            ParticipantGuid = participantGuid;
            // Both values are assigned as given. The class does not derive from EventArgs and adds
            // no checks, so an empty Guid passes through unchanged.
            MediaChannelStatus = mediaChannelStatus;
        }

        /// <summary>
        /// 參與者ID
        /// </summary>
        public Guid ParticipantGuid { get; private set; }

        /// <summary>
        /// 媒體通道狀態
        /// </summary>
        public MediaChannelStatus MediaChannelStatus { get; private set; }
    }
}
