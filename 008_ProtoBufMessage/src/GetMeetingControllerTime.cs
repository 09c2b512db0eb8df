/*
 * Defines a protobuf-net contract with one optional string at tag 1 and an extension store for
 * undeclared fields.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace ProtoBuf.Message
{
  /// <summary>
  /// Get meeting controller time.
  /// </summary>
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GetMeetingControllerTime")]
  public partial class GetMeetingControllerTime : global::ProtoBuf.IExtensible
  {
   
    /// <summary>
    /// Starts as the empty string, which matches the DefaultValue attribute, so an unset id reads
    /// as empty rather than null and need not be written to the wire.
    /// </summary>
    private string _MessageId = "";
    /// <summary>
    /// Id for the message, will be echoed in response.
    /// </summary>
    [global::System.ComponentModel.DefaultValue("")]
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public string MessageId
    {
      get { return _MessageId; }
      set { _MessageId = value; }
    }
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}
