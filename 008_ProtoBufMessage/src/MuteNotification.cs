/*
 * Defines a protobuf-net contract with no declared fields; it carries the message type itself plus
 * whatever extension data it holds.
 */
using System;
using ProtoBuf;

namespace ProtoBuf.Message
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MuteNotification")]
  public partial class MuteNotification : global::ProtoBuf.IExtensible  
  {
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}
