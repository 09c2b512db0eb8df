/*
 * Defines a protobuf-net contract whose one optional field, at tag 1, is a participant id. An
 * extension store keeps undeclared fields for a later rewrite.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace ProtoBuf.Message
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GuestJoinRequestCancelled")]
  public partial class GuestJoinRequestCancelled : global::ProtoBuf.IExtensible
  {
   
    private global::ProtoBuf.Message.bcl.Guid _ParticipantId;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ParticipantId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::ProtoBuf.Message.bcl.Guid ParticipantId
    {
      get { return _ParticipantId; }
      set { _ParticipantId = value; }
    }

    /// <summary>
    /// Holds fields read from the wire that no ProtoMember in this class matches.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}
