#pragma warning disable CS1591, CS0612, CS3021, IDE1006
namespace ProtoBuf.Message
{

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"LocalRecordStatusNotification")]
    public partial class LocalRecordStatusNotification : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Carries one recording status value as field 1. Because DefaultValue names Stopped,
        /// protobuf-net leaves the field out of the output whenever the value equals Stopped, and a
        /// reader that finds no field 1 keeps whatever this initializer set. Keep this initializer
        /// and the DefaultValue attribute in agreement when changing either.
        /// </summary>
        private LocalRecordStatus _LocalRecordStatus = default;
        /// <summary>
        /// TwosComplement writes the enum's numeric value as a plain varint. A value of 1 becomes
        /// tag byte 0x08 ((1 &lt;&lt; 3) | 0) followed by 0x01, while a negative value would take
        /// ten bytes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"LocalRecordStatus", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(ProtoBuf.Message.LocalRecordStatus.Stopped)]
        public LocalRecordStatus LocalRecordStatus
        {
            get { return _LocalRecordStatus; }
            set { _LocalRecordStatus = value; }
        }
        /// <summary>
        /// Holds fields read from the wire that match no ProtoMember in this class. It stays null
        /// until protobuf-net asks for it with createIfMissing set to true.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// This is an explicit interface implementation, so callers reach it only through
        /// IExtensible. Extensible.GetExtensionObject creates the store lazily through the ref, so
        /// an instance that never meets an unknown field allocates nothing.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}

