/*
 * Defines a protobuf-net message holding a Position at tag 1 and a Length at tag 2, both optional
 * ints with 0 as the default.
 */
using ProtoBuf.Message.bcl;
using System;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    [Serializable]
    [ProtoContract(Name = "TextDeleteOperation")]
    public class TextDeleteOperation : IExtensible
    {
        private int _Position;
        private int _Length;
        private IExtension extensionObject;

        /// <summary>
        /// Encoded as a plain varint: 0 is omitted, 10 takes one byte, and any negative value takes
        /// ten.
        /// </summary>
        [DefaultValue(0), ProtoMember(1, IsRequired = false, Name = "Position", DataFormat = DataFormat.TwosComplement)]
        public int Position
        {
            get
            {
                return this._Position;
            }
            set
            {
                this._Position = value;
            }
        }

        /// <summary>
        /// Nothing here checks the range; any int, including 0 or a negative, is stored and sent as
        /// given.
        /// </summary>
        [DefaultValue(0), ProtoMember(2, IsRequired = false, Name = "Length", DataFormat = DataFormat.TwosComplement)]
        public int Length
        {
            get
            {
                return this._Length;
            }
            set
            {
                this._Length = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
