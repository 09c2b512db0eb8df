/*
 * Defines a protobuf-net contract with a participant id at tag 1 and a boolean success flag at tag
 * 2, plus an extension store for undeclared fields.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace ProtoBuf.Message
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"BlockJoinResponse")]
  public partial class BlockJoinResponse : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.Message.bcl.Guid _ParticipantId;
    private bool? _IsSuccessful;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ParticipantId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::ProtoBuf.Message.bcl.Guid ParticipantId
    {
      get { return _ParticipantId; }
      set { _ParticipantId = value; }
    }
    
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"IsSuccessful", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool IsSuccessful
    {
      // An absent tag 2 leaves the backing field null, which the getter turns into false, so a
      // missing flag reads the same as an explicit false.
      get { return _IsSuccessful ?? default(bool); }
      set { _IsSuccessful = value; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}
