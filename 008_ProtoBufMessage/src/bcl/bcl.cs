/*
 * Gives the protobuf-net wire shapes for time spans, dates and GUIDs as plain messages. TimeSpan
 * and DateTime each hold a signed offset measured in the unit chosen by their own scale enum,
 * while Guid holds two fixed 64-bit halves and adds value equality and a copy method. The two
 * scale enums share the same members and numbers but are separate nested types, so a value of one
 * must be converted by number to the other.
 */
namespace ProtoBuf.Message.bcl
{
    using ProtoBuf;
    using System;
    using System.ComponentModel;

    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = @"TimeSpan")]
    public partial class TimeSpan : global::ProtoBuf.IExtensible
    {
        public TimeSpan() { }

        private long _offset;
        /// <summary>
        /// ZigZag maps signed values to small unsigned ones before varint encoding, so -1 becomes 1
        /// and 1 becomes 2, and small negative offsets stay one byte long.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"offset", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long offset
        {
            get { return _offset; }
            set { _offset = value; }
        }

        private TimeSpanScale _scale;
        /// <summary>
        /// The field's zero value is DAYS, the same as DefaultValue, so a day-scaled offset writes
        /// no scale field.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"scale", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(TimeSpanScale.DAYS)]
        public TimeSpanScale scale
        {
            get { return _scale; }
            set { _scale = value; }
        }

        private IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

        /// <summary>
        /// Numbers 0 to 5 run from days down to ticks; MINMAX jumps to 15, and all of them are
        /// fixed wire values.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name = @"TimeSpanScale")]
        public enum TimeSpanScale
        {
            [global::ProtoBuf.ProtoEnum(Name = @"DAYS", Value = 0)]
            DAYS = 0,

            [global::ProtoBuf.ProtoEnum(Name = @"HOURS", Value = 1)]
            HOURS = 1,

            [global::ProtoBuf.ProtoEnum(Name = @"MINUTES", Value = 2)]
            MINUTES = 2,

            [global::ProtoBuf.ProtoEnum(Name = @"SECONDS", Value = 3)]
            SECONDS = 3,

            [global::ProtoBuf.ProtoEnum(Name = @"MILLISECONDS", Value = 4)]
            MILLISECONDS = 4,

            [global::ProtoBuf.ProtoEnum(Name = @"TICKS", Value = 5)]
            TICKS = 5,

            [global::ProtoBuf.ProtoEnum(Name = @"MINMAX", Value = 15)]
            MINMAX = 15,
        }
    }

    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = @"DateTime")]
    public partial class DateTime : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Same fields, tags and encodings as TimeSpan, with its own nested scale enum.
        /// </summary>
        public DateTime() { }
        private long _offset;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"offset", DataFormat = global::ProtoBuf.DataFormat.ZigZag)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long offset
        {
            get { return _offset; }
            set { _offset = value; }
        }
        /// <summary>
        /// Zero means DAYS here too, so the scale field is omitted unless another unit is chosen.
        /// </summary>
        private TimeSpanScale _scale;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"scale", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(TimeSpanScale.DAYS)]
        public TimeSpanScale scale
        {
            get { return _scale; }
            set { _scale = value; }
        }
        /// <summary>
        /// Unknown fields read for a DateTime are kept here.
        /// </summary>
        private IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

        /// <summary>
        /// A copy of TimeSpan.TimeSpanScale with identical numbers, declared separately under
        /// DateTime.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name = @"TimeSpanScale")]
        public enum TimeSpanScale
        {
            [global::ProtoBuf.ProtoEnum(Name = @"DAYS", Value = 0)]
            DAYS = 0,
            [global::ProtoBuf.ProtoEnum(Name = @"HOURS", Value = 1)]
            HOURS = 1,
            [global::ProtoBuf.ProtoEnum(Name = @"MINUTES", Value = 2)]
            MINUTES = 2,
            [global::ProtoBuf.ProtoEnum(Name = @"SECONDS", Value = 3)]
            SECONDS = 3,
            [global::ProtoBuf.ProtoEnum(Name = @"MILLISECONDS", Value = 4)]
            MILLISECONDS = 4,
            [global::ProtoBuf.ProtoEnum(Name = @"TICKS", Value = 5)]
            TICKS = 5,
            [global::ProtoBuf.ProtoEnum(Name = @"MINMAX", Value = 15)]
            MINMAX = 15,
        }
    }

    [global::System.Serializable]
    [global::ProtoBuf.ProtoContract(Name = @"Guid")]
    public partial class Guid : global::ProtoBuf.IExtensible, IEquatable<Guid>
    {
        public Guid() { }
        private ulong _lo;
        /// <summary>
        /// FixedSize writes each half as fixed64, always eight bytes after a one-byte tag, so a
        /// nonzero half costs nine bytes no matter its value.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"lo", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(default(ulong))]
        public ulong lo
        {
            get { return _lo; }
            set { _lo = value; }
        }
        private ulong _hi;
        /// <summary>
        /// Tag 2 holds the upper half with the same fixed encoding as lo.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"hi", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        [global::System.ComponentModel.DefaultValue(default(ulong))]
        public ulong hi
        {
            get { return _hi; }
            set { _hi = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }

        /// <summary>
        /// Compares both halves by value, so two separate instances with equal hi and lo are equal;
        /// a null other gives false.
        /// </summary>
        public bool Equals(Guid other)
        {
            if (this == null && other == null) return true;
            if (this == null || other == null) return false;
            return hi == other.hi && lo == other.lo;
        }
        /// <summary>
        /// Builds a new instance from hi and lo only; any unknown-field data in extensionObject is
        /// not carried over.
        /// </summary>
        public Guid Clone()
        {
            return new Guid { hi = hi, lo = lo };
        }
    }
}
