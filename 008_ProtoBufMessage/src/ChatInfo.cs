/*
 * Describes one chat with its identifiers, a name, lists of participants and messages, and a
 * send-message state. Scalar and nested fields are optional and dropped when they hold their
 * defaults, while the two lists are get-only and filled in place during a read.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    [Serializable, ProtoContract(Name = @"ChatInfo")]
    public partial class ChatInfo : IExtensible
    {
        /// <summary>
        /// Starts null, and DefaultValue(null) means a null ID is not written.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _ChatId;
        [ProtoMember(1, IsRequired = false, Name=@"ChatId", DataFormat = DataFormat.Default)]
        [DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid ChatId
        {
            get { return _ChatId; }
            set { _ChatId = value; }
        }
        /// <summary>
        /// Initialised to empty to match the DefaultValue, so a new instance and one read from a
        /// message without field 2 both hold an empty string rather than null.
        /// </summary>
        private string _ChatName = "";
        [ProtoMember(2, IsRequired = false, Name=@"ChatName", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string ChatName
        {
            get { return _ChatName; }
            set { _ChatName = value; }
        }
        /// <summary>
        /// Each participant is a nested message under field 4; because the list has no setter,
        /// deserializing into an existing ChatInfo appends to the entries it already holds.
        /// </summary>
        private readonly List<ChatParticipant> _Participants = new List<ChatParticipant>();
        [ProtoMember(4, Name=@"Participants", DataFormat = DataFormat.Default)]
        public List<ChatParticipant> Participants { get { return _Participants; } }

        /// <summary>
        /// Filled in place like Participants, under field 5.
        /// </summary>
        private readonly List<ChatMessageInfo> _Messages = new List<ChatMessageInfo>();
        [ProtoMember(5, Name=@"Messages", DataFormat = DataFormat.Default)]
        public List<ChatMessageInfo> Messages { get { return _Messages; } }

        private ChatSendMessageState _SendMessageState;
        /// <summary>
        /// UnknownSend is omitted on write.
        /// </summary>
        [ProtoMember(6, IsRequired = false, Name=@"SendMessageState", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(ChatSendMessageState.UnknownSend)]
        public ChatSendMessageState SendMessageState
        {
            get { return _SendMessageState; }
            set { _SendMessageState = value; }
        }
        private ProtoBuf.Message.bcl.Guid _ChatReadMessageId;
        /// <summary>
        /// Field 9, null by default and then not written.
        /// </summary>
        [ProtoMember(9, IsRequired = false, Name=@"ChatReadMessageId", DataFormat = DataFormat.Default)]
        [DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid ChatReadMessageId
        {
            get { return _ChatReadMessageId; }
            set { _ChatReadMessageId = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
