/*
 * Identifies a chat participant by ID with first and last names; the type is nested in ChatInfo's
 * participant list and as ChatMessageInfo's sender.
 */
using System;
using ProtoBuf;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    [Serializable, ProtoContract(Name = @"ChatParticipant")]
    public partial class ChatParticipant : IExtensible
    {
        /// <summary>
        /// Null by default; a null ID is omitted.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _ParticipantId;
        [ProtoMember(1, IsRequired = false, Name=@"ParticipantId", DataFormat = DataFormat.Default)]
        [DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid ParticipantId
        {
            get { return _ParticipantId; }
            set { _ParticipantId = value; }
        }
        /// <summary>
        /// Both names start empty to match their DefaultValue, so a freshly built or decoded
        /// participant never holds null names; empty names are not written.
        /// </summary>
        private string _FirstName = "";
        [ProtoMember(2, IsRequired = false, Name=@"FirstName", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string FirstName
        {
            get { return _FirstName; }
            set { _FirstName = value; }
        }
        /// <summary>
        /// Field 3, written as length-delimited UTF-8 like FirstName.
        /// </summary>
        private string _LastName = "";
        [ProtoMember(3, IsRequired = false, Name=@"LastName", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string LastName
        {
            get { return _LastName; }
            set { _LastName = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
