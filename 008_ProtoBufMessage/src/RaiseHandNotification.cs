using System;
using System.ComponentModel;
using ProtoBuf;

namespace ProtoBuf.Message
{
  /// <summary>
  /// This message is sent by the MC to the participants of a meeting to notify that a RaiseHand is received for the conference.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RaiseHandNotification")]
  public partial class RaiseHandNotification : global::ProtoBuf.IExtensible
  {
    
    /// <summary>
    /// Both ids default to null and are omitted from the wire when unset.
    /// </summary>
    private global::ProtoBuf.Message.bcl.Guid _ParticipantID;
    private global::ProtoBuf.Message.bcl.Guid _ClientID;
    /// <summary>
    /// the id of the participant raising the hand
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ParticipantID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::ProtoBuf.Message.bcl.Guid ParticipantID
    {
      // The participant and the client are separate ids; the same participant can appear with
      // different ClientIDs.
      get { return _ParticipantID; }
      set { _ParticipantID = value; }
    }

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ClientID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::ProtoBuf.Message.bcl.Guid ClientID
    {
      // Field 2 carries the sending client; consumers must handle null when an older peer omits
      // it.
      get { return _ClientID; }
      set { _ClientID = value; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}
