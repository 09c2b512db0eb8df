namespace ProtoBuf.Message
{
    /// <summary>
    /// Voice meeting information answered to GetVoiceMeetingInformation. The client reads no
    /// field of it; fields sent by the server are kept in the extension object.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"VoiceInformation")]
    public class VoiceInformation : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Voice meeting tunnel information answered to GetVoiceMeetingTunnelInformation. The
    /// client reads no field of it; fields sent by the server are kept in the extension object.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"VoiceTunnelInformation")]
    public class VoiceTunnelInformation : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
