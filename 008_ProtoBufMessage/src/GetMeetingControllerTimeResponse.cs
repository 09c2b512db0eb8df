/*
 * Defines a protobuf-net contract that pairs a string id at tag 1 with a bcl.DateTime value at tag
 * 2. The id starts empty and the time starts unset. Fields the class does not declare go to the
 * extension store.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace ProtoBuf.Message
{
  /// <summary>
  /// Get meeting controller time response.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GetMeetingControllerTimeResponse")]
  public partial class GetMeetingControllerTimeResponse : global::ProtoBuf.IExtensible
  {
   
    private string _MessageId = "";
    /// <summary>
    /// Id for the message, copied from the request.
    /// </summary>
    [global::System.ComponentModel.DefaultValue("")]
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string MessageId
    {
      get { return _MessageId; }
      set { _MessageId = value; }
    }
    
    /// <summary>
    /// Stays at its initial value until assigned. DefaultValue(null) marks that state as one the
    /// serializer need not write, so a reader must allow for tag 2 being missing.
    /// </summary>
    private global::ProtoBuf.Message.bcl.DateTime _MeetingControllerTime;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"MeetingControllerTime", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::ProtoBuf.Message.bcl.DateTime MeetingControllerTime
    {
      get { return _MeetingControllerTime; }
      set { _MeetingControllerTime = value; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}
