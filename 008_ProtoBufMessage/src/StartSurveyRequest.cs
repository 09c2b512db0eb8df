/*
 * Defines a protobuf-net request with two optional fields, MessageNo at tag 1 and QuestionGuid at
 * tag 2, plus an IExtensible buffer for undeclared fields.
 */
using ProtoBuf.Message.bcl;
using System;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    [Serializable]
    [ProtoContract(Name = "StartSurveyRequest")]
    public class StartSurveyRequest : IExtensible
    {
        private uint _MessageNo;
        private ProtoBuf.Message.bcl.Guid _QuestionGuid;
        private IExtension extensionObject;

        /// <summary>
        /// The default of 0 is not written; nonzero values go out as varints, for example 5 as a
        /// single byte and 200 as two.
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

        /// <summary>
        /// Returns the lazily created extension store that protobuf-net uses to hold fields it
        /// could not map.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
