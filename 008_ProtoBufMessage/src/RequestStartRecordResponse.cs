/*
 * Defines a protobuf-net response with a MessageNo at tag 1, an OperationResult of the
 * RequestStartRecordResult type at tag 2 and a Profile string at tag 3. All three are optional and
 * are skipped when they equal their declared defaults.
 */
using ProtoBuf.Message.bcl;
using System;
using System.ComponentModel;

namespace ProtoBuf.Message
{
  [Serializable]
    [ProtoContract(Name="RequestStartRecordResponse")]
  public class RequestStartRecordResponse : IExtensible
  {
    private uint _MessageNo;
    private RequestStartRecordResult _OperationResult;
    private string _Profile = "";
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
    /// A value equal to ServerError is not written to the stream.
    /// </summary>
    [ProtoMember(2, IsRequired=false, Name="OperationResult", DataFormat=DataFormat.TwosComplement), DefaultValue(RequestStartRecordResult.ServerError)]
    public RequestStartRecordResult OperationResult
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
    /// Starts as the empty string rather than null; an empty Profile is left out, and a missing tag
    /// 3 keeps the empty initial value.
    /// </summary>
    [ProtoMember(3, IsRequired=false, Name="Profile", DataFormat=DataFormat.Default), DefaultValue("")]
    public string Profile
    {
      get
      {
        return this._Profile;
      }
      set
      {
        this._Profile = value;
      }
    }

    IExtension IExtensible.GetExtensionObject(bool createIfMissing)
    {
      return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
    }
  }
}
