/*
 * A message with no fields that serializes to nothing unless extension data is present.
 */
using System;
using ProtoBuf;

namespace ProtoBuf.Message
{
    [Serializable, ProtoContract(Name = @"StopAppSharingNotification")]
    public partial class StopAppSharingNotification : IExtensible
    {
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
