/*
 * Requests a new ChatSendMessageState for one chat picked by ChatId, numbered by MessageNo; the
 * state type is the one ChatInfo carries under field 6.
 */
using System;
using ProtoBuf;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    [Serializable, ProtoContract(Name = @"ChatSendMessageStateChangedRequest")]
    public partial class ChatSendMessageStateChangedRequest : IExtensible
    {
        /// <summary>
        /// 0 is not written.
        /// </summary>
        private uint _MessageNo;
        [ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint MessageNo
        {
            get { return _MessageNo; }
            set { _MessageNo = value; }
        }
        /// <summary>
        /// Null by default, then omitted; tag 2 here, not tag 1 as in ChatInfo and
        /// ChatMessageNotification.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _ChatId;
        [ProtoMember(2, IsRequired = false, Name=@"ChatId", DataFormat = DataFormat.Default)]
        [DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid ChatId
        {
            get { return _ChatId; }
            set { _ChatId = value; }
        }
        private ChatSendMessageState _SendMessageState;
        /// <summary>
        /// Field 3 here but field 6 in ChatInfo, so the same value has a different tag in each
        /// message; UnknownSend is omitted on write.
        /// </summary>
        [ProtoMember(3, IsRequired = false, Name=@"SendMessageState", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(ChatSendMessageState.UnknownSend)]
        public ChatSendMessageState SendMessageState
        {
            get { return _SendMessageState; }
            set { _SendMessageState = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
