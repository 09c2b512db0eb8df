/*
 * Asks to switch app sharing to a desktop of the given width and height, laid out exactly like
 * StartAppSharing under tags 1 and 2.
 */
using System;
using ProtoBuf;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    // Switch App Sharing Request
    [Serializable, ProtoContract(Name = @"SwitchAppSharing")]
    public partial class SwitchAppSharing : IExtensible
    {
        /// <summary>
        /// 0 is the default and is not written; 2560 goes out as 08 80 14.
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
        /// Same encoding as the width, under tag 2 with tag byte 10.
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
