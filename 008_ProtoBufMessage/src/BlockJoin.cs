/*
 * Defines a protobuf-net contract whose single optional field, at tag 1, is a participant id.
 * Fields this class does not declare are held in the extension store rather than dropped.
 */
using System;
using System.ComponentModel;
using ProtoBuf;

namespace ProtoBuf.Message
{
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"BlockJoin")]
  public partial class BlockJoin : global::ProtoBuf.IExtensible
  {
    private global::ProtoBuf.Message.bcl.Guid _ParticipantId;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ParticipantId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public global::ProtoBuf.Message.bcl.Guid ParticipantId
    {
      get { return _ParticipantId; }
      set { _ParticipantId = value; }
    }

    /// <summary>
    /// Starts null; the library's Extensible helper allocates it on demand when called with
    /// createIfMissing set.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}
