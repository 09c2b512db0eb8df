/*
 * Defines a protobuf-net contract with a TOPoint position at tag 1 and file and page ids at tags 2
 * and 3. All three are optional and start unset. Undeclared fields are kept in the extension
 * store.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace ProtoBuf.Message
{
  /// <summary>
  /// PlaceLaserPointer form Client to OO
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PlaceLaserPointer")]  
  public partial class PlaceLaserPointer : global::ProtoBuf.IExtensible
  {
    
    private TOPoint _Position;
    /// <summary>
    /// File id representing the file that the pointer is on.
    /// </summary>
    private global::ProtoBuf.Message.bcl.Guid _FileId;
    /// <summary>
    /// Page id representing the page that the pointer is on.
    /// </summary>
    private global::ProtoBuf.Message.bcl.Guid _PageId;
    /// <summary>
    /// An unset position matches DefaultValue(null) and need not be written, so readers must handle
    /// a message that names a file and a page but gives no point.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Position", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public TOPoint Position
    {
      get { return _Position; }
      set { _Position = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"FileId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::ProtoBuf.Message.bcl.Guid FileId
    {
      get { return _FileId; }
      set { _FileId = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"PageId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::ProtoBuf.Message.bcl.Guid PageId
    {
      get { return _PageId; }
      set { _PageId = value; }
    }

    /// <summary>
    /// Allocated lazily through Extensible.GetExtensionObject and kept on the instance, so
    /// unmatched fields survive a deserialize and serialize round trip.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}
