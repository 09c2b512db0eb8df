/*
 * Defines a protobuf-net message that wraps one text edit: a required Type at tag 1, taken from
 * the nested OperationType enum, and optional TextInsertOperation and TextDeleteOperation
 * sub-messages at tags 2 and 3. Nothing in this class ties the filled sub-message to Type, so one,
 * both or neither may be set.
 */
using ProtoBuf.Message.bcl;
using System;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    [Serializable]
    [ProtoContract(Name = "TextOperation")]
    public class TextOperation : IExtensible
    {
        private TextOperation.OperationType _Type;
        private TextInsertOperation _InsertOperation;
        private TextDeleteOperation _DeleteOperation;
        private IExtension extensionObject;

        /// <summary>
        /// Because IsRequired is set and there is no default, protobuf-net writes Type on every
        /// serialization, whatever its value.
        /// </summary>
        [ProtoMember(1, IsRequired = true, Name = "Type", DataFormat = DataFormat.TwosComplement)]
        public TextOperation.OperationType Type
        {
            get
            {
                return this._Type;
            }
            set
            {
                this._Type = value;
            }
        }

        /// <summary>
        /// A null sub-message is not written and reads back as null when tag 2 is absent; tag 3
        /// behaves the same way.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name = "InsertOperation", DataFormat = DataFormat.Default), DefaultValue(null)]
        public TextInsertOperation InsertOperation
        {
            get
            {
                return this._InsertOperation;
            }
            set
            {
                this._InsertOperation = value;
            }
        }

        [ProtoMember(3, IsRequired = false, Name = "DeleteOperation", DataFormat = DataFormat.Default), DefaultValue(null)]
        public TextDeleteOperation DeleteOperation
        {
            get
            {
                return this._DeleteOperation;
            }
            set
            {
                this._DeleteOperation = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }

        [ProtoContract(Name = "OperationType")]
        public enum OperationType
        {
            [ProtoEnum]
            Ack = 1,
            [ProtoEnum]
            TextInsert = 2,
            [ProtoEnum]
            TextDelete = 3
        }
    }
}
