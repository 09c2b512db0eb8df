#pragma warning disable CS1591, CS0612, CS3021, IDE1006
namespace ProtoBuf.Message
{

    /// <summary>
    ///  添加笔记Request
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"AddNote")]
    public class AddNote : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Every request and response in this file puts the message number at tag 1. TwosComplement
        /// makes it a plain varint, so 0 is left off the wire and a value such as 300 takes two
        /// bytes.
        /// </summary>
        private uint _MessageNo = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint MessageNo
        {
            get => _MessageNo;
            set => _MessageNo = value;
        }

        /// <summary>
        /// The initializer and the DefaultValue are both the empty string, so an empty title is not
        /// written and a missing title reads back as empty. A null title is skipped as well, so it
        /// arrives as an empty string, not null.
        /// </summary>
        private string _Title = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"Title", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Title
        {
            get => _Title;
            set => _Title = value;
        }

        /// <summary>
        /// DefaultValue(null) means an unset Guid is not written, and the receiver keeps the field
        /// at its default.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _OriginalFileId = default;
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"OriginalFileId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid OriginalFileId
        {
            get => _OriginalFileId;
            set => _OriginalFileId = value;
        }
        /// <summary>
        /// Holds fields whose tags this class does not declare. Extensible.GetExtensionObject
        /// creates this store only when createIfMissing is true, so it stays null until such a
        /// field appears.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    ///  添加笔记Response
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"AddNoteResponse")]
    public class AddNoteResponse : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Tag 1 has the same type and encoding as AddNote's MessageNo, so the two numbers sit in
        /// matching slots.
        /// </summary>
        private uint _MessageNo = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint MessageNo
        {
            get => _MessageNo;
            set => _MessageNo = value;
        }

        /// <summary>
        /// Unknown is both the initializer and the DefaultValue. A response left at Unknown carries
        /// no tag 2 and decodes as Unknown, so a result of Success has to be set explicitly to
        /// reach the receiver.
        /// </summary>
        private AddNoteResult _OperationResult = AddNoteResult.Unknown;
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"OperationResult", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(AddNoteResult.Unknown)]
        public AddNoteResult OperationResult
        {
            get => _OperationResult;
            set => _OperationResult = value;
        }

        /// <summary>
        /// Holds the created note's id. It stays at its default when tag 3 is absent, which is what
        /// a receiver sees for any response that never set it.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _NoteId = default;
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"NoteId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid NoteId
        {
            get => _NoteId;
            set => _NoteId = value;
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    ///  添加笔记Notify
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"AddNoteNotification")]
    public class AddNoteNotification : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Here tag 1 is a Guid, which is length-delimited, while in AddNote tag 1 is a varint. The
        /// two classes share tags 2 and 3, but neither can decode the other's tag 1.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _NoteId = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"NoteId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid NoteId
        {
            get => _NoteId;
            set => _NoteId = value;
        }

        private string _Title = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"Title", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Title
        {
            get => _Title;
            set => _Title = value;
        }

        private ProtoBuf.Message.bcl.Guid _OriginalFileId = default;
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"OriginalFileId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid OriginalFileId
        {
            get => _OriginalFileId;
            set => _OriginalFileId = value;
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    ///  添加笔记页Request
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"AddNotePage")]
    public class AddNotePage : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// The request sends only the message number and the id of the note the page belongs to.
        /// </summary>
        private uint _MessageNo = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint MessageNo
        {
            get => _MessageNo;
            set => _MessageNo = value;
        }

        /// <summary>
        /// Left unset, this field is not written, and the receiver sees the default Guid for the
        /// owning note.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _NoteId = default;
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"NoteId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid NoteId
        {
            get => _NoteId;
            set => _NoteId = value;
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    ///  添加笔记页Response
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"AddNotePageResponse")]
    public class AddNotePageResponse : global::ProtoBuf.IExtensible
    {
        private uint _MessageNo = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint MessageNo
        {
            get => _MessageNo;
            set => _MessageNo = value;
        }

        /// <summary>
        /// The same omit-on-Unknown rule as AddNoteResponse applies, with AddNotePageResult in
        /// place of AddNoteResult.
        /// </summary>
        private AddNotePageResult _OperationResult = AddNotePageResult.Unknown;
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"OperationResult", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(AddNotePageResult.Unknown)]
        public AddNotePageResult OperationResult
        {
            get => _OperationResult;
            set => _OperationResult = value;
        }

        /// <summary>
        /// Holds the id of the page this response is about. It stays at its default when tag 3 is
        /// missing.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _NotePageId = default;
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"NotePageId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid NotePageId
        {
            get => _NotePageId;
            set => _NotePageId = value;
        }

        /// <summary>
        /// A repeated field. The list is readonly and created with the object, so callers Add ids
        /// to it rather than assign a new list. Each entry goes out as its own tag 4 item, in list
        /// order, and an empty list writes nothing. Deserializing into an instance that already
        /// holds ids appends to them.
        /// </summary>
        private readonly global::System.Collections.Generic.List<ProtoBuf.Message.bcl.Guid> _PageList = new global::System.Collections.Generic.List<ProtoBuf.Message.bcl.Guid>();
        [global::ProtoBuf.ProtoMember(4, Name=@"PageList", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<ProtoBuf.Message.bcl.Guid> PageList => _PageList;

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    ///  更新笔记页列表Notify
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"UpdateNotePageListNotification")]
    public class UpdateNotePageListNotification : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Carries no message number, only the note id at tag 1 and its pages at tag 2. The page
        /// list has the same element type as AddNotePageResponse's list at tag 4.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _NoteId = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"NoteId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid NoteId
        {
            get => _NoteId;
            set => _NoteId = value;
        }

        /// <summary>
        /// Appends on deserialize, as AddNotePageResponse.PageList does. An instance that is reused
        /// must be cleared first, or the old ids stay ahead of the new order.
        /// </summary>
        private readonly global::System.Collections.Generic.List<ProtoBuf.Message.bcl.Guid> _PageList = new global::System.Collections.Generic.List<ProtoBuf.Message.bcl.Guid>();
        [global::ProtoBuf.ProtoMember(2, Name=@"PageList", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<ProtoBuf.Message.bcl.Guid> PageList => _PageList;

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

}

#pragma warning restore CS1591, CS0612, CS3021, IDE1006
