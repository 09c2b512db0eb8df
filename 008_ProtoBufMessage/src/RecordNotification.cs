namespace ProtoBuf.Message
{
    /// <summary>
    /// Recording state of the meeting, sent when recording starts or stops and with the join
    /// response. Cause tells why a recording stopped; None while recording or on a normal stop.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RecordNotification")]
    public class RecordNotification : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Only the Value goes on the wire, and the Name strings are the schema names. Renaming a
        /// C# member changes nothing that is sent, but changing a Value does.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name=@"RecordStoppedCause")]
        public enum RecordStoppedCause
        {
            [global::ProtoBuf.ProtoEnum(Name=@"None", Value=0)]
            None = 0,
            [global::ProtoBuf.ProtoEnum(Name=@"StreamingServerMaintenece", Value=1)]
            StreamingServerMaintenece = 1
        }

        /// <summary>
        /// With IsRecording false, Cause None and an empty Profile, every field is at its default
        /// and the message encodes to zero bytes.
        /// </summary>
        private bool _IsRecording = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"IsRecording", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool IsRecording
        {
            get { return _IsRecording; }
            set { _IsRecording = value; }
        }
        private RecordStoppedCause _Cause = RecordStoppedCause.None;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Cause", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(RecordStoppedCause.None)]
        public RecordStoppedCause Cause
        {
            get { return _Cause; }
            set { _Cause = value; }
        }
        /// <summary>
        /// An empty Profile is the default and is not written. An absent field leaves the initial
        /// empty string in place rather than null.
        /// </summary>
        private string _Profile = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"Profile", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Profile
        {
            get { return _Profile; }
            set { _Profile = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
