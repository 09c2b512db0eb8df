/*
 * Defines a protobuf-net contract with a participant id at tag 1 and two strings, a name at tag 2
 * and an email at tag 3, plus an extension store for undeclared fields.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace ProtoBuf.Message
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GuestJoinRequestNotification")]
  public partial class GuestJoinRequestNotification : global::ProtoBuf.IExtensible
  {
    /// <summary>
    /// The strings are declared before the id, but the ProtoMember numbers set the wire order, so
    /// reordering these declarations changes nothing on the wire.
    /// </summary>
    private string _GuestName = "";
    /// <summary>
    /// Starts empty like the name; an empty value equals the DefaultValue, and a reader that gets
    /// no tag 3 keeps it empty rather than null.
    /// </summary>
    private string _GuestEmail = "";
    private global::ProtoBuf.Message.bcl.Guid _ParticipantId;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ParticipantId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::ProtoBuf.Message.bcl.Guid ParticipantId
    {
      get { return _ParticipantId; }
      set { _ParticipantId = value; }
    }


    [global::System.ComponentModel.DefaultValue("")]
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"GuestName", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string GuestName
    {
      get { return _GuestName; }
      set { _GuestName = value; }
    }

    [global::System.ComponentModel.DefaultValue("")]
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"GuestEmail", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string GuestEmail
    {
      get { return _GuestEmail; }
      set { _GuestEmail = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}
