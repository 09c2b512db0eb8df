/*
 * Declares a protobuf-net notification whose single declared field is an optional QuestionGuid at
 * tag 1; other fields read in are kept for round-tripping.
 */
using ProtoBuf.Message.bcl;
using System;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    [Serializable]
    [ProtoContract(Name = "StartSurveyNotification")]
    public class StartSurveyNotification : IExtensible
    {
        private ProtoBuf.Message.bcl.Guid _QuestionGuid;
        private IExtension extensionObject;

        /// <summary>
        /// Omitted when null; a message lacking tag 1 deserializes with the field still null.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name = "QuestionGuid", DataFormat = DataFormat.Default), DefaultValue(null)]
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
