namespace MelviNor.Client.RestApiClient.MetaData
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;
    using System.IO;

    /// <summary>
    /// Meeting player, based on <see cref="MelviNor.Client.RestApiClient.MetaData.UserMeta"/>.
    /// </summary>
    [DataContract]
    public class ParticipantMeta : UserMeta
    {
        /// <summary>
        /// Role is required. Reading a participant without "roleId" throws.
        /// </summary>
        [DataMember(Name = "roleId", IsRequired = true)]
        public string Role;

        [DataMember(Name = "accessCode", IsRequired = false)]
        public string AccessCode;

        /// <summary>
        /// The user fields are copied through the UserMeta constructor. Role and AccessCode start
        /// as null.
        /// </summary>
        public ParticipantMeta(UserMeta userMeta) :
            base(userMeta)
        {
        }

        /// <summary>
        /// Needed for the object initialiser and for the list building elsewhere. Deserialization
        /// does not call it.
        /// </summary>
        public ParticipantMeta()
        {
        }
    }

    /// <summary>
    /// Meeting data.
    /// </summary>
    [DataContract]
    public class MeetingMeta : BaseMetaData, ICloneable
    {
        /// <summary>
        /// Id of the meeting.
        /// </summary>
        [DataMember(Name = "meetingId", IsRequired = true)]
        public string MeetingID;

        /// <summary>
        /// Current status.
        /// </summary>
        [DataMember(Name = "status", IsRequired = false)]
        public string Status;

        /// <summary>
        /// Title.
        /// </summary>
        [DataMember(Name = "title", IsRequired = false)]
        public string Title;

        /// <summary>
        /// Start time.
        /// </summary>
        [DataMember(Name = "start", IsRequired = false)]
        public DateTime? StartTime;

        /// <summary>
        /// End time.
        /// </summary>
        [DataMember(Name = "end", IsRequired = false)]
        public DateTime? EndTime;

        /// <summary>
        /// Can not actually get this, just as supporting item.
        /// </summary>
        [DataMember(Name = "localTime", IsRequired = false)]
        public LocalTimeMeta LocalTime;

        /// <summary>
        /// Organizer Id.
        /// </summary>
        [DataMember(Name = "organizerId", IsRequired = false)]
        public string OrganizerID;

        /// <summary>
        /// Organizer first name.
        /// </summary>
        [DataMember(Name = "organizerFirstName", IsRequired = false)]
        public string OrganizerFirstName;

        /// <summary>
        /// Organizer last name.
        /// </summary>
        [DataMember(Name = "organizerLastName", IsRequired = false)]
        public string OrganizerLastName;

        /// <summary>
        /// Creator Id.
        /// </summary>
        [DataMember(Name = "creatorId", IsRequired = false)]
        public string CreatorID;


        /// <summary>
        /// Role of current user.
        /// </summary>
        [DataMember(Name = "currentUserRole", IsRequired = false)]
        public string CurrentUserRole;

        /// <summary>
        /// Description.
        /// </summary>
        [DataMember(Name = "description", IsRequired = false)]
        public string Description;

        /// <summary>
        /// Participant list.
        /// </summary>
        [DataMember(Name = "participants", IsRequired = false)]
        public List<ParticipantMeta> Participants;

        /// <summary>
        /// File list.
        /// </summary>
        [DataMember(Name = "files", IsRequired = false)]
        public List<FileMeta> Files;

        /// <summary>
        /// Agenda list.
        /// </summary>
        [DataMember(Name = "agendas", IsRequired = false)]
        public List<AgendaMeta> Agendas;

        /// <summary>
        /// Poll list.
        /// </summary>
        [DataMember(Name = "polls", IsRequired = false)]
        public List<PollMeta> Polls;

        /// <summary>
        /// Type of meeting.
        /// </summary>
        [DataMember(Name = "type", IsRequired = false)]
        public string Type;

        /// <summary>
        ///  Send notification email.
        /// </summary>
        [DataMember(Name = "sendNotification", IsRequired = false)]
        public string SendNotification;

        /// <summary>
        /// The remaining optional settings are nullable, so a missing key reads as null and not as
        /// a default like 0 or false.
        /// </summary>
        [DataMember(Name = "multimediaType", IsRequired = false)]
        public string MultiMediaType;

        /// <summary>
        /// Auto join the meeting
        /// </summary>
        [DataMember(Name = "guestAutoJoin", IsRequired = false)]
        public bool? GuestAutoJoin;

        /// <summary>
        /// Reference files.
        /// </summary>
        [DataMember(Name = "referenceFiles", IsRequired = false)]
        public List<FileMeta> ReferenceFiles;

        /// <summary>
        /// The room ID.
        /// </summary>
        [DataMember(Name = "roomId", IsRequired = false)]
        public string RoomID;

        /// <summary>
        /// 参加者に参加者リストを表示可能かを保持するフィールド
        /// </summary>
        [DataMember(Name = "participantsListDisplay", IsRequired = false)]
        public bool? participantsListDisplay;

        /// <summary>
        /// Meeting access code.
        /// </summary>
        [DataMember(Name = "accessCode", IsRequired = false)]
        public string MeetingAccessCode;

        [DataMember(Name = "videoScreenSize", IsRequired = false)]
        public string VideoScreenSize;

        [DataMember(Name = "chatControl", IsRequired = false)]
        public string ChatControl;

        [DataMember(Name = "conferenceJoinControl", IsRequired = false)]
        public string ConferenceJoinControl;

        [DataMember(Name = "excludedEmailList", IsRequired = false)]
        public List<string> ExcludedEmailList;

        [DataMember(Name = "videoDisplayNumberForFacilitator", IsRequired = false)]
        public int? VideoDisplayNumberForFacilitator;

        [DataMember(Name = "videoDisplayNumberForParticipant", IsRequired = false)]
        public int? VideoDisplayNumberForParticipant;

        /// <summary>
        /// The date and time when the guest share library will be expired
        /// </summary>
        [DataMember(Name = "guestLibraryExpireDate", IsRequired = false)]
        public DateTime? GuestLibraryExpireDate;

        [DataMember(Name = "tagId", IsRequired = false)]
        public string TagId;

        [DataMember(Name = "maxMeetingParticipants", IsRequired = false)]
        public int? MaxMeetingParticipants;

        [DataMember(Name = "selfBookingParticipants", IsRequired = false)]
        public List<SelfBookingParticipantMeta> SelfBookingParticipants;

        [DataMember(Name = "selfBookingMeetingSetting", IsRequired = false)]
        public SelfBookingSettingMeta SelfBookingMeetingSetting;

        /// <summary>
        /// Nested FileMeta entries are read directly, so the confidential-to-unshareable rule in
        /// FileMeta.FromJSON is not applied to Files or ReferenceFiles here.
        /// </summary>
        public static MeetingMeta FromJSON(string jsonString)
        {
            return BaseMetaData.FromJSON<MeetingMeta>(jsonString);
        }

        public static List<MeetingMeta> FromJSONToList(string jsonString)
        {
            // This returns an empty list for a null or empty body instead of throwing.
            if (string.IsNullOrEmpty(jsonString))
            {
                return new List<MeetingMeta>();
            }
            return BaseMetaData.FromJSON<List<MeetingMeta>>(jsonString);
        }

        public object Clone()
        {
            // The copy is shallow. Every field other than the three lists below is shared with the
            // original, including Agendas, Polls, LocalTime and the nested objects.
            MeetingMeta meeting = (MeetingMeta)this.MemberwiseClone();
            // These are new lists holding the same element objects. Adding to or removing from the
            // copy's lists leaves the original alone, but editing an element changes both.
            meeting.Participants = this.Participants == null ? null : new List<ParticipantMeta>();
            meeting.Files = this.Files == null ? null : new List<FileMeta>();
            meeting.ReferenceFiles = this.ReferenceFiles == null ? null : new List<FileMeta>();
            // The original's list is null when the key was absent from the JSON; the copy's list
            // is then null too.
            if (this.Participants != null) meeting.Participants.AddRange(this.Participants);
            if (this.Files != null) meeting.Files.AddRange(this.Files);
            if (this.ReferenceFiles != null) meeting.ReferenceFiles.AddRange(this.ReferenceFiles);
            return meeting;
        }
    }
}
