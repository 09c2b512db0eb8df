/*
 * Delivers the reply to a voice meeting tunnel information request: a success flag and a
 * VoiceTunnelInformation message, kept in the writable public fields successFul and
 * voiceTunnelInfo.
 */
using ProtoBuf.Message;
using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    public class GetVoicemeetingTunnelInformationResponseReceivedEventArgs : EventArgs
    {
        public bool successFul;
        public VoiceTunnelInformation voiceTunnelInfo;

        public GetVoicemeetingTunnelInformationResponseReceivedEventArgs(bool successFul, VoiceTunnelInformation voiceTunnelInfo)
        {
            this.successFul = successFul;
            this.voiceTunnelInfo = voiceTunnelInfo;
        }
    }
}
