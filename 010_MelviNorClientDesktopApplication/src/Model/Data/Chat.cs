using System;
using System.Collections.ObjectModel;
using System.Linq;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// The chats of a meeting and whether new chats may be created.
    /// </summary>
    public class Chat : ModelBase
    {
        private ProtoBuf.Message.ChatCreateState chatCreateState;

        public ObservableCollection<ChatList> ChatList { get; } = new ObservableCollection<ChatList>();

        public ProtoBuf.Message.ChatCreateState ChatCreateState
        {
            get => chatCreateState;
            set => SetProperty(ref chatCreateState, value, "ChatCreateState");
        }

        /// <summary>
        /// The chat in which the given participant takes part, or null.
        /// </summary>
        public ChatList IsExistingChatByParticipantID(Guid participantId)
        {
            return ChatList.FirstOrDefault(c => c.ChatParticipants != null && c.ChatParticipants.Any(p => p.ParticipantID == participantId));
        }
    }
}
