using System;
using System.ComponentModel;
using ProtoBuf;

namespace ProtoBuf.Message
{
  /// <summary>
  /// StopLaserPointerNotification from OO to Client (including the sender)
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"StopLaserPointerNotification")]
  public partial class StopLaserPointerNotification : global::ProtoBuf.IExtensible
  {
   
    /// <summary>
    /// Sender id representing the participant that put the pointer.
    /// </summary>
    private global::ProtoBuf.Message.bcl.Guid _SenderId;
    /// <summary>
    /// File id representing the file that the pointer was on.
    /// </summary>
    private global::ProtoBuf.Message.bcl.Guid _FileId;
    /// <summary>
    /// Page id representing the page that the pointer was on.
    /// </summary>
    private global::ProtoBuf.Message.bcl.Guid _PageId;
    /// <summary>
    /// Client Id of the sender
    /// </summary>
    private global::ProtoBuf.Message.bcl.Guid _SenderClientId;
    /// <summary>
    /// SenderId takes field 1 here, not field 2 as in PlaceLaserPointerNotification, because there
    /// is no Position.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"SenderId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::ProtoBuf.Message.bcl.Guid SenderId
    {
      get { return _SenderId; }
      set { _SenderId = value; }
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
    /// Field 4 is the sender's client id; it must stay distinct from SenderId's number.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"SenderClientId", DataFormat = global::ProtoBuf.DataFormat.Default)]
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
