/*
 * Wraps the RequestNavigateResult that answers a navigate request; only the constructor sets it.
 */
using System;
using ProtoBuf.Message;

namespace MelviNor.Client.MeetingController.EventArguments
{
    public class NavigateResponseEventArgs : EventArgs
    {
        public RequestNavigateResult Result { get; private set; }

        public NavigateResponseEventArgs(RequestNavigateResult requestNavigateResult)
        {
            Result = requestNavigateResult;
        }
    }
}
