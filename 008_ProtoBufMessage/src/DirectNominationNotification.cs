using System;
using System.ComponentModel;
using ProtoBuf;

namespace ProtoBuf.Message
{
  /// <summary>
  /// This message is sent by the MC to the participants of a meeting to notify that a direct nomination is received for the conference.
  /// </summary>
  [global::System.Serializable, ProtoContract(Name = @"DirectNominationNotification")]
  public partial class DirectNominationNotification : global::ProtoBuf.IExtensible
  {
    
    /// <summary>
    /// Field numbers 1 to 3 form the wire contract; renumbering or reusing one breaks decoding by
    /// peers built against the current numbers.
    /// </summary>
    private global::ProtoBuf.Message.bcl.Guid _ParticipantID;
    private global::ProtoBuf.Message.bcl.Guid _FileID;
    private global::ProtoBuf.Message.bcl.Guid _ClientID;
    /// <summary>
    /// the id of the nominating participant
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"ParticipantID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::ProtoBuf.Message.bcl.Guid ParticipantID
    {
      // A null Guid is written as an absent field, so a receiver sees the same null it would get
      // from an older sender.
      get { return _ParticipantID; }
      set { _ParticipantID = value; }
    }
  
    /// <summary>
    /// File id representing the nominated file.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"FileID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::ProtoBuf.Message.bcl.Guid FileID
    {
      get { return _FileID; }
      set { _FileID = value; }
    }
  
    /// <summary>
    /// Sender Client ID
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"ClientID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::ProtoBuf.Message.bcl.Guid ClientID
    {
      get { return _ClientID; }
      set { _ClientID = value; }
    }

    /// <summary>
    /// Holds fields with unknown numbers read from newer peers, so they survive a read and re-send
    /// instead of being dropped.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}
