/*
 * Delivers the reply to a voice meeting information request as a success flag and a
 * VoiceInformation message, kept in the public fields successFul and voiceInfo.
 */
using ProtoBuf.Message;
using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    public class GetVoicemeetingInformationResponseReceivedEventArgs : EventArgs
    {
        public bool successFul;
        public VoiceInformation voiceInfo;

        public GetVoicemeetingInformationResponseReceivedEventArgs(bool successFul, VoiceInformation voiceInfo)
        {
            this.successFul = successFul;
            this.voiceInfo = voiceInfo;
        }
    }
}
