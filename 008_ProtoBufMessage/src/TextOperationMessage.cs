/*
 * Defines a protobuf-net message that carries a batch of TextOperation entries for one text,
 * identified by TextId. It also holds LocalVersion and RemoveVersion counters and an IsSubView
 * flag. Operations is a repeated field kept in a list that is created once and has no setter, so
 * the serializer fills it through the getter.
 */
using ProtoBuf.Message.bcl;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    [Serializable]
    [ProtoContract(Name = "TextOperationMessage")]
    public class TextOperationMessage : IExtensible
    {
        /// <summary>
        /// Readonly and initialized inline, so Operations is never null; callers add items to it
        /// rather than replacing it.
        /// </summary>
        private readonly List<TextOperation> _Operations = new List<TextOperation>();
        private int _LocalVersion;
        private int _RemoveVersion;
        private bool _IsSubView;
        private ProtoBuf.Message.bcl.Guid _TextId;
        private IExtension extensionObject;

        [DefaultValue(null), ProtoMember(1, IsRequired = false, Name = "TextId", DataFormat = DataFormat.Default)]
        public ProtoBuf.Message.bcl.Guid TextId
        {
            get
            {
                return this._TextId;
            }
            set
            {
                this._TextId = value;
            }
        }

        /// <summary>
        /// 0 is skipped; negative versions cost ten bytes under TwosComplement.
        /// </summary>
        [DefaultValue(0), ProtoMember(2, IsRequired = false, Name = "LocalVersion", DataFormat = DataFormat.TwosComplement)]
        public int LocalVersion
        {
            get
            {
                return this._LocalVersion;
            }
            set
            {
                this._LocalVersion = value;
            }
        }

        [ProtoMember(3, IsRequired = false, Name = "RemoveVersion", DataFormat = DataFormat.TwosComplement), DefaultValue(0)]
        public int RemoveVersion
        {
            get
            {
                return this._RemoveVersion;
            }
            set
            {
                this._RemoveVersion = value;
            }
        }

        /// <summary>
        /// Each element goes out as its own tag 4 entry, so an empty list writes nothing; merging
        /// into an instance that already holds items appends to them.
        /// </summary>
        [ProtoMember(4, Name = "Operations", DataFormat = DataFormat.Default)]
        public List<TextOperation> Operations
        {
            get
            {
                return this._Operations;
            }
        }

        /// <summary>
        /// false is the default and is left out; true is written as a one-byte varint.
        /// </summary>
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
