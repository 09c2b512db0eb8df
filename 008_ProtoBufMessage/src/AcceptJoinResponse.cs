/*
 * Defines a protobuf-net contract with a participant id at tag 1, a success flag at tag 2 and a
 * fixed32 message number at tag 3. The two value fields are nullable underneath, and their getters
 * turn an unset value into false or 0. Fields the class does not declare go to the extension
 * store.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace ProtoBuf.Message
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"AcceptJoinResponse")]
  public partial class AcceptJoinResponse : global::ProtoBuf.IExtensible
  {
   
    private global::ProtoBuf.Message.bcl.Guid _ParticipantId;
    private bool? _IsSuccessful;
    private uint? _MessageNo;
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
      get { return _IsSuccessful ?? default(bool); }
      set { _IsSuccessful = value; }
    }
    
    /// <summary>
    /// FixedSize encodes the number as fixed32, which takes four bytes on the wire for any value,
    /// so 5 uses four bytes instead of one varint byte.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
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
