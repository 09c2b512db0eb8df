/*
 * Defines a protobuf-net request carrying an optional MessageNo at tag 1 and QuestionGuid at tag
 * 2; fields not declared here are kept through the IExtensible extension buffer.
 */
using ProtoBuf.Message.bcl;
using System;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    [Serializable]
    [ProtoContract(Name = "EndSurveyRequest")]
    public class EndSurveyRequest : IExtensible
    {
        private uint _MessageNo;
        private ProtoBuf.Message.bcl.Guid _QuestionGuid;
        private IExtension extensionObject;

        /// <summary>
        /// Encoded as an unsigned varint: values up to 127 use one byte, and 128 needs two. A value
        /// of 0 is omitted.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = "MessageNo", DataFormat = DataFormat.TwosComplement), DefaultValue((long)0L)]
        public uint MessageNo
        {
            get
            {
                return this._MessageNo;
            }
            set
            {
                this._MessageNo = value;
            }
        }

        /// <summary>
        /// A null QuestionGuid is not written, and reading a stream without tag 2 leaves it null.
        /// </summary>
        [DefaultValue(null), ProtoMember(2, IsRequired = false, Name = "QuestionGuid", DataFormat = DataFormat.Default)]
        public ProtoBuf.Message.bcl.Guid QuestionGuid
        {
            get
            {
                return this._QuestionGuid;
            }
            set
            {
                this._QuestionGuid = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
