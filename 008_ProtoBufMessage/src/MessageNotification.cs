namespace ProtoBuf.Message
{
    /// <summary>
    /// One text of a system message in one language. Type names the language by its two-letter
    /// code (the client picks the text whose code matches the user's language); SYSTEM marks a
    /// text meant for no particular language.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"Message")]
    public class Message : global::ProtoBuf.IExtensible
    {
        [global::ProtoBuf.ProtoContract(Name=@"LANGUAGE")]
        public enum LANGUAGE
        {
            [global::ProtoBuf.ProtoEnum(Name=@"SYSTEM", Value=0)]
            SYSTEM = 0,
            [global::ProtoBuf.ProtoEnum(Name=@"EN", Value=1)]
            EN = 1,
            [global::ProtoBuf.ProtoEnum(Name=@"JA", Value=2)]
            JA = 2,
            [global::ProtoBuf.ProtoEnum(Name=@"ZH", Value=3)]
            ZH = 3
        }

        private LANGUAGE _Type = LANGUAGE.SYSTEM;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(LANGUAGE.SYSTEM)]
        public LANGUAGE Type
        {
            get { return _Type; }
            set { _Type = value; }
        }
        private string _MessageString = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"MessageString", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string MessageString
        {
            get { return _MessageString; }
            set { _MessageString = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// A message the server sends to the meeting, with the same text in several languages.
    /// Type says how the client shows it: as a notice or as a popup.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MessageNotification")]
    public class MessageNotification : global::ProtoBuf.IExtensible
    {
        [global::ProtoBuf.ProtoContract(Name=@"DisplayType")]
        public enum DisplayType
        {
            [global::ProtoBuf.ProtoEnum(Name=@"Unknown", Value=0)]
            Unknown = 0,
            [global::ProtoBuf.ProtoEnum(Name=@"Notification", Value=1)]
            Notification = 1,
            [global::ProtoBuf.ProtoEnum(Name=@"Popup", Value=2)]
            Popup = 2
        }

        private DisplayType _Type = DisplayType.Unknown;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(DisplayType.Unknown)]
        public DisplayType Type
        {
            get { return _Type; }
            set { _Type = value; }
        }
        private readonly global::System.Collections.Generic.List<Message> _Messages = new global::System.Collections.Generic.List<Message>();
        [global::ProtoBuf.ProtoMember(2, Name=@"Messages", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<Message> Messages
        {
            get { return _Messages; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
