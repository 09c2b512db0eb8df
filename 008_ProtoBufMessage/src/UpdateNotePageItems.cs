/*
 * Defines a protobuf-net message with a MessageNo at tag 1, NoteId and NotePageId at tags 2 and 3,
 * a repeated NoteOperation list at tag 4 and an IsSubView flag at tag 5. The scalar and Guid
 * fields are optional and are dropped when they equal their defaults. The list is always present
 * in memory and is written element by element.
 */
using ProtoBuf.Message.bcl;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    [Serializable]
    [ProtoContract(Name = "UpdateNotePageItems")]
    public class UpdateNotePageItems : IExtensible
    {
        /// <summary>
        /// Readonly and created here, so the NoteOperation property never returns null and the
        /// serializer adds decoded items into this same list.
        /// </summary>
        private readonly List<NoteOperation> _NoteOperation = new List<NoteOperation>();
        private uint _MessageNo;
        private ProtoBuf.Message.bcl.Guid _NoteId;
        private ProtoBuf.Message.bcl.Guid _NotePageId;
        private bool _IsSubView;
        private IExtension extensionObject;

        [DefaultValue((long)0L), ProtoMember(1, IsRequired = false, Name = "MessageNo", DataFormat = DataFormat.TwosComplement)]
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
        /// Null is not written; NoteId and NotePageId are set independently, and neither is checked
        /// against the other.
        /// </summary>
        [DefaultValue(null), ProtoMember(2, IsRequired = false, Name = "NoteId", DataFormat = DataFormat.Default)]
        public ProtoBuf.Message.bcl.Guid NoteId
        {
            get
            {
                return this._NoteId;
            }
            set
            {
                this._NoteId = value;
            }
        }

        [ProtoMember(3, IsRequired = false, Name = "NotePageId", DataFormat = DataFormat.Default), DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid NotePageId
        {
            get
            {
                return this._NotePageId;
            }
            set
            {
                this._NotePageId = value;
            }
        }

        /// <summary>
        /// An empty list produces no bytes; a list of three items writes tag 4 three times, once
        /// per item, in list order.
        /// </summary>
        [ProtoMember(4, Name = "NoteOperation", DataFormat = DataFormat.Default)]
        public List<NoteOperation> NoteOperation
        {
            get
            {
                return this._NoteOperation;
            }
        }

        [ProtoMember(5, IsRequired = false, Name = "IsSubView", DataFormat = DataFormat.Default), DefaultValue(false)]
        public bool IsSubView
        {
            get
            {
                return this._IsSubView;
            }
            set
            {
                this._IsSubView = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
