/*
 * Defines a protobuf-net message whose only declared field is an optional MessageNo at tag 1; any
 * other fields read are held in the extension buffer.
 */
using ProtoBuf.Message.bcl;
using System;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    [Serializable]
    [ProtoContract(Name="RequestStopRecord")]
  public class RequestStopRecord : IExtensible
  {
    private uint _MessageNo;
    private IExtension extensionObject;

    /// <summary>
    /// Zero is omitted, so an unset instance writes no bytes for this field.
    /// </summary>
    [ProtoMember(1, IsRequired=false, Name="MessageNo", DataFormat=DataFormat.TwosComplement), DefaultValue((long) 0L)]
    public uint MessageNo
    {
      get
      {
        return this._MessageNo;
      }
      set
      {
        this._MessageNo = value;
      }
    }

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
    }
  }
}
