/*
 * Asks for a chat to be created for a set of participant IDs under a MessageNo; the list goes
 * under field 2 and the number under field 1, and the tag, not the order of declaration,
 * identifies each field.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    [Serializable, ProtoContract(Name = @"ChatCreateRequest")]
    public partial class ChatCreateRequest : IExtensible
    {
        /// <summary>
        /// Get-only list filled in place on read; an empty list writes nothing, so it reads back
        /// the same as an absent field.
        /// </summary>
        private readonly List<ProtoBuf.Message.bcl.Guid> _ParticipantIds = new List<ProtoBuf.Message.bcl.Guid>();
        [ProtoMember(2, Name=@"ParticipantIds", DataFormat = DataFormat.Default)]
        public List<ProtoBuf.Message.bcl.Guid> ParticipantIds { get { return _ParticipantIds; } }

        private uint _MessageNo;
        /// <summary>
        /// Written as a uint varint: 300 becomes 08 AC 02, and 0 is the default and is omitted.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(uint))]
        public uint MessageNo
        {
            get { return _MessageNo; }
            set { _MessageNo = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
