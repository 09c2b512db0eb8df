/*
 * Defines a protobuf-net contract with a fixed32 message number at tag 1 and a boolean at tag 2.
 * Both are nullable underneath, so unset values read as 0 and false.
 */
namespace ProtoBuf.Message
{
  using ProtoBuf;
  
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GuestAutoJoinSettingRequest")]
  public partial class GuestAutoJoinSettingRequest : global::ProtoBuf.IExtensible
  {

    private uint? _MessageNo;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint MessageNo
    {
      get { return _MessageNo ?? default(uint); }
      set { _MessageNo = value; }
    }
    

    /// <summary>
    /// Setting false still makes the backing field non-null, but the getter's result then equals
    /// the DefaultValue, so callers see false and unset as the same.
    /// </summary>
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
