/*
 * Announces that a participant joined, with their id, guest name, whether photoshoot is enabled
 * and the list of client information.
 */
using System;
using System.Collections.Generic;
using ProtoBuf.Message;

namespace MelviNor.Client.MeetingController.EventArguments
{
    public class JoinNotificationEventArgs : System.EventArgs
    {
        public Guid ParticipantId { get; private set; }
        public string GuestName { get; private set; }
        public bool EnablePhotoshoot { get; private set; }
        /// <summary>
        /// The list is kept by reference, not copied, so it is shared with whoever built this
        /// object and reflects their later edits.
        /// </summary>
        public List<ClientInfo> ClientList { get; private set; }
        public JoinNotificationEventArgs(Guid participantId, string guestName, bool enablePhotoshoot, List<ClientInfo> clientList)
        {
            ParticipantId = participantId;
            GuestName = guestName;
            EnablePhotoshoot = enablePhotoshoot;
            ClientList = clientList;
        }
    }
}
