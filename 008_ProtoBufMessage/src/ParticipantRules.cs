namespace ProtoBuf.Message
{
    /// <summary>
    /// Rules the facilitator sets for a participant. While ControlVideoMicAndCamera is set, the
    /// facilitator controls the participant's camera and microphone.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ParticipantRules")]
    public class ParticipantRules : global::ProtoBuf.IExtensible
    {
        private bool _ControlVideoMicAndCamera = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ControlVideoMicAndCamera", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool ControlVideoMicAndCamera
        {
            get { return _ControlVideoMicAndCamera; }
            set { _ControlVideoMicAndCamera = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
