/*
 * Announces one message for a chat by pairing the chat's ID with a nested ChatMessageInfo, without
 * the rest of the ChatInfo.
 */
using System;
using ProtoBuf;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    [Serializable, ProtoContract(Name = @"ChatMessageNotification")]
    public partial class ChatMessageNotification : IExtensible
    {
        /// <summary>
        /// Null by default and then omitted.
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
        /// Nested message under field 2; null writes nothing.
        /// </summary>
        private ChatMessageInfo _Message;
        [ProtoMember(2, IsRequired = false, Name=@"Message", DataFormat = DataFormat.Default)]
        [DefaultValue(null)]
        public ChatMessageInfo Message
        {
            get { return _Message; }
            set { _Message = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
