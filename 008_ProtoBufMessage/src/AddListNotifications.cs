namespace ProtoBuf.Message
{
    /// <summary>
    /// The meeting's whole participant list, sent to every client when it changes; the list
    /// replaces the one of the join response (JoinResponseData.ParticipantList), in its order.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"AddParticipantsNotification")]
    public class AddParticipantsNotification : global::ProtoBuf.IExtensible
    {
        private readonly global::System.Collections.Generic.List<Participant> _ParticipantList = new global::System.Collections.Generic.List<Participant>();
        [global::ProtoBuf.ProtoMember(1, Name = @"ParticipantList", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<Participant> ParticipantList => _ParticipantList;

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// The meeting's whole file list, sent to every client when a file is added or removed; the
    /// list replaces the one of the join response (JoinResponseData.Files), in its order.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"AddFilesNotification")]
    public class AddFilesNotification : global::ProtoBuf.IExtensible
    {
        private readonly global::System.Collections.Generic.List<MeetingFile> _Files = new global::System.Collections.Generic.List<MeetingFile>();
        [global::ProtoBuf.ProtoMember(1, Name = @"Files", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<MeetingFile> Files => _Files;

        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
