/*
 * Requests a change of chat-creation state, carrying a MessageNo and the new ChatCreateState as
 * varint fields under tags 1 and 2.
 */
using System;
using ProtoBuf;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    [Serializable, ProtoContract(Name = @"ChatCreateStateChangedRequest")]
    public partial class ChatCreateStateChangedRequest : IExtensible
    {
        /// <summary>
        /// 0 is the default and is omitted on write.
        /// </summary>
        private uint _MessageNo;
        [ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint MessageNo
        {
            get { return _MessageNo; }
            set { _MessageNo = value; }
        }
        private ChatCreateState _CreateState;
        /// <summary>
        /// Setting UnknownCreate writes nothing for this field, so a receiver sees the same bytes
        /// as when no state was given.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name=@"CreateState", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(ChatCreateState.UnknownCreate)]
        public ChatCreateState CreateState
        {
            get { return _CreateState; }
            set { _CreateState = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
