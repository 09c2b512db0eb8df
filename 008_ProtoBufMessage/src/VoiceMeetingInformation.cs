namespace ProtoBuf.Message
{
    /// <summary>
    /// Asks for the voice meeting information, answered by GetVoiceMeetingInformationResponse
    /// with the same MessageNo.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GetVoiceMeetingInformation")]
    public class GetVoiceMeetingInformation : global::ProtoBuf.IExtensible
    {
        private uint _MessageNo = default;
        /// <summary>
        /// MessageNo pairs a request with its response. 0 is the default, is not written, and reads
        /// back as 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint MessageNo
        {
            get { return _MessageNo; }
            set { _MessageNo = value; }
        }
        /// <summary>
        /// Unknown fields are kept here and written back, so fields added by a newer peer pass
        /// through.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Answers GetVoiceMeetingInformation, in the layout of GetVidyoInformationResponse.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GetVoiceMeetingInformationResponse")]
    public class GetVoiceMeetingInformationResponse : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// A reply without field 1 reads as false, the same as an explicit failure.
        /// </summary>
        private bool _Successful = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Successful", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool Successful
        {
            get { return _Successful; }
            set { _Successful = value; }
        }
        /// <summary>
        /// Stays null unless field 2 arrives, so it can be null whatever Successful holds.
        /// </summary>
        private VoiceInformation _VoiceInfo = null;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"VoiceInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public VoiceInformation VoiceInfo
        {
            get { return _VoiceInfo; }
            set { _VoiceInfo = value; }
        }
        private uint _MessageNo = default;
        /// <summary>
        /// Here MessageNo is field 3, while in the request it is field 1. The two messages share
        /// the name but not the number, so one cannot be read as the other.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint MessageNo
        {
            get { return _MessageNo; }
            set { _MessageNo = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Asks for the voice meeting tunnel information, answered by
    /// GetVoiceMeetingTunnelInformationResponse with the same MessageNo.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GetVoiceMeetingTunnelInformation")]
    public class GetVoiceMeetingTunnelInformation : global::ProtoBuf.IExtensible
    {
        private uint _MessageNo = default;
        /// <summary>
        /// As in GetVoiceMeetingInformation, 0 is not written and reads back as 0.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint MessageNo
        {
            get { return _MessageNo; }
            set { _MessageNo = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Answers GetVoiceMeetingTunnelInformation, in the layout of GetVidyoInformationResponse.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GetVoiceMeetingTunnelInformationResponse")]
    public class GetVoiceMeetingTunnelInformationResponse : global::ProtoBuf.IExtensible
    {
        private bool _Successful = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Successful", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool Successful
        {
            get { return _Successful; }
            set { _Successful = value; }
        }
        private VoiceTunnelInformation _VoiceTunnelInfo = null;
        /// <summary>
        /// Stays null unless field 2 arrives.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"VoiceTunnelInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public VoiceTunnelInformation VoiceTunnelInfo
        {
            get { return _VoiceTunnelInfo; }
            set { _VoiceTunnelInfo = value; }
        }
        private uint _MessageNo = default;
        /// <summary>
        /// Field 3 here, as in GetVoiceMeetingInformationResponse, unlike field 1 in the request.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint MessageNo
        {
            get { return _MessageNo; }
            set { _MessageNo = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
