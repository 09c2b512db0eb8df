/*
 * Reports the outcome of a chat-creation request as a MessageNo plus a nested Result code; both go
 * out as varints, and the wire carries the enum's numbers, not its names.
 */
using System;
using ProtoBuf;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    [Serializable, ProtoContract(Name = @"ChatCreateResponse")]
    public partial class ChatCreateResponse : IExtensible
    {
        /// <summary>
        /// Same tag and type as MessageNo in ChatCreateRequest; 0 is not written.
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
        /// Each ProtoEnum Value is the number sent on the wire, so changing one breaks agreement
        /// with any peer using the present numbers.
        /// </summary>
        [ProtoContract(Name=@"Result")]
        public  enum Result
        {
            
            [ProtoEnum(Name=@"Unknown", Value=0)]
            Unknown = 0,
            
            [ProtoEnum(Name=@"Success", Value=1)]
            Success = 1,
            
            [ProtoEnum(Name=@"DisableCreate", Value=2)]
            DisableCreate = 2,
            
            [ProtoEnum(Name=@"AlreadyCreated", Value=3)]
            AlreadyCreated = 3,
            
            [ProtoEnum(Name=@"ParticipantError", Value=4)]
            ParticipantError = 4,
        }
        
        private ChatCreateResponse.Result _OperationResult;
        /// <summary>
        /// Unknown equals the DefaultValue and is never written, so a reply with no field 2 reads
        /// back as Unknown; Success goes out as 10 01.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name=@"OperationResult", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(ChatCreateResponse.Result.Unknown)]
        public ChatCreateResponse.Result OperationResult
        {
            get { return _OperationResult; }
            set { _OperationResult = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
