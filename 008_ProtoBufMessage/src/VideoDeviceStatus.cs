namespace ProtoBuf.Message
{
    /// <summary>
    /// Status of one video device of the meeting, listed in the join response and in
    /// VideoDeviceStatusNotification.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"VideoDeviceStatus")]
    public class VideoDeviceStatus : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
