/*
 * Defines a protobuf-net contract that pairs a fixed32 message number at tag 1 with a
 * RaiseHandResult value at tag 2. Undeclared fields are kept in the extension store.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace ProtoBuf.Message
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RaiseHandResponse")]
  public partial class RaiseHandResponse : global::ProtoBuf.IExtensible
  {
    private uint? _MessageNo;
    /// <summary>
    /// Not nullable, unlike _MessageNo, so it has no unset state of its own; when tag 2 is absent
    /// it keeps the value it held at construction.
    /// </summary>
    private RaiseHandResult _OperationResult;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint MessageNo
    {
      get { return _MessageNo ?? default(uint); }
      set { _MessageNo = value; }
    }

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"OperationResult", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(RaiseHandResult.Unknown)]
    public RaiseHandResult OperationResult
    {
      get { return _OperationResult; }
      set { _OperationResult = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}
