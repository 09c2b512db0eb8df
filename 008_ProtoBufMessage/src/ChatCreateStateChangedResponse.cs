/*
 * Answers a state-change request with a MessageNo and a nested Result code, laid out like
 * ChatCreateResponse but with its own, shorter set of result values.
 */
using System;
using ProtoBuf;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    [Serializable, ProtoContract(Name = @"ChatCreateStateChangedResponse")]
    public partial class ChatCreateStateChangedResponse : IExtensible
    {
        private uint _MessageNo;
        [ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint MessageNo
        {
            get { return _MessageNo; }
            set { _MessageNo = value; }
        }
      
        /// <summary>
        /// A separate type from ChatCreateResponse.Result although both carry the protobuf name
        /// Result and share values 0 and 1; value 2 is NoRights here but DisableCreate there.
        /// </summary>
        [ProtoContract(Name=@"Result")]
        public  enum Result
        {
            
            [ProtoEnum(Name=@"Unknown", Value=0)]
            Unknown = 0,
            
            [ProtoEnum(Name=@"Success", Value=1)]
            Success = 1,
            
            [ProtoEnum(Name=@"NoRights", Value=2)]
            NoRights = 2,
        }
        
        private ChatCreateStateChangedResponse.Result _OperationResult;
        /// <summary>
        /// Unknown is never written, so a missing field 2 reads as Unknown; NoRights goes out as 10
        /// 02.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name=@"OperationResult", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(ChatCreateStateChangedResponse.Result.Unknown)]
        public ChatCreateStateChangedResponse.Result OperationResult
        {
            get { return _OperationResult; }
            set { _OperationResult = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
