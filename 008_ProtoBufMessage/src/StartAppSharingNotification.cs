/*
 * Reports that app sharing has started, carrying AppSharingURL as a string and the desktop size as
 * two int varints.
 */
using System;
using ProtoBuf;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    [Serializable, ProtoContract(Name = @"StartAppSharingNotification")]
    public partial class StartAppSharingNotification : IExtensible
    {
        /// <summary>
        /// Empty to match DefaultValue; an empty value is not written, and a missing field reads as
        /// empty, not null.
        /// </summary>
        private string _AppSharingURL = "";
        [ProtoMember(1, IsRequired = false, Name=@"AppSharingURL", DataFormat = DataFormat.Default)]
        [DefaultValue("")]
        public string AppSharingURL
        {
            get { return _AppSharingURL; }
            set { _AppSharingURL = value; }
        }
        private int _DesktopWidth;
        /// <summary>
        /// The size fields sit at tags 2 and 3 here, one above their tags in StartAppSharing,
        /// because field 1 holds the string.
        /// </summary>
        [ProtoMember(2, IsRequired = false, Name=@"DesktopWidth", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int DesktopWidth
        {
            get { return _DesktopWidth; }
            set { _DesktopWidth = value; }
        }
        private int _DesktopHeight;
        /// <summary>
        /// 0 is omitted; 1080 goes out as 18 B8 08.
        /// </summary>
        [ProtoMember(3, IsRequired = false, Name=@"DesktopHeight", DataFormat = DataFormat.TwosComplement)]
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
