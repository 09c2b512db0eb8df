namespace ProtoBuf.Message
{
    /// <summary>
    /// One client a participant has joined with. A participant joined from several machines
    /// has one entry per client; desktop capture is offered only for a client that allows it.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ClientInfo")]
    public class ClientInfo : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Null leaves the client id out of the message, and the reader then gets null rather than
        /// an empty Guid.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _ClientId = null;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ClientId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid ClientId
        {
            get { return _ClientId; }
            set { _ClientId = value; }
        }
        private string _MachineName = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"MachineName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string MachineName
        {
            get { return _MachineName; }
            set { _MachineName = value; }
        }
        /// <summary>
        /// false is the default and is not sent, so a sender that never sets this field is read as
        /// not allowing capture.
        /// </summary>
        private bool _EnableDesktopCapture = default;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"EnableDesktopCapture", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool EnableDesktopCapture
        {
            get { return _EnableDesktopCapture; }
            set { _EnableDesktopCapture = value; }
        }
        /// <summary>
        /// Keeps unknown fields so that they survive a read and a re-send.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
