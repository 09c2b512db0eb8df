/*
 * Defines a protobuf-net response with MessageNo at tag 1, an OperationResult of type
 * UpdateNotePageItemsResult at tag 2 and a repeated Delta list of NoteOperation items at tag 3.
 */
using ProtoBuf.Message.bcl;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    [Serializable]
    [ProtoContract(Name = "UpdateNotePageItemsResponse")]
    public class UpdateNotePageItemsResponse : IExtensible
    {
        /// <summary>
        /// Initialized inline and readonly; Delta exposes this list without a setter, so it is
        /// filled in place.
        /// </summary>
        private readonly List<NoteOperation> _Delta = new List<NoteOperation>();
        private uint _MessageNo;
        private UpdateNotePageItemsResult _OperationResult;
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
        /// A value equal to UnknownUpdateNotePageItemsResult is not written to the stream.
        /// </summary>
        [DefaultValue(UpdateNotePageItemsResult.UnknownUpdateNotePageItemsResult), ProtoMember(2, IsRequired = false, Name = "OperationResult", DataFormat = DataFormat.TwosComplement)]
        public UpdateNotePageItemsResult OperationResult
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

        /// <summary>
        /// Every item becomes its own tag 3 entry; the order in the list is the order on the wire.
        /// </summary>
        [ProtoMember(3, Name = "Delta", DataFormat = DataFormat.Default)]
        public List<NoteOperation> Delta
        {
            get
            {
                return this._Delta;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
