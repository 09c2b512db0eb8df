/*
 * Wraps one ChatInfo as the nested, length-delimited field 1 of a notification message.
 */
using System;
using ProtoBuf;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    [Serializable, ProtoContract(Name = @"ChatInfoNotification")]
    public partial class ChatInfoNotification : IExtensible
    {
        /// <summary>
        /// Null by default; a null Info writes nothing, and a reader then sees Info as null.
        /// </summary>
        private ChatInfo _Info;
        [ProtoMember(1, IsRequired = false, Name=@"Info", DataFormat = DataFormat.Default)]
        [DefaultValue(null)]
        public ChatInfo Info
        {
            get { return _Info; }
            set { _Info = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
