/*
 * Defines a protobuf-net response pairing a MessageNo at tag 1 with an OperationResult of type
 * RequestStopRecordResult at tag 2, keeping undeclared fields through IExtensible.
 */
using ProtoBuf.Message.bcl;
using System;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    [Serializable]
  [ProtoContract(Name="RequestStopRecordResponse")]
  public class RequestStopRecordResponse : IExtensible
  {
    private uint _MessageNo;
    private RequestStopRecordResult _OperationResult;
    private IExtension extensionObject;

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

    /// <summary>
    /// Skipped on write when it equals ServerError; otherwise it is written as a varint of its
    /// integer value.
    /// </summary>
    [ProtoMember(2, IsRequired=false, Name="OperationResult", DataFormat=DataFormat.TwosComplement), DefaultValue(RequestStopRecordResult.ServerError)]
    public RequestStopRecordResult OperationResult
    {
      get
      {
        return this._OperationResult;
      }
      set
      {
        this._OperationResult = value;
      }
    }

    /// <summary>
    /// protobuf-net calls this to keep fields it could not map; with createIfMissing false it may
    /// return null.
    /// </summary>
    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
    }
  }
}
