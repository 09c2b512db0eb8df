/*
 * Defines a protobuf-net response holding a MessageNo at tag 1 and an OperationResult at tag 2,
 * whose values come from the nested CloseSummaryRequestResult enum. Both fields are optional and
 * skipped on the wire when they hold their defaults, so a fresh instance writes nothing for them,
 * apart from any stored extension data.
 */
using ProtoBuf.Message.bcl;
using System;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    [Serializable]
    [ProtoContract(Name = "CloseSummaryResponse")]
    public class CloseSummaryResponse : IExtensible
    {
        private uint _MessageNo;
        private CloseSummaryResponse.CloseSummaryRequestResult _OperationResult;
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
        /// Unknown is the default and is not written; a missing tag 2 leaves the field at 0, which
        /// is Unknown.
        /// </summary>
        [DefaultValue(CloseSummaryResponse.CloseSummaryRequestResult.Unknown), ProtoMember(2, IsRequired = false, Name = "OperationResult", DataFormat = DataFormat.TwosComplement)]
        public CloseSummaryResponse.CloseSummaryRequestResult OperationResult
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

        [ProtoContract(Name = "CloseSummaryRequestResult")]
        public enum CloseSummaryRequestResult
        {
            /// <summary>
            /// With TwosComplement encoding, -1 is sign-extended to 64 bits and costs ten bytes on
            /// the wire.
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
