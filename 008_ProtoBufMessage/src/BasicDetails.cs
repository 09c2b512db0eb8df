namespace ProtoBuf.Message
{
    /// <summary>
    /// The meeting's basic details sent with the join response: id, title, objective, organizer
    /// (Organizer is the organizer's user id as a string) and the meeting times.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"BasicDetails")]
    public class BasicDetails : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Field numbers, not names, identify members on the wire. Renumbering breaks exchange with
        /// the other side; renaming does not.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _MeetingGuid = null;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MeetingGuid", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid MeetingGuid
        {
            get { return _MeetingGuid; }
            set { _MeetingGuid = value; }
        }
        /// <summary>
        /// Strings default to "", and DefaultValue("") makes protobuf-net skip writing them, so an
        /// empty title and an absent one read the same.
        /// </summary>
        private string _MeetingTitle = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"MeetingTitle", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string MeetingTitle
        {
            get { return _MeetingTitle; }
            set { _MeetingTitle = value; }
        }
        private string _MeetingObjective = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"MeetingObjective", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string MeetingObjective
        {
            get { return _MeetingObjective; }
            set { _MeetingObjective = value; }
        }
        private string _Organizer = "";
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"Organizer", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Organizer
        {
            get { return _Organizer; }
            set { _Organizer = value; }
        }
        private string _OrganizerDisplayName = "";
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"OrganizerDisplayName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string OrganizerDisplayName
        {
            get { return _OrganizerDisplayName; }
            set { _OrganizerDisplayName = value; }
        }
        /// <summary>
        /// The times are nullable messages. Null means the field is not sent, and it stays null on
        /// reading.
        /// </summary>
        private ProtoBuf.Message.bcl.DateTime _MeetingStartTime = null;
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"MeetingStartTime", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.DateTime MeetingStartTime
        {
            get { return _MeetingStartTime; }
            set { _MeetingStartTime = value; }
        }
        private ProtoBuf.Message.bcl.DateTime _MeetingEndTime = null;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"MeetingEndTime", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.DateTime MeetingEndTime
        {
            get { return _MeetingEndTime; }
            set { _MeetingEndTime = value; }
        }
        private ProtoBuf.Message.bcl.DateTime _GuestLibraryExpireDate = null;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"GuestLibraryExpireDate", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.DateTime GuestLibraryExpireDate
        {
            get { return _GuestLibraryExpireDate; }
            set { _GuestLibraryExpireDate = value; }
        }
        /// <summary>
        /// false equals the declared default and is not written, so a missing field reads as no
        /// auto join.
        /// </summary>
        private bool _GuestAutoJoin = default;
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"GuestAutoJoin", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool GuestAutoJoin
        {
            get { return _GuestAutoJoin; }
            set { _GuestAutoJoin = value; }
        }
        /// <summary>
        /// Holds fields this class does not know, so they are kept and written out again when the
        /// message is serialized.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
