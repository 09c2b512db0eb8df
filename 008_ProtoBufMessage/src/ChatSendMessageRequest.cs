/*
 * Asks to post a text message into a chat, carrying a MessageNo, the target chat's ID and the text
 * as three optional fields.
 */
using System;
using ProtoBuf;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    [Serializable, ProtoContract(Name = @"ChatSendMessageRequest")]
    public partial class ChatSendMessageRequest : IExtensible
    {
        /// <summary>
        /// A uint varint under tag 1; 0 is omitted.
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
        /// Null by default, and a null ID is not written.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _ChatId;
        [ProtoMember(2, IsRequired = false, Name=@"ChatId", DataFormat = DataFormat.Default)]
        [DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid ChatId
        {
            get { return _ChatId; }
            set { _ChatId = value; }
        }
        /// <summary>
        /// Written as length-delimited UTF-8 after tag byte 1A: the text "hi" becomes 1A 02 68 69,
        /// while an empty string is left out.
        /// </summary>
        private string _Message = "";
        [ProtoMember(3, IsRequired = false, Name=@"Message", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string Message
        {
            get { return _Message; }
            set { _Message = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
