namespace ProtoBuf.Message
{
    /// <summary>
    /// One ink sample of a note stroke: its position on the page and the pen pressure.
    /// PressureFactor is a float, as WPF keeps it, and goes out as fixed 32 bits.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"NoteStylusPoint")]
    public class NoteStylusPoint : global::ProtoBuf.IExtensible
    {
        private double _X = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"X", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(double))]
        public double X
        {
            get { return _X; }
            set { _X = value; }
        }
        private double _Y = default;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Y", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(double))]
        public double Y
        {
            get { return _Y; }
            set { _Y = value; }
        }
        private float _PressureFactor = default;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"PressureFactor", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(default(float))]
        public float PressureFactor
        {
            get { return _PressureFactor; }
            set { _PressureFactor = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
