namespace ProtoBuf.Message
{
    /// <summary>
    /// Sends an action to the room, answered by RequestActionResponse; the room gets
    /// ActionNotification with the same ActionContent.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RequestAction")]
    public class RequestAction : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// 0 is the default and is left off the wire. Any other value is written as a plain varint.
        /// </summary>
        private uint _MessageNo = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint MessageNo
        {
            get { return _MessageNo; }
            set { _MessageNo = value; }
        }
        /// <summary>
        /// An empty ActionContent is not written. On read, an absent field keeps the initial empty
        /// string, not null.
        /// </summary>
        private string _ActionContent = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ActionContent", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string ActionContent
        {
            get { return _ActionContent; }
            set { _ActionContent = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
