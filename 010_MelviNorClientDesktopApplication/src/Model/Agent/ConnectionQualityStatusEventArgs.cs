using System;

namespace MelviNor.Client.Desktop.Application.Model.Agent
{
    /// <summary>
    /// One reading of the call quality: the level and its reason, the encoder's frame size and
    /// rate, and the measured rates in kbps.
    /// </summary>
    public class ConnectionQualityStatusEventArgs : EventArgs
    {
        public ConnectionQuality ConnectionQualityStatus { get; set; }
        public PoorInformation PoorInformation { get; set; }
        public int EncodeX { get; set; }
        public int EncodeY { get; set; }
        public float EncodeFramerate { get; set; }
        public int ActualRecvBwVideo { get; set; }
        public int ActualRecvBwAudio { get; set; }
        public int ActualSendBwVideo { get; set; }
        public int ActualSendBwAudio { get; set; }
        public int ReceivingSpeed { get; set; }
        public int TransmittingSpeed { get; set; }
    }
}
