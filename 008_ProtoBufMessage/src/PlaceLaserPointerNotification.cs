using System;
using System.ComponentModel;
using ProtoBuf;

namespace ProtoBuf.Message
{
  /// <summary>
  /// PlaceLaserPointerNotification from OO to Client (including the sender)
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PlaceLaserPointerNotification")]
  public partial class PlaceLaserPointerNotification : global::ProtoBuf.IExtensible
  {
   
    /// <summary>
    /// Position keeps field 1, as in PlaceLaserPointer, but the Guid fields shift.
    /// </summary>
    private TOPoint _Position;
    /// <summary>
    /// Sender id representing the participant that put the pointer.
    /// </summary>
    private global::ProtoBuf.Message.bcl.Guid _SenderId;
    /// <summary>
    /// File id representing the file that the pointer is on.
    /// </summary>
    private global::ProtoBuf.Message.bcl.Guid _FileId;
    /// <summary>
    /// PageId id representing the page that the pointer is on.
    /// </summary>
    private global::ProtoBuf.Message.bcl.Guid _PageId;
    /// <summary>
    /// Client Id of the sender
    /// </summary>
    private global::ProtoBuf.Message.bcl.Guid _SenderClientId;
    /// <summary>
    /// Field numbers differ from PlaceLaserPointer (FileId 3 here, 2 there); do not copy fields
    /// across by number.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Position", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public TOPoint Position
    {
      get { return _Position; }
      set { _Position = value; }
    }
    /// <summary>
    /// SenderId is the participant and SenderClientId the client; both are needed to tell apart one
    /// participant on several clients.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"SenderId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::ProtoBuf.Message.bcl.Guid SenderId
    {
      get { return _SenderId; }
      set { _SenderId = value; }
    }
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"FileId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::ProtoBuf.Message.bcl.Guid FileId
    {
      get { return _FileId; }
      set { _FileId = value; }
    }
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"PageId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::ProtoBuf.Message.bcl.Guid PageId
    {
      get { return _PageId; }
      set { _PageId = value; }
    }
    /// <summary>
    /// Field 5 is the last number used; a new field must take a fresh number.
    /// </summary>
    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"SenderClientId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::ProtoBuf.Message.bcl.Guid SenderClientId
    {
      get { return _SenderClientId; }
      set { _SenderClientId = value; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}
