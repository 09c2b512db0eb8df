using System;
using System.ComponentModel;
using ProtoBuf;

namespace ProtoBuf.Message
{
  /// <summary>
  /// This message is sent by a participant to control media streaming of a file.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MediaStreamingControl")]
  public partial class MediaStreamingControl : global::ProtoBuf.IExtensible
  {
    
    /// <summary>
    /// Backing is not nullable; absent reads as the enum default, matching UnknownOperation.
    /// </summary>
    private MediaStreamingOperation _Operation;
    private global::ProtoBuf.Message.bcl.Guid _FileID;
    /// <summary>
    /// Optional, position in the media file, if not present it is up to the MC to decide, maybe based on current position.
    /// </summary>
    private global::ProtoBuf.Message.bcl.TimeSpan _Position;
    /// <summary>
    /// The enum is written as a fixed-size value.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Operation", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
    [global::System.ComponentModel.DefaultValue(MediaStreamingOperation.UnknownOperation)]
    public MediaStreamingOperation Operation
    {
      get { return _Operation; }
      set { _Operation = value; }
    }
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"FileID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::ProtoBuf.Message.bcl.Guid FileID
    {
      get { return _FileID; }
      set { _FileID = value; }
    }
    /// <summary>
    /// Null Position is omitted, leaving the choice to the MC as the field comment states.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"Position", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::ProtoBuf.Message.bcl.TimeSpan Position
    {
      get { return _Position; }
      set { _Position = value; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}
