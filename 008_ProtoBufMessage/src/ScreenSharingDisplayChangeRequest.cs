/*
 * Uses the same field layout as ScreenSharingDisplayChangeNotification, so either type can decode
 * the other's bytes.
 */
using System;
using ProtoBuf;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    // Screen Sharing Display Change Request
    [Serializable, ProtoContract(Name = @"ScreenSharingDisplayChangeRequest")]
    public partial class ScreenSharingDisplayChangeRequest : IExtensible
    {
        /// <summary>
        /// Twos-complement varint: a negative width is encoded in ten bytes rather than as a
        /// compact zigzag value.
        /// </summary>
        private int _DesktopWidth;
        [ProtoMember(1, IsRequired = false, Name=@"DesktopWidth", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int DesktopWidth
        {
            get { return _DesktopWidth; }
            set { _DesktopWidth = value; }
        }
        private int _DesktopHeight;
        /// <summary>
        /// Height 0 is the default and is not written, so a zero-by-zero size sends an empty
        /// message.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name=@"DesktopHeight", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int DesktopHeight
        {
            get { return _DesktopHeight; }
            set { _DesktopHeight = value; }
        }
        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
          => Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
