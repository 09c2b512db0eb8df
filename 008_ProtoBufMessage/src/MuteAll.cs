/*
 * Defines a protobuf-net contract with one optional fixed32 message number at tag 1 and an
 * extension store for undeclared fields.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace ProtoBuf.Message
{
  /// <summary>
  ///  MuteAll
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MuteAll")]
  public partial class MuteAll : global::ProtoBuf.IExtensible
  {
   
    private uint? _MessageNo;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint MessageNo
    {
      // Returns 0 for a number that was never set, so callers cannot tell unset from an explicit 0
      // through this property.
      get { return _MessageNo ?? default(uint); }
      set { _MessageNo = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
}
