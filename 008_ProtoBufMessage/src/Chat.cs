/*
 * Wraps a list of chat descriptions and one chat-creation state in a single protobuf message;
 * protobuf-net fills the list in place when reading and writes each entry as its own field-1
 * record.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    
    [Serializable, ProtoContract(Name = @"Chat")]
    public partial class Chat : IExtensible
    {
        /// <summary>
        /// Readonly with no setter, so the serializer adds decoded entries into this instance's
        /// list rather than replacing it; each ChatInfo is written length-delimited after tag byte
        /// 0A.
        /// </summary>
        private readonly List<ChatInfo> _InfoList = new List<ChatInfo>();
        [ProtoMember(1, Name=@"InfoList", DataFormat = DataFormat.Default)]
        public List<ChatInfo> InfoList { get { return _InfoList; } }

        private ChatCreateState _CreateState;
        /// <summary>
        /// A value equal to UnknownCreate is not written, so a reader cannot tell it apart from an
        /// absent field.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name=@"CreateState", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(ChatCreateState.UnknownCreate)]
        public ChatCreateState CreateState
        {
            get { return _CreateState; }
            set { _CreateState = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    
}
