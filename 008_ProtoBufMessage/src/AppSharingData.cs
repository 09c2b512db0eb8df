/*
 * Carries a desktop's width and height as a protobuf message that protobuf-net reads and writes
 * through the attributes on each property, with fields whose tags the type does not map kept in an
 * extension store.
 */
using System;
using ProtoBuf;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    [Serializable, ProtoContract(Name = @"AppSharingData")]
    public partial class AppSharingData : IExtensible
    {
        private int _DesktopWidth;
        /// <summary>
        /// Field 1 as a varint: a width of 1920 goes out as bytes 08 80 0F, while 0 matches the
        /// default and is left out.
        /// </summary>
        [ProtoMember(1, IsRequired = false, Name=@"DesktopWidth", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int DesktopWidth
        {
            get { return _DesktopWidth; }
            set { _DesktopWidth = value; }
        }
        private int _DesktopHeight;
        [ProtoMember(2, IsRequired = false, Name=@"DesktopHeight", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int DesktopHeight
        {
            get { return _DesktopHeight; }
            set { _DesktopHeight = value; }
        }
        /// <summary>
        /// Created by Extensible.GetExtensionObject only when createIfMissing is true; protobuf-net
        /// keeps fields with unrecognised tags here, so re-serializing the object writes them back
        /// out.
        /// </summary>
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
