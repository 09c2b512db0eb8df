/*
 * Defines a protobuf-net contract with the same tags and types as GuestAutoJoinSettingRequest: a
 * fixed32 message number at tag 1 and a boolean at tag 2.
 */
namespace ProtoBuf.Message
{
  using ProtoBuf;
  
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GuestAutoJoinSettingResponse")]
  public partial class GuestAutoJoinSettingResponse : global::ProtoBuf.IExtensible
  {

    /// <summary>
    /// Fixed32 encoding takes four bytes whatever the number, so 1 and 4000000000 each take four
    /// bytes on the wire.
    /// </summary>
    private uint? _MessageNo;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint MessageNo
    {
      get { return _MessageNo ?? default(uint); }
      set { _MessageNo = value; }
    }
    

    private bool? _GuestAutoJoin;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"GuestAutoJoin", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool GuestAutoJoin
    {
      get { return _GuestAutoJoin ?? default(bool); }
      set { _GuestAutoJoin = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}
