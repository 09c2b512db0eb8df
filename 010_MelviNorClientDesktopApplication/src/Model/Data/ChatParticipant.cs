using System;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// A member of a chat, as the chat messages name it.
    /// </summary>
    public class ChatParticipant
    {
        public Guid ParticipantID { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string DisplayName => User.GetDisplayName(FirstName, LastName);
    }
}
