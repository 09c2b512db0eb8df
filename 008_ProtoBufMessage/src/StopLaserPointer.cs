using System;
using System.ComponentModel;
using ProtoBuf;

namespace ProtoBuf.Message
{
  /// <summary>
  /// StopLaserPointer form Client to OO
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"StopLaserPointer")]
  public partial class StopLaserPointer : global::ProtoBuf.IExtensible
  {
   /// <summary>
    /// File id representing the file that the pointer was on.
    /// </summary>
    private global::ProtoBuf.Message.bcl.Guid _FileId;
    /// <summary>
    /// Page id representing the page that the pointer was on.
    /// </summary>
    private global::ProtoBuf.Message.bcl.Guid _PageId;
    /// <summary>
    /// FileId and PageId use fields 1 and 2, the same as in PlaceLaserPointer minus Position.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"FileId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::ProtoBuf.Message.bcl.Guid FileId
    {
      get { return _FileId; }
      set { _FileId = value; }
    }
    /// <summary>
    /// When these are null the receiver cannot tell which page's pointer to remove.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"PageId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::ProtoBuf.Message.bcl.Guid PageId
    {
      get { return _PageId; }
      set { _PageId = value; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}
