/*
 * Defines a protobuf-net contract that carries a participant id at tag 1 and a fixed32 message
 * number at tag 2. Fields it does not declare are kept in an extension store, so they survive a
 * read and rewrite. Peers agree on the tag numbers, not on the property names.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace ProtoBuf.Message
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"AcceptJoin")]
  public partial class AcceptJoin : global::ProtoBuf.IExtensible
  {
   
    private global::ProtoBuf.Message.bcl.Guid _ParticipantId;
    /// <summary>
    /// Nullable so an unset number is kept apart from an explicit 0 inside the class, though the
    /// getter reports both as 0.
    /// </summary>
    private uint? _MessageNo;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ParticipantId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::ProtoBuf.Message.bcl.Guid ParticipantId
    {
      get { return _ParticipantId; }
      set { _ParticipantId = value; }
    }

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint MessageNo
    {
      get { return _MessageNo ?? default(uint); }
      set { _MessageNo = value; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}
