/*
 * Asks to start app sharing with the given desktop width and height as two int varint fields.
 */
using System;
using ProtoBuf;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    // Start App Sharing Request
    [Serializable, ProtoContract(Name = @"StartAppSharing")]
    public partial class StartAppSharing : IExtensible
    {
        /// <summary>
        /// Width 1920 becomes 08 80 0F; 0 is omitted.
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
        /// Height 1080 becomes 10 B8 08; 0 is omitted.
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
