/*
 * Holds one chat message with its ID, text, sender and creation time, each an optional field. The
 * sender is a whole ChatParticipant nested inline, so every message carries the sender's names
 * with it.
 */
using System;
using ProtoBuf;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    [Serializable, ProtoContract(Name = @"ChatMessageInfo")]
    public partial class ChatMessageInfo : IExtensible
    {
        private ProtoBuf.Message.bcl.Guid _MessageId;
        [ProtoMember(1, IsRequired = false, Name=@"MessageId", DataFormat = DataFormat.Default)]
        [DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid MessageId
        {
            get { return _MessageId; }
            set { _MessageId = value; }
        }
        /// <summary>
        /// Empty by default so unset text is never null; an empty string is not written.
        /// </summary>
        private string _Message = "";
        [ProtoMember(2, IsRequired = false, Name=@"Message", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string Message
        {
            get { return _Message; }
            set { _Message = value; }
        }
        /// <summary>
        /// Nested ChatParticipant message; null leaves field 3 out.
        /// </summary>
        private ChatParticipant _Sender;
        [ProtoMember(3, IsRequired = false, Name=@"Sender", DataFormat = DataFormat.Default)]
        [DefaultValue(null)]
        public ChatParticipant Sender
        {
            get { return _Sender; }
            set { _Sender = value; }
        }
        /// <summary>
        /// Uses the bcl DateTime type under field 4; null is the default and is not written.
        /// </summary>
        private ProtoBuf.Message.bcl.DateTime _CreatedAt;
        [ProtoMember(4, IsRequired = false, Name=@"CreatedAt", DataFormat = DataFormat.Default)]
        [DefaultValue(null)]
        public ProtoBuf.Message.bcl.DateTime CreatedAt
        {
            get { return _CreatedAt; }
            set { _CreatedAt = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
