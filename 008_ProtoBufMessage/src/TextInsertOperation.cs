/*
 * Defines a protobuf-net message pairing an int Position at tag 1 with a Text string at tag 2,
 * both optional.
 */
using ProtoBuf.Message.bcl;
using System;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    [Serializable]
    [ProtoContract(Name = "TextInsertOperation")]
    public class TextInsertOperation : IExtensible
    {
        private int _Position;
        private string _Text = "";
        private IExtension extensionObject;

        /// <summary>
        /// 0 is not written; a missing tag 1 leaves Position at 0.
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
        /// Starts as the empty string, which is also the default and is skipped on write; an
        /// omitted tag 2 therefore reads as empty, not null.
        /// </summary>
        [DefaultValue(""), ProtoMember(2, IsRequired = false, Name = "Text", DataFormat = DataFormat.Default)]
        public string Text
        {
            get
            {
                return this._Text;
            }
            set
            {
                this._Text = value;
            }
        }

        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref this.extensionObject, createIfMissing);
        }
    }
}
