/*
 * Defines a protobuf-net contract that holds one optional boolean at tag 1, plus an extension
 * store for fields the class does not declare.
 */
namespace ProtoBuf.Message
{
  using ProtoBuf;
  
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GuestAutoJoinSettingNotification")]
  public partial class GuestAutoJoinSettingNotification : global::ProtoBuf.IExtensible
  {

    /// <summary>
    /// Null until it is set or read from the wire; the getter maps null to false, which equals the
    /// declared default.
    /// </summary>
    private bool? _GuestAutoJoin;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"GuestAutoJoin", DataFormat = global::ProtoBuf.DataFormat.Default)]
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
