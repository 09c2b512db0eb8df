/*
 * Defines a protobuf-net contract with the same layout as AcceptJoin: a participant id at tag 1
 * and a fixed32 message number at tag 2. Undeclared fields are kept in the extension store.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace ProtoBuf.Message
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RejectJoin")]
  public partial class RejectJoin : global::ProtoBuf.IExtensible
  {
   
    private global::ProtoBuf.Message.bcl.Guid _ParticipantId;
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
      // The null-coalescing getter returns 0 for an unset number, which matches
      // DefaultValue(default(uint)), so 0 need not appear on the wire.
      get { return _MessageNo ?? default(uint); }
      set { _MessageNo = value; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}
