/*
 * Declares a protobuf-net message whose only field is an optional QuestionGuid at tag 1; unknown
 * fields read from a stream are kept through the IExtensible hook.
 */
using ProtoBuf.Message.bcl;
using System;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    [Serializable]
    [ProtoContract(Name = "CloseSummaryNotification")]
    public class CloseSummaryNotification : IExtensible
    {
        private ProtoBuf.Message.bcl.Guid _QuestionGuid;
        private IExtension extensionObject;

        /// <summary>
        /// Null is not written; when tag 1 is absent the field keeps its initial null.
        /// </summary>
        [DefaultValue(null), ProtoMember(1, IsRequired = false, Name = "QuestionGuid", DataFormat = DataFormat.Default)]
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