#pragma warning restore CS1591, CS0612, CS3021, IDE1006
#pragma warning disable CS1591, CS0612, CS3021, IDE1006
namespace ProtoBuf.Message
{

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"MeetingFile")]
    public partial class MeetingFile : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Describes one file in a meeting. FileType names a kind, but OriginalFile, NoteFile and
        /// MediaFile are three independent optional members, and nothing here ties them to
        /// FileType. A sender may set any, all or none of them, and each one that is set gets
        /// written. FileGuid is field 1 and is omitted when it equals its type's default.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _FileGuid = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"FileGuid", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(ProtoBuf.Message.bcl.Guid))]
        public ProtoBuf.Message.bcl.Guid FileGuid
        {
            get { return _FileGuid; }
            set { _FileGuid = value; }
        }

        /// <summary>
        /// Initialised to an empty string to match DefaultValue(""), so an empty title is not
        /// written. On read, a missing field 2 leaves the title as "" rather than null, and a null
        /// title is also skipped on write and comes back as "".
        /// </summary>
        private string _FileTitle = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"FileTitle", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string FileTitle
        {
            get { return _FileTitle; }
            set { _FileTitle = value; }
        }

        /// <summary>
        /// A false flag is omitted from the output. Only true produces field 3, encoded as the
        /// varint 1.
        /// </summary>
        private bool _IsSensitive = default;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"IsSensitive", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool IsSensitive
        {
            get { return _IsSensitive; }
            set { _IsSensitive = value; }
        }

        /// <summary>
        /// This is the only member here with IsRequired = true and no DefaultValue. protobuf-net
        /// therefore always writes field 4, even when it holds UnknownType, so readers see an
        /// explicit 0 rather than an absent field.
        /// </summary>
        private MeetingFile.MeetingFileType _FileType = default;
        [global::ProtoBuf.ProtoMember(4, IsRequired = true, Name = @"FileType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public MeetingFile.MeetingFileType FileType
        {
            get { return _FileType; }
            set { _FileType = value; }
        }

        /// <summary>
        /// Sub-message members start as null, and a null member is not written. A member that is
        /// set is written under field 5 as a length-prefixed nested message.
        /// </summary>
        private MeetingOriginalFile _OriginalFile = default;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"OriginalFile", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(ProtoBuf.Message.MeetingOriginalFile))]
        public MeetingOriginalFile OriginalFile
        {
            get { return _OriginalFile; }
            set { _OriginalFile = value; }
        }

        /// <summary>
        /// Field 6 follows the same rule as OriginalFile: null means the field is absent on the
        /// wire.
        /// </summary>
        private MeetingNoteFile _NoteFile = default;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"NoteFile", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(ProtoBuf.Message.MeetingNoteFile))]
        public MeetingNoteFile NoteFile
        {
            get { return _NoteFile; }
            set { _NoteFile = value; }
        }

        /// <summary>
        /// Field 7 nests the streaming addresses, resolution and annotation data of
        /// MeetingMediaFile when set.
        /// </summary>
        private MeetingMediaFile _MediaFile = default;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"MediaFile", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(ProtoBuf.Message.MeetingMediaFile))]
        public MeetingMediaFile MediaFile
        {
            get { return _MediaFile; }
            set { _MediaFile = value; }
        }

        /// <summary>
        /// Repeated field 8 holds child MeetingFile messages, so a file can carry nested files to
        /// any depth. The list is readonly and created here, so it is never null. protobuf-net
        /// fills it by adding items during a read, and an empty list writes nothing. Reading into
        /// an instance that already has entries appends to them rather than replacing them.
        /// </summary>
        private readonly global::System.Collections.Generic.List<MeetingFile> _Notes = new global::System.Collections.Generic.List<MeetingFile>();
        [global::ProtoBuf.ProtoMember(8, Name = @"Notes", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<MeetingFile> Notes
        {
            get { return _Notes; }
        }

        /// <summary>
        /// Field 9 is omitted from the output whenever it equals its type's default.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _OwnerUserId = default;
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name = @"OwnerUserId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(ProtoBuf.Message.bcl.Guid))]
        public ProtoBuf.Message.bcl.Guid OwnerUserId
        {
            get { return _OwnerUserId; }
            set { _OwnerUserId = value; }
        }

        /// <summary>
        /// The owner's first name (field 10) and last name (field 11) follow the same empty-string
        /// rule as FileTitle.
        /// </summary>
        private string _OwnerFirstName = "";
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name = @"OwnerFirstName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string OwnerFirstName
        {
            get { return _OwnerFirstName; }
            set { _OwnerFirstName = value; }
        }

        private string _OwnerLastName = "";
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name = @"OwnerLastName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string OwnerLastName
        {
            get { return _OwnerLastName; }
            set { _OwnerLastName = value; }
        }

        /// <summary>
        /// Signed 32-bit size written as a varint. For 300, the output is tag 0x60 ((12 &lt;&lt; 3)
        /// | 0) followed by 0xAC 0x02. Zero is omitted entirely, and a negative value costs ten
        /// bytes.
        /// </summary>
        private int _FileSize = default;
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name = @"FileSize", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int FileSize
        {
            get { return _FileSize; }
            set { _FileSize = value; }
        }

        /// <summary>
        /// Nested enum serialised under the contract name MeetingFileType. Only the ProtoEnum Value
        /// numbers travel on the wire, so renaming a member changes nothing in stored data, but
        /// renumbering one changes what existing data means.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name = @"MeetingFileType")]
        public enum MeetingFileType
        {

            /// <summary>
            /// Value 0 is also what a newly constructed MeetingFile holds in FileType, because that
            /// field starts at default.
            /// </summary>
            [global::ProtoBuf.ProtoEnum(Name = @"UnknownType", Value = 0)]
            UnknownType = 0,

            [global::ProtoBuf.ProtoEnum(Name = @"Original", Value = 1)]
            Original = 1,

            [global::ProtoBuf.ProtoEnum(Name = @"Note", Value = 2)]
            Note = 2,

            [global::ProtoBuf.ProtoEnum(Name = @"Media", Value = 3)]
            Media = 3
        }

        /// <summary>
        /// Each MeetingFile in a Notes tree keeps its own unknown-field store. Unrecognised fields
        /// are therefore preserved per nested instance, not gathered at the root.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

}

#pragma warning restore CS1591, CS0612, CS3021, IDE1006
#pragma warning disable CS1591, CS0612, CS3021, IDE1006
namespace ProtoBuf.Message
{

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"MeetingNoteFile")]
    public partial class MeetingNoteFile : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// A note file is only its ordered list of pages under field 1. The readonly list is never
        /// null and keeps the order in which pages were added, and an empty list leaves the message
        /// body empty.
        /// </summary>
        private readonly global::System.Collections.Generic.List<NotePage> _Pages = new global::System.Collections.Generic.List<NotePage>();
        [global::ProtoBuf.ProtoMember(1, Name = @"Pages", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<NotePage> Pages
        {
            get { return _Pages; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

}

#pragma warning restore CS1591, CS0612, CS3021, IDE1006
#pragma warning disable CS1591, CS0612, CS3021, IDE1006
namespace ProtoBuf.Message
{

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"MeetingMediaFile")]
    public partial class MeetingMediaFile : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Fields 1 to 3 hold three address strings. Each is initialised to "" and omitted from the
        /// output when empty.
        /// </summary>
        private string _FileThumbNailUrl = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"FileThumbNailUrl", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string FileThumbNailUrl
        {
            get { return _FileThumbNailUrl; }
            set { _FileThumbNailUrl = value; }
        }

        private string _SmoothStreamingUri = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"SmoothStreamingUri", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string SmoothStreamingUri
        {
            get { return _SmoothStreamingUri; }
            set { _SmoothStreamingUri = value; }
        }

        private string _HttpLiveStreamingUri = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"HttpLiveStreamingUri", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string HttpLiveStreamingUri
        {
            get { return _HttpLiveStreamingUri; }
            set { _HttpLiveStreamingUri = value; }
        }

        /// <summary>
        /// Field 4 nests a NoteItemCollection message, and a null value leaves it out.
        /// </summary>
        private NoteItemCollection _VideoFileAnnotationItemCollection = default;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"VideoFileAnnotationItemCollection", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(ProtoBuf.Message.NoteItemCollection))]
        public NoteItemCollection VideoFileAnnotationItemCollection
        {
            get { return _VideoFileAnnotationItemCollection; }
            set { _VideoFileAnnotationItemCollection = value; }
        }

        /// <summary>
        /// Width and height are separate signed varints, and zero is omitted. A 1920 by 1080 video
        /// writes field 5 as 0x28 0x80 0x0F and field 6 as 0x30 0xB8 0x08.
        /// </summary>
        private int _ResolutionWidth = default;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"ResolutionWidth", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int ResolutionWidth
        {
            get { return _ResolutionWidth; }
            set { _ResolutionWidth = value; }
        }

        private int _ResolutionHeight = default;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"ResolutionHeight", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int ResolutionHeight
        {
            get { return _ResolutionHeight; }
            set { _ResolutionHeight = value; }
        }

        /// <summary>
        /// Fields 7 and 8 are two separate identifiers. Each is omitted when it equals its type's
        /// default, and nothing here checks that they refer to anything.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _NoteFileId = default;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"NoteFileId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(ProtoBuf.Message.bcl.Guid))]
        public ProtoBuf.Message.bcl.Guid NoteFileId
        {
            get { return _NoteFileId; }
            set { _NoteFileId = value; }
        }

        private ProtoBuf.Message.bcl.Guid _PageId = default;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"PageId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(ProtoBuf.Message.bcl.Guid))]
        public ProtoBuf.Message.bcl.Guid PageId
        {
            get { return _PageId; }
            set { _PageId = value; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

}

#pragma warning restore CS1591, CS0612, CS3021, IDE1006
#pragma warning disable CS1591, CS0612, CS3021, IDE1006
namespace ProtoBuf.Message
{

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"MeetingOriginalFile")]
    public partial class MeetingOriginalFile : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Field 1 has the same name as MeetingMediaFile's field 1, but the two classes are
        /// separate contracts. Tag numbers only need to be unique within one class.
        /// </summary>
        private string _FileThumbNailUrl = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"FileThumbNailUrl", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string FileThumbNailUrl
        {
            get { return _FileThumbNailUrl; }
            set { _FileThumbNailUrl = value; }
        }

        private string _FileNameOriginal = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"FileNameOriginal", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string FileNameOriginal
        {
            get { return _FileNameOriginal; }
            set { _FileNameOriginal = value; }
        }

        /// <summary>
        /// The URI is held as a plain string and is not parsed or validated here.
        /// </summary>
        private string _WebResourceUri = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"WebResourceUri", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string WebResourceUri
        {
            get { return _WebResourceUri; }
            set { _WebResourceUri = value; }
        }

        /// <summary>
        /// Repeated field 4 holds PageSplitPoint messages, written in list order. Each entry
        /// carries its own PageOrder, and nothing here sorts the list or checks it against those
        /// values.
        /// </summary>
        private readonly global::System.Collections.Generic.List<PageSplitPoint> _Pages = new global::System.Collections.Generic.List<PageSplitPoint>();
        [global::ProtoBuf.ProtoMember(4, Name = @"Pages", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<PageSplitPoint> Pages
        {
            get { return _Pages; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

}

#pragma warning restore CS1591, CS0612, CS3021, IDE1006
#pragma warning disable CS1591, CS0612, CS3021, IDE1006
namespace ProtoBuf.Message
{

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"PageSplitPoint")]
    public partial class PageSplitPoint : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Field numbers go 1, 3, 4 and upward, so tag 2 is not assigned in this contract. A field
        /// 2 arriving on the wire matches no member and lands in the extension store.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _PageGuid = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"PageGuid", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(ProtoBuf.Message.bcl.Guid))]
        public ProtoBuf.Message.bcl.Guid PageGuid
        {
            get { return _PageGuid; }
            set { _PageGuid = value; }
        }

        private ProtoBuf.Message.bcl.Guid _FileGuid = default;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"FileGuid", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(ProtoBuf.Message.bcl.Guid))]
        public ProtoBuf.Message.bcl.Guid FileGuid
        {
            get { return _FileGuid; }
            set { _FileGuid = value; }
        }

        /// <summary>
        /// PageOrder is a plain int with no range check. Zero is the default and is not written, so
        /// a page with order 0 reads back the same as one whose order was never set.
        /// </summary>
        private int _PageOrder = default;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"PageOrder", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int PageOrder
        {
            get { return _PageOrder; }
            set { _PageOrder = value; }
        }

        /// <summary>
        /// The dimensions, offsets and zoom limits in fields 5 to 11 are all signed varints. Each
        /// zero is left out, and negative values, which the type allows, take ten bytes each on the
        /// wire.
        /// </summary>
        private int _TotalHeight = default;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"TotalHeight", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int TotalHeight
        {
            get { return _TotalHeight; }
            set { _TotalHeight = value; }
        }

        private int _TotalWidth = default;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"TotalWidth", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int TotalWidth
        {
            get { return _TotalWidth; }
            set { _TotalWidth = value; }
        }

        private int _XPosition = default;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"XPosition", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int XPosition
        {
            get { return _XPosition; }
            set { _XPosition = value; }
        }

        private int _YPosition = default;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"YPosition", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int YPosition
        {
            get { return _YPosition; }
            set { _YPosition = value; }
        }

        /// <summary>
        /// An empty thumbnail URL is left out of field 9, and a reader then gets "".
        /// </summary>
        private string _ThumbnailURL = "";
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name = @"ThumbnailURL", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string ThumbnailURL
        {
            get { return _ThumbnailURL; }
            set { _ThumbnailURL = value; }
        }

        private int _MaxZoomWidth = default;
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name = @"MaxZoomWidth", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int MaxZoomWidth
        {
            get { return _MaxZoomWidth; }
            set { _MaxZoomWidth = value; }
        }

        private int _MaxZoomHeight = default;
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name = @"MaxZoomHeight", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int MaxZoomHeight
        {
            get { return _MaxZoomHeight; }
            set { _MaxZoomHeight = value; }
        }

        /// <summary>
        /// SectionID is a string, not a number. Like SectionName in field 13, it is omitted when
        /// empty.
        /// </summary>
        private string _SectionID = "";
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name = @"SectionID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string SectionID
        {
            get { return _SectionID; }
            set { _SectionID = value; }
        }

        private string _SectionName = "";
        [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name = @"SectionName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string SectionName
        {
            get { return _SectionName; }
            set { _SectionName = value; }
        }

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

}

