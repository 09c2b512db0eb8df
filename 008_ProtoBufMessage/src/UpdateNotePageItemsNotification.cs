/*
 * Defines a protobuf-net message that carries NoteId at tag 1, NotePageId at tag 2 and a repeated
 * Delta list of NoteOperation items at tag 3. It has no MessageNo field, unlike the other note
 * page messages here.
 */
using ProtoBuf.Message.bcl;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    [Serializable]
    [ProtoContract(Name = "UpdateNotePageItemsNotification")]
    public class UpdateNotePageItemsNotification : IExtensible
    {
        /// <summary>
        /// Created once and readonly, so Delta is never null; an empty list writes nothing and
        /// reads back as an empty list rather than null.
        /// </summary>
        private readonly List<NoteOperation> _Delta = new List<NoteOperation>();
        private ProtoBuf.Message.bcl.Guid _NoteId;
        private ProtoBuf.Message.bcl.Guid _NotePageId;
        private IExtension extensionObject;

        [ProtoMember(1, IsRequired = false, Name = "NoteId", DataFormat = DataFormat.Default), DefaultValue(null)]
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

        /// <summary>
        /// A null page id is omitted on write and left null on read.
        /// </summary>
        [DefaultValue(null), ProtoMember(2, IsRequired = false, Name = "NotePageId", DataFormat = DataFormat.Default)]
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
