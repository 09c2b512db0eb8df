/*
 * Defines a protobuf-net response with MessageNo at tag 1 and OperationResult at tag 2, typed by
 * the nested EndSurveyRequestResult enum. Tag numbers, not member names, identify fields on the
 * wire, so renaming a member keeps compatibility while renumbering breaks it.
 */
using ProtoBuf.Message.bcl;
using System;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    [Serializable]
    [ProtoContract(Name = "EndSurveyResponse")]
    public class EndSurveyResponse : IExtensible
    {
        private uint _MessageNo;
        private EndSurveyResponse.EndSurveyRequestResult _OperationResult;
        private IExtension extensionObject;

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
        /// Unknown (0) is the default: it is not written, and an absent tag 2 leaves the field at
        /// 0.
        /// </summary>
        [DefaultValue(EndSurveyResponse.EndSurveyRequestResult.Unknown), ProtoMember(2, IsRequired = false, Name = "OperationResult", DataFormat = DataFormat.TwosComplement)]
        public EndSurveyResponse.EndSurveyRequestResult OperationResult
        {
            get
            {
                return this._OperationResult;
            }
            set
            {
                this._OperationResult = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        [ProtoContract(Name = "EndSurveyRequestResult")]
        public enum EndSurveyRequestResult
        {
            /// <summary>
            /// Negative values such as -1 encode as ten-byte varints under TwosComplement.
            /// </summary>
            [ProtoEnum]
            ServerError = -1,
            [ProtoEnum]
            Unknown = 0,
            [ProtoEnum]
            Success = 1,
            [ProtoEnum]
            NoRights = 2,
            [ProtoEnum]
            InvalidQuestionGuid = 3
        }
    }
}
