/*
 * Announces a new desktop size as width and height int varints under tags 1 and 2.
 */
using System;
using ProtoBuf;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    [Serializable, ProtoContract(Name = @"ScreenSharingDisplayChangeNotification")]
    public partial class ScreenSharingDisplayChangeNotification : IExtensible
    {
        /// <summary>
        /// A width of 1280 goes out as 08 80 0A; 0 matches the default and is left out.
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
        /// A height of 1024 is written as 10 80 08.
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
