using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// A meeting room: a standing room with its own participants and files, held as the base
    /// meeting (<see cref="MeetingRoomBaseMeeting"/>) from which its meetings are made. Identity
    /// is MeetingRoomId; Guid.Empty means the room has not been created on the server yet.
    /// </summary>
    internal class MeetingRoom : IdentifiableModelBase<Guid>, ICloneable
    {
        private Guid meetingRoomId;
        private Appointment meetingRoomBaseMeeting;
        private MeetingRoomState meetingRoomState;
        private MeetingRoomType meetingRoomType;
        private bool includeNotes;

        public override Guid Identifier => MeetingRoomId;

        public Guid MeetingRoomId
        {
            get => meetingRoomId;
            set => SetProperty(ref meetingRoomId, value, "MeetingRoomId");
        }

        public Appointment MeetingRoomBaseMeeting
        {
            get => meetingRoomBaseMeeting;
            set => SetProperty(ref meetingRoomBaseMeeting, value, "MeetingRoomBaseMeeting");
        }

        public MeetingRoomState MeetingRoomState
        {
            get => meetingRoomState;
            set => SetProperty(ref meetingRoomState, value, "MeetingRoomState");
        }

        public MeetingRoomType MeetingRoomType
        {
            get => meetingRoomType;
            set
            {
                if (SetProperty(ref meetingRoomType, value, "MeetingRoomType"))
                {
                    OnPropertyChanged("IsMultipleMeetingRoom");
                }
            }
        }

        public bool IsMultipleMeetingRoom
        {
            get => MeetingRoomType == MeetingRoomType.MultipleMeetings;
            set => MeetingRoomType = value ? MeetingRoomType.MultipleMeetings : MeetingRoomType.SingleMeeting;
        }

        /// <summary>
        /// Whether the notes of the room's files go into the meetings made from it.
        /// </summary>
        public bool IncludeNotes
        {
            get => includeNotes;
            set => SetProperty(ref includeNotes, value, "IncludeNotes");
        }

        public static MeetingRoom CreateNew(ConfigModel config, User owner)
        {
            return new MeetingRoom
            {
                MeetingRoomBaseMeeting = Appointment.CreateNew(config, owner),
                MeetingRoomState = MeetingRoomState.Open,
                MeetingRoomType = MeetingRoomType.SingleMeeting
            };
        }

        /// <summary>
        /// The room's owner becomes the organizer of the base meeting, its name the title. A room
        /// has no schedule, so the base meeting's start and end are the time of loading.
        /// </summary>
        public static MeetingRoom FromMeta(MeetingRoomMeta meta, IAPIService apiService, bool isTenantUserDirectoryEnabled = false, IEnumerable<Tag> tags = null)
        {
            var now = DateTime.UtcNow;
            var meetingMeta = new MeetingMeta
            {
                MeetingID = meta.RoomID,
                Title = meta.Name,
                Description = meta.Description,
                Type = meta.MeetingType,
                StartTime = now,
                EndTime = now,
                LocalTime = meta.LocalTime,
                OrganizerID = meta.OwnerID,
                OrganizerFirstName = meta.OwnerFirstName,
                OrganizerLastName = meta.OwnerLastName,
                CurrentUserRole = meta.CurrentUserRole,
                Participants = meta.Participants,
                Files = meta.Files,
                ReferenceFiles = meta.ReferenceFiles,
                Status = meta.Status,
                MultiMediaType = meta.MultiMediaType,
                GuestAutoJoin = meta.GuestAutoJoin,
                participantsListDisplay = meta.participantsListDisplay,
                SendNotification = meta.SendNotification,
                VideoScreenSize = meta.VideoScreenSize,
                ChatControl = meta.ChatControl,
                ConferenceJoinControl = meta.ConferenceJoinControl,
                ExcludedEmailList = meta.ExcludedEmailList,
                VideoDisplayNumberForFacilitator = meta.VideoDisplayNumberForFacilitator,
                VideoDisplayNumberForParticipant = meta.VideoDisplayNumberForParticipant,
                GuestLibraryExpireDate = meta.GuestLibraryExpireDate,
                TagId = meta.TagId,
                MaxMeetingParticipants = meta.MaxMeetingParticipants
            };

            var baseMeeting = Appointment.FromMeta(meetingMeta, apiService, isTenantUserDirectoryEnabled, tags);
            baseMeeting.RoomID = new Guid(meta.RoomID);
            return new MeetingRoom
            {
                MeetingRoomId = new Guid(meta.RoomID),
                MeetingRoomBaseMeeting = baseMeeting,
                MeetingRoomState = meta.State.ToMeetingRoomState(),
                MeetingRoomType = meta.Type.ToMeetingRoomType(),
                IncludeNotes = meta.IncludeNotesForCreateMeeting ?? false
            };
        }

        public MeetingRoomMeta ToMeta()
        {
            var meetingMeta = MeetingRoomBaseMeeting.ToMeta();
            return new MeetingRoomMeta
            {
                RoomID = MeetingRoomId.ToString(),
                Name = meetingMeta.Title,
                Description = meetingMeta.Description,
                Type = MeetingRoomType.ToString(),
                MeetingType = meetingMeta.Type,
                OwnerID = meetingMeta.OrganizerID,
                State = MeetingRoomState.ToString(),
                Participants = meetingMeta.Participants,
                Files = meetingMeta.Files,
                ReferenceFiles = meetingMeta.ReferenceFiles,
                MultiMediaType = meetingMeta.MultiMediaType,
                GuestAutoJoin = meetingMeta.GuestAutoJoin,
                participantsListDisplay = meetingMeta.participantsListDisplay,
                SendNotification = meetingMeta.SendNotification,
                VideoScreenSize = meetingMeta.VideoScreenSize,
                ChatControl = meetingMeta.ChatControl,
                ConferenceJoinControl = meetingMeta.ConferenceJoinControl,
                IncludeNotesForCreateMeeting = IncludeNotes,
                VideoDisplayNumberForFacilitator = meetingMeta.VideoDisplayNumberForFacilitator,
                VideoDisplayNumberForParticipant = meetingMeta.VideoDisplayNumberForParticipant,
                GuestLibraryExpireDate = meetingMeta.GuestLibraryExpireDate,
                TagId = meetingMeta.TagId,
                MaxMeetingParticipants = MeetingRoomBaseMeeting.MaxMeetingParticipants
            };
        }

        /// <summary>
        /// On success the ID given by the server replaces Guid.Empty; a failed response is
        /// rethrown as its exception.
        /// </summary>
        public async Task Create(IAPIService apiService)
        {
            var response = await apiService.CreateMeetingRoom(ToMeta());
            if (response.HasError)
            {
                throw response.Exception;
            }
            MeetingRoomId = new Guid(response.Result.RoomID);
            MeetingRoomBaseMeeting.RoomID = MeetingRoomId;
            MeetingRoomBaseMeeting.ExcludedEmailList = response.Result.ExcludedEmailList;
        }

        /// <summary>
        /// Called on the original room with the edited one: the server gets both states and
        /// works out the difference.
        /// </summary>
        public async Task Update(IAPIService apiService, MeetingRoom changed)
        {
            var meta = await apiService.PatchMeetingRoomAsync(ToMeta(), changed.ToMeta());
            MeetingRoomBaseMeeting.ExcludedEmailList = meta.ExcludedEmailList;
        }

        /// <summary>
        /// Replaces every server-backed value with the freshly loaded detail.
        /// </summary>
        public async Task LoadDetail(IAPIService apiService, bool isTenantUserDirectoryEnabled = false, IEnumerable<Tag> tags = null, bool includeEmailEmptyGuest = false)
        {
            var meta = await apiService.GetMeetingRoomDetailsAsync(MeetingRoomId.ToString(), includeEmailEmptyGuest);
            var loaded = FromMeta(meta, apiService, isTenantUserDirectoryEnabled, tags);
            MeetingRoomBaseMeeting.UpdateValues(loaded.MeetingRoomBaseMeeting);
            MeetingRoomState = loaded.MeetingRoomState;
            MeetingRoomType = loaded.MeetingRoomType;
            IncludeNotes = loaded.IncludeNotes;
        }

        /// <summary>
        /// Opens a closed room and closes an open one; gives the state the server reports.
        /// </summary>
        public async Task<MeetingRoomState> ChangeRoomState(IAPIService apiService, Guid roomId)
        {
            var state = await apiService.UpdateMeetingRoomStateAsync(roomId.ToString(), apiService.UserID);
            MeetingRoomState = state.ToMeetingRoomState();
            return MeetingRoomState;
        }

        public async Task<bool> Delete(IAPIService apiService, Guid roomId)
        {
            return await apiService.DeleteMeetingRoomAsync(roomId.ToString(), apiService.UserID);
        }

        /// <summary>
        /// The base meeting is cloned too, so an edited copy can be compared with the original.
        /// </summary>
        public object Clone()
        {
            var clone = (MeetingRoom)MemberwiseClone();
            clone.meetingRoomBaseMeeting = (Appointment)MeetingRoomBaseMeeting?.Clone();
            return clone;
        }
    }
}
