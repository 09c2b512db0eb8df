/*
 * Data contracts for a meeting room as the REST API describes it: its identity, owner, settings,
 * media options, participants and files. Two companions carry a before/after pair of rooms for
 * patches and a single-field room state. Each is built from JSON through the inherited generic
 * FromJSON, and the list variant returns an empty list for a null or empty body. Nullable flags
 * and counts let an omitted setting stay null instead of reading as false or zero. Clone gives a
 * copy whose three lists can be changed without touching the source.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;
using System;

namespace MelviNor.Client.RestApiClient.MetaData
{
    [DataContract]
    public class MeetingRoomMeta : BaseMetaData
    {
        /// <summary>
        /// The only member of this class marked required in the contract; every other member may be
        /// missing from the JSON.
        /// </summary>
        [DataMember(Name = "roomId", IsRequired = true)]
        public string RoomID;
        [DataMember(Name = "name", IsRequired = false)]
        public string Name;
        [DataMember(Name = "description", IsRequired = false)]
        public string Description;
        [DataMember(Name = "type", IsRequired = false)]
        public string Type;
        [DataMember(Name = "meetingType", IsRequired = false)]
        public string MeetingType;
        [DataMember(Name = "ownerId", IsRequired = false)]
        public string OwnerID;
        [DataMember(Name = "ownerFirstName", IsRequired = false)]
        public string OwnerFirstName;
        [DataMember(Name = "ownerLastName", IsRequired = false)]
        public string OwnerLastName;
        [DataMember(Name = "currentUserRole", IsRequired = false)]
        public string CurrentUserRole;
        [DataMember(Name = "guestAutoJoin", IsRequired = false)]
        public bool? GuestAutoJoin;
        [DataMember(Name = "multimediaType", IsRequired = false)]
        public string MultiMediaType;
        [DataMember(Name = "localTime", IsRequired = false)]
        public LocalTimeMeta LocalTime;
        [DataMember(Name = "state", IsRequired = false)]
        public string State;
        [DataMember(Name = "participants", IsRequired = false)]
        public List<ParticipantMeta> Participants;
        [DataMember(Name = "files", IsRequired = false)]
        public List<FileMeta> Files;
        [DataMember(Name = "referenceFiles", IsRequired = false)]
        public List<FileMeta> ReferenceFiles;
        [DataMember(Name = "status", IsRequired = false)]
        public string Status;
        [DataMember(Name = "participantsListDisplay", IsRequired = false)]
        public bool? participantsListDisplay;
        [DataMember(Name = "sendNotification", IsRequired = false)]
        public string SendNotification;
        [DataMember(Name = "videoScreenSize", IsRequired = false)]
        public string VideoScreenSize;
        [DataMember(Name = "chatControl", IsRequired = false)]
        public string ChatControl;
        [DataMember(Name = "conferenceJoinControl", IsRequired = false)]
        public string ConferenceJoinControl;
        [DataMember(Name = "excludedEmailList", IsRequired = false)]
        public List<string> ExcludedEmailList;
        [DataMember(Name = "includeNotesForCreateMeeting", IsRequired = false)]
        public bool? IncludeNotesForCreateMeeting;
        [DataMember(Name = "videoDisplayNumberForFacilitator", IsRequired = false)]
        public int? VideoDisplayNumberForFacilitator;
        [DataMember(Name = "videoDisplayNumberForParticipant", IsRequired = false)]
        public int? VideoDisplayNumberForParticipant;
        /// <summary>
        /// Nullable, so a room without a library expiry stays null rather than DateTime.MinValue.
        /// </summary>
        [DataMember(Name = "guestLibraryExpireDate", IsRequired = false)]
        public DateTime? GuestLibraryExpireDate;
        [DataMember(Name = "tagId", IsRequired = false)]
        public string TagId;
        [DataMember(Name = "maxMeetingParticipants", IsRequired = false)]
        public int? MaxMeetingParticipants;

        public static MeetingRoomMeta FromJSON(string jsonString)
        {
            return FromJSON<MeetingRoomMeta>(jsonString);
        }

        public static List<MeetingRoomMeta> FromJSONToList(string jsonString)
        {
            // Null or empty input returns a fresh empty list and never reaches the deserializer.
            if (string.IsNullOrEmpty(jsonString))
            {
                return new List<MeetingRoomMeta>();
            }
            return FromJSON<List<MeetingRoomMeta>>(jsonString);
        }

        /// <summary>
        /// MemberwiseClone copies every field by reference, and then Participants, Files and
        /// ReferenceFiles are replaced by new lists holding the same element objects. Adding or
        /// removing entries on the clone leaves the source lists alone, but editing a
        /// ParticipantMeta or FileMeta changes both. ExcludedEmailList and LocalTime stay shared,
        /// and a null list stays null in the clone.
        /// </summary>
        public Object Clone()
        {
            var clone = (MeetingRoomMeta)MemberwiseClone();
            // The lists are created first and filled below only when the source list exists, so no
            // AddRange call runs on a null target.
            clone.Participants = Participants == null ? null : new List<ParticipantMeta>();
            clone.Files = Files == null ? null : new List<FileMeta>();
            clone.ReferenceFiles = ReferenceFiles == null ? null : new List<FileMeta>();
            if (Participants != null) clone.Participants.AddRange(Participants);
            if (Files != null) clone.Files.AddRange(Files);
            if (ReferenceFiles != null) clone.ReferenceFiles.AddRange(ReferenceFiles);
            return clone;
        }
    }
}

namespace MelviNor.Client.RestApiClient.MetaData
{
    [DataContract]
    public class MeetingRoomPatchMeta : BaseMetaData
    {
        /// <summary>
        /// Holds two MeetingRoomMeta snapshots under before and after, both marked required in the
        /// contract.
        /// </summary>
        [DataMember(Name = "before", IsRequired = true)]
        public MeetingRoomMeta Before;
        [DataMember(Name = "after", IsRequired = true)]
        public MeetingRoomMeta After;
    }
}
namespace MelviNor.Client.RestApiClient.MetaData
{
    [DataContract]
    public class MeetingRoomStateMeta : BaseMetaData
    {
        /// <summary>
        /// Maps the JSON key state, with no IsRequired setting, so the contract treats it as
        /// optional.
        /// </summary>
        [DataMember(Name = "state")]
        public string RoomState;

        public static MeetingRoomStateMeta FromJSON(string jsonString)
        {
            return FromJSON<MeetingRoomStateMeta>(jsonString);
        }
    }
}
