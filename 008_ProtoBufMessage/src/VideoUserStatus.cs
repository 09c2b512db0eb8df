namespace ProtoBuf.Message
{
    /// <summary>
    /// A participant's state in the video conference: camera and microphone on or off, and
    /// whether the participant has joined the video meeting at all.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"VideoUserStatus")]
    public class VideoUserStatus : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// False is the default and is not written, so a peer cannot tell "off" from "not sent".
        /// </summary>
        private bool _CameraOn = default;
        /// <summary>
        /// Field numbers 1 to 3 identify the values on the wire. A property can be renamed, but
        /// changing a number breaks peers reading older data.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"CameraOn", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool CameraOn
        {
            get { return _CameraOn; }
            set { _CameraOn = value; }
        }
        private bool _MicOn = default;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"MicOn", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool MicOn
        {
            get { return _MicOn; }
            set { _MicOn = value; }
        }
        private bool _JoinVideoMeeting = default;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"JoinVideoMeeting", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool JoinVideoMeeting
        {
            get { return _JoinVideoMeeting; }
            set { _JoinVideoMeeting = value; }
        }
        /// <summary>
        /// Holds fields this class does not know, so they survive a read and are written back
        /// unchanged.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
