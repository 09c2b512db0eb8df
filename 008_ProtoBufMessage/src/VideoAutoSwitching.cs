/*
 * Defines a protobuf-net message of three optional flags: EnableVideoAutoSwitching at tag 1,
 * DisplayFacilitator at tag 2 and DisplayParticipant at tag 3. Each defaults to false and is left
 * off the wire when false, so only true flags cost bytes. No rule here links the three values.
 */
using ProtoBuf.Message.bcl;
using System;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    [Serializable]
    [ProtoContract(Name = "VideoAutoSwitching")]
    public class VideoAutoSwitching : IExtensible
    {
        private bool _EnableVideoAutoSwitching;
        private bool _DisplayFacilitator;
        private bool _DisplayParticipant;
        private IExtension extensionObject;

        /// <summary>
        /// A true value is sent as the tag 1 key followed by a one-byte varint 1, two bytes in
        /// total.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = "EnableVideoAutoSwitching", DataFormat = DataFormat.Default), DefaultValue(false)]
        public bool EnableVideoAutoSwitching
        {
            get
            {
                return this._EnableVideoAutoSwitching;
            }
            set
            {
                this._EnableVideoAutoSwitching = value;
            }
        }

        [DefaultValue(false), ProtoMember(2, IsRequired = false, Name = "DisplayFacilitator", DataFormat = DataFormat.Default)]
        public bool DisplayFacilitator
        {
            get
            {
                return this._DisplayFacilitator;
            }
            set
            {
                this._DisplayFacilitator = value;
            }
        }

        /// <summary>
        /// When true, tag 3 encodes as key byte 0x18 followed by 0x01.
        /// </summary>
        [ProtoMember(3, IsRequired = false, Name = "DisplayParticipant", DataFormat = DataFormat.Default), DefaultValue(false)]
        public bool DisplayParticipant
        {
            get
            {
                return this._DisplayParticipant;
            }
            set
            {
                this._DisplayParticipant = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
