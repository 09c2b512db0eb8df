/*
 * Delivers the reply to a Vidyo information request: a success flag and the VidyoInformation
 * message, both public fields set by the constructor and writable afterwards.
 */
using ProtoBuf.Message;
using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    public class GetVidyoInformationResponseReceivedEventArgs : EventArgs
    {
        public bool Successful;
        public VidyoInformation VidyoInformation;

        public GetVidyoInformationResponseReceivedEventArgs(bool successful, VidyoInformation vidyoInfo)
        {
            this.Successful = successful;
            this.VidyoInformation = vidyoInfo;
        }
    }
}
