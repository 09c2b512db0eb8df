/*
 * Defines a message with no fields, so it serializes to zero bytes unless the extension store
 * holds unknown fields.
 */
using System;
using ProtoBuf;

namespace ProtoBuf.Message
{
    // Stop App Sharing Request
    [Serializable, ProtoContract(Name = @"StopAppSharing")]
    public partial class StopAppSharing : IExtensible
    {
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
