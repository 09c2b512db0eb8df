/*
 * Holds the state of one video connection: main or sub, which side a loss is on (MySelf or
 * Others), the participant, the receive layer, a connection count, and the latest alert time.
 */
using System;


namespace MelviNor.Client.Desktop.Application.Model
{
    internal class VideoConnectionItem
    {
        public enum ConnectionType { Main, Sub }
        public enum LossSection { MySelf, Others }
        public ConnectionType ConnectionTypeStatus { get; set; }
        public LossSection LossSectionStatus { get; set; }

        /// <summary>
        /// 送信先を判定する
        /// </summary>
        public Guid ParticipantGuid { get; set; }

        /// <summary>
        /// 映像レイヤー
        /// </summary>
        public ViewModel.VoiceControlViewModel.VideoRecieveLayerStatus VideoRecieveLayer { get; set; }
        
        public int ConnectionCount { get; set; }
        /// <summary>
        /// 直近アラートの現在日時
        /// </summary>
        public DateTime CurrentDateTime;
    }
}
