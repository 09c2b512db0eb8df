/*
 * Returns the outcome of a send-message request as a MessageNo and a nested Result code, both
 * written as varints.
 */
using System;
using ProtoBuf;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    [Serializable, ProtoContract(Name = @"ChatSendMessageResponse")]
    public partial class ChatSendMessageResponse : IExtensible
    {
        /// <summary>
        /// Field 1 as in ChatSendMessageRequest; 0 is omitted.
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
        /// Values 0 and 1 match the other Result enums in these messages, while values 2 to 4
        /// belong to this enum only; the explicit ProtoEnum Value is what goes on the wire.
        /// </summary>
        [ProtoContract(Name=@"Result")]
        public  enum Result
        {
            
            [ProtoEnum(Name=@"Unknown", Value=0)]
            Unknown = 0,
            
            [ProtoEnum(Name=@"Success", Value=1)]
            Success = 1,
            
            [ProtoEnum(Name=@"DisableSendMessage", Value=2)]
            DisableSendMessage = 2,
            
            [ProtoEnum(Name=@"InvalidChatId", Value=3)]
            InvalidChatId = 3,
            
            [ProtoEnum(Name=@"InvalidMessage", Value=4)]
            InvalidMessage = 4,
        }
        
        private ChatSendMessageResponse.Result _OperationResult;
        /// <summary>
        /// Unknown equals the default and is not written, so a response without field 2 and one
        /// holding Unknown read the same; InvalidChatId goes out as 10 03.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name=@"OperationResult", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(ChatSendMessageResponse.Result.Unknown)]
        public ChatSendMessageResponse.Result OperationResult
        {
            get { return _OperationResult; }
            set { _OperationResult = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