#pragma warning restore CS1591, CS0612, CS3021, IDE1006
#pragma warning disable CS1591, CS0612, CS3021, IDE1006
namespace ProtoBuf.Message
{

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"Participant")]
    public partial class Participant : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Describes one meeting participant across fields 1 to 27. Near the end, declaration order
        /// differs from tag order (26, 24, 27, 25). protobuf-net keys each member by its number, so
        /// only the numbers must stay unique and unchanged.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _ParticipantGuid = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name = @"ParticipantGuid", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(ProtoBuf.Message.bcl.Guid))]
        public ProtoBuf.Message.bcl.Guid ParticipantGuid
        {
            get { return _ParticipantGuid; }
            set { _ParticipantGuid = value; }
        }

        /// <summary>
        /// The name, organisation and contact strings in fields 2 to 11 all start as "" and are
        /// left out when empty. A reader therefore cannot tell an empty value from one that was
        /// never set.
        /// </summary>
        private string _FirstName = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name = @"FirstName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string FirstName
        {
            get { return _FirstName; }
            set { _FirstName = value; }
        }

        private string _MiddleName = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name = @"MiddleName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string MiddleName
        {
            get { return _MiddleName; }
            set { _MiddleName = value; }
        }

        private string _LastName = "";
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name = @"LastName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string LastName
        {
            get { return _LastName; }
            set { _LastName = value; }
        }

        private string _DisplayName = "";
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name = @"DisplayName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string DisplayName
        {
            get { return _DisplayName; }
            set { _DisplayName = value; }
        }

        private string _DepartmentName = "";
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name = @"DepartmentName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string DepartmentName
        {
            get { return _DepartmentName; }
            set { _DepartmentName = value; }
        }

        private string _CompanyName = "";
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name = @"CompanyName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string CompanyName
        {
            get { return _CompanyName; }
            set { _CompanyName = value; }
        }

        private string _Email = "";
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name = @"Email", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Email
        {
            get { return _Email; }
            set { _Email = value; }
        }

        /// <summary>
        /// RoleID and UserID are strings, unlike ParticipantGuid in field 1. Nothing here converts
        /// them or checks their format.
        /// </summary>
        private string _RoleID = "";
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name = @"RoleID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string RoleID
        {
            get { return _RoleID; }
            set { _RoleID = value; }
        }

        private string _UserID = "";
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name = @"UserID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string UserID
        {
            get { return _UserID; }
            set { _UserID = value; }
        }

        private string _ParticpantRoleName = "";
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name = @"ParticpantRoleName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string ParticpantRoleName
        {
            get { return _ParticpantRoleName; }
            set { _ParticpantRoleName = value; }
        }

        /// <summary>
        /// Only a true value of this flag is written. False is the default and produces no bytes.
        /// </summary>
        private bool _CanBeDeleted = default;
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name = @"CanBeDeleted", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool CanBeDeleted
        {
            get { return _CanBeDeleted; }
            set { _CanBeDeleted = value; }
        }

        private string _PictureUrl = "";
        [global::ProtoBuf.ProtoMember(13, IsRequired = false, Name = @"PictureUrl", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string PictureUrl
        {
            get { return _PictureUrl; }
            set { _PictureUrl = value; }
        }

        /// <summary>
        /// MeetingAccepted (bool, field 14) and AccetanceStatus (string, field 15) are independent
        /// members. Nothing here keeps the two consistent.
        /// </summary>
        private bool _MeetingAccepted = default;
        [global::ProtoBuf.ProtoMember(14, IsRequired = false, Name = @"MeetingAccepted", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool MeetingAccepted
        {
            get { return _MeetingAccepted; }
            set { _MeetingAccepted = value; }
        }

        private string _AccetanceStatus = "";
        [global::ProtoBuf.ProtoMember(15, IsRequired = false, Name = @"AccetanceStatus", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string AccetanceStatus
        {
            get { return _AccetanceStatus; }
            set { _AccetanceStatus = value; }
        }

        /// <summary>
        /// JoinedAt and LeftAt each start at their type's default and are omitted when equal to it.
        /// No ordering between the two is enforced.
        /// </summary>
        private ProtoBuf.Message.bcl.DateTime _JoinedAt = default;
        [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name = @"JoinedAt", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(ProtoBuf.Message.bcl.DateTime))]
        public ProtoBuf.Message.bcl.DateTime JoinedAt
        {
            get { return _JoinedAt; }
            set { _JoinedAt = value; }
        }

        private ProtoBuf.Message.bcl.DateTime _LeftAt = default;
        [global::ProtoBuf.ProtoMember(17, IsRequired = false, Name = @"LeftAt", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(ProtoBuf.Message.bcl.DateTime))]
        public ProtoBuf.Message.bcl.DateTime LeftAt
        {
            get { return _LeftAt; }
            set { _LeftAt = value; }
        }

        /// <summary>
        /// The location and position strings in fields 18 to 20 follow the rule that an empty value
        /// is absent from the output.
        /// </summary>
        private string _LocationId = "";
        [global::ProtoBuf.ProtoMember(18, IsRequired = false, Name = @"LocationId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string LocationId
        {
            get { return _LocationId; }
            set { _LocationId = value; }
        }

        private string _LocationName = "";
        [global::ProtoBuf.ProtoMember(19, IsRequired = false, Name = @"LocationName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string LocationName
        {
            get { return _LocationName; }
            set { _LocationName = value; }
        }

        private string _PositionName = "";
        [global::ProtoBuf.ProtoMember(20, IsRequired = false, Name = @"PositionName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string PositionName
        {
            get { return _PositionName; }
            set { _PositionName = value; }
        }

        /// <summary>
        /// UserType is written as its numeric value, and a value equal to UnknownUserType is
        /// omitted. A reader that finds no field 21 keeps this initializer's value, so keep the
        /// initializer and the DefaultValue in agreement when changing either.
        /// </summary>
        private UserType _UserType = default;
        [global::ProtoBuf.ProtoMember(21, IsRequired = false, Name = @"UserType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(ProtoBuf.Message.UserType.UnknownUserType)]
        public UserType UserType
        {
            get { return _UserType; }
            set { _UserType = value; }
        }

        /// <summary>
        /// Uses DataFormat.Default rather than the TwosComplement used on UserType. Field 22 is
        /// omitted when it equals default(VideoUserStatus).
        /// </summary>
        private VideoUserStatus _VideoUserStatus = default;
        [global::ProtoBuf.ProtoMember(22, IsRequired = false, Name = @"VideoUserStatus", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(ProtoBuf.Message.VideoUserStatus))]
        public VideoUserStatus VideoUserStatus
        {
            get { return _VideoUserStatus; }
            set { _VideoUserStatus = value; }
        }

        /// <summary>
        /// Field 23 is a nested member, and null leaves it out.
        /// </summary>
        private ParticipantRules _ParticipantRules = default;
        [global::ProtoBuf.ProtoMember(23, IsRequired = false, Name = @"ParticipantRules", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(ProtoBuf.Message.ParticipantRules))]
        public ParticipantRules ParticipantRules
        {
            get { return _ParticipantRules; }
            set { _ParticipantRules = value; }
        }

        /// <summary>
        /// Declared before field 24 but tagged 26. The readonly list is never null, writes nothing
        /// when empty, and is appended to when reading into an existing instance.
        /// </summary>
        private readonly global::System.Collections.Generic.List<ClientInfo> _ClientInfoList = new global::System.Collections.Generic.List<ClientInfo>();
        [global::ProtoBuf.ProtoMember(26, Name = @"ClientInfoList", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<ClientInfo> ClientInfoList
        {
            get { return _ClientInfoList; }
        }

        /// <summary>
        /// Field 24 and the channel list in field 27 are separate members. The list may therefore
        /// hold entries while this flag is false.
        /// </summary>
        private bool _IsTVConference = default;
        [global::ProtoBuf.ProtoMember(24, IsRequired = false, Name = @"IsTVConference", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool IsTVConference
        {
            get { return _IsTVConference; }
            set { _IsTVConference = value; }
        }

        /// <summary>
        /// Repeated field 27 is written in list order, and an empty list produces no bytes.
        /// </summary>
        private readonly global::System.Collections.Generic.List<MediaChannelStatus> _TVConferenceMediaChannelStatusList = new global::System.Collections.Generic.List<MediaChannelStatus>();
        [global::ProtoBuf.ProtoMember(27, Name = @"TVConferenceMediaChannelStatusList", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<MediaChannelStatus> TVConferenceMediaChannelStatusList
        {
            get { return _TVConferenceMediaChannelStatusList; }
        }

        /// <summary>
        /// Field 25 is declared last among the members. Only a true value is written.
        /// </summary>
        private bool _EnablePhotoshoot = default;
        [global::ProtoBuf.ProtoMember(25, IsRequired = false, Name = @"EnablePhotoshoot", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool EnablePhotoshoot
        {
            get { return _EnablePhotoshoot; }
            set { _EnablePhotoshoot = value; }
        }

        /// <summary>
        /// Any tag not among 1 to 27 that arrives from a peer lands here. It is written back out
        /// when this same instance is serialised again.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

}

#pragma warning restore CS1591, CS0612, CS3021, IDE1006
