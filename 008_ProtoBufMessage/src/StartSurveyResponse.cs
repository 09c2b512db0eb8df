/*
 * Defines a protobuf-net response holding MessageNo at tag 1 and OperationResult at tag 2, with
 * its result codes in the nested StartSurveyRequestResult enum. An instance with both fields at
 * their defaults writes nothing for them. Reading an empty message leaves MessageNo at 0 and
 * OperationResult at Unknown.
 */
using ProtoBuf.Message.bcl;
using System;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    [Serializable]
    [ProtoContract(Name = "StartSurveyResponse")]
    public class StartSurveyResponse : IExtensible
    {
        private uint _MessageNo;
        private StartSurveyResponse.StartSurveyRequestResult _OperationResult;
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
        /// Unknown is both the declared default and the initial value, so an omitted tag 2 and an
        /// explicit Unknown read back alike.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = "OperationResult", DataFormat = DataFormat.TwosComplement), DefaultValue(StartSurveyResponse.StartSurveyRequestResult.Unknown)]
        public StartSurveyResponse.StartSurveyRequestResult OperationResult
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

        [ProtoContract(Name = "StartSurveyRequestResult")]
        public enum StartSurveyRequestResult
        {
            /// <summary>
            /// ServerError, -1, costs ten bytes on the wire because negative ints are
            /// sign-extended.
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
