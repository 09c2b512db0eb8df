/*
 * Pushes a single ChatCreateState value as field 1 and has no MessageNo field.
 */
using System;
using ProtoBuf;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    [Serializable, ProtoContract(Name = @"ChatCreateStateNotification")]
    public partial class ChatCreateStateNotification : IExtensible
    {
        private ChatCreateState _CreateState;
        /// <summary>
        /// A notification holding UnknownCreate serializes to zero bytes unless extension data is
        /// present.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name=@"CreateState", DataFormat = DataFormat.TwosComplement)]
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
