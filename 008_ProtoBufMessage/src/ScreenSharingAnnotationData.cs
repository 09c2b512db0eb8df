/*
 * Carries a collection of annotation items for a screen-sharing session together with the
 * session's ID and a desktop size. The collection is a nested NoteItemCollection message and the
 * size is two int varints; a reader keys every field by tag, so the numbers here, starting at 2,
 * must match the peer's.
 */
using System;
using ProtoBuf;
using System.ComponentModel;

namespace ProtoBuf.Message
{
    [Serializable, ProtoContract(Name = @"ScreenSharingAnnotationData")]
    public partial class ScreenSharingAnnotationData : IExtensible
    {
        /// <summary>
        /// Null by default; a null collection writes nothing under field 2.
        /// </summary>
        private NoteItemCollection _ScreenSharingAnnotationItemCollection;
        [ProtoMember(2, IsRequired = false, Name=@"ScreenSharingAnnotationItemCollection", DataFormat = DataFormat.Default)]
        [DefaultValue(null)]
        public NoteItemCollection ScreenSharingAnnotationItemCollection
        {
            get { return _ScreenSharingAnnotationItemCollection; }
            set { _ScreenSharingAnnotationItemCollection = value; }
        }
        private ProtoBuf.Message.bcl.Guid _ScreenSharingId;
        /// <summary>
        /// Field 3, null by default and then omitted.
        /// </summary>
        [ProtoMember(3, IsRequired = false, Name=@"ScreenSharingId", DataFormat = DataFormat.Default)]
        [DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid ScreenSharingId
        {
            get { return _ScreenSharingId; }
            set { _ScreenSharingId = value; }
        }
        private int _DesktopWidth;
        /// <summary>
        /// Width and height sit under tags 4 and 5 here but 1 and 2 in AppSharingData; a negative
        /// value takes ten bytes as a twos-complement varint, and 0 is not written.
        /// </summary>
        [ProtoMember(4, IsRequired = false, Name=@"DesktopWidth", DataFormat = DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int DesktopWidth
        {
            get { return _DesktopWidth; }
            set { _DesktopWidth = value; }
        }
        private int _DesktopHeight;
        [ProtoMember(5, IsRequired = false, Name=@"DesktopHeight", DataFormat = DataFormat.TwosComplement)]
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
