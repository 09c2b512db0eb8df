/*
 * Appointment is a bindable meeting model that carries meeting data between the desktop UI and the
 * REST API client. FromMeta builds an instance from a MeetingMeta, and ToMeta turns one back into
 * a MeetingMeta for CreateMeeting and PatchMeetingAsync. LoadDetail refreshes an existing instance
 * by parsing fresh server data and copying it in through UpdateValues, which swaps collection
 * references instead of merging items. The Is…Edited and Any… methods compare this instance with
 * an original appointment passed in, for example one made by Clone. For self-booking,
 * CreateSelfBookingParticipants snapshots Participants before RemoveBookedGuestInParticipantsList
 * strips booked guests, and ToMeta uses that snapshot to put booked guests back into the outgoing
 * participant list.
 */
namespace MelviNor.Client.Desktop.Application.Model.Data
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Data;
    using MelviNor.Client.Desktop.Application.Helper;
    using MelviNor.Client.Desktop.Application.Properties;
    using MelviNor.Client.RestApiClient;
    using MelviNor.Client.RestApiClient.MetaData;
    using MelviNor.Client.UIFramework;
    using MelviNor.Client.Utilities;
    using MelviNor.Utilities.Linq;

    /// <summary>
    /// Identifier is MeetingId, so Guid.Empty marks an appointment the server has not yet assigned
    /// an id to; Create and FromMeta are the two places in this class that give it a real id.
    /// </summary>
    internal class Appointment : IdentifiableModelBase<Guid>, ICloneable
    {
        /// <summary>
        /// SpecialContentsViewDefFile looks for this name among ReferenceFiles, ignoring case.
        /// </summary>
        private	const string SPECIAL_CONTENTS_VIEW_DEFINATION_FILE_NAME = "SpecialContentsViewDef.conf";		// 通常のコンテンツ一覧と異なる表示を行うための設定ファイル名
        
        private Guid meetingId;

        private string meetingTitle;

        private string meetingObjective;

        private Participant organizer;

        private DateTime startTime;

        private DateTime endTime;

        /// <summary>
        /// Null when no conference type is chosen, or when the server string did not parse in
        /// FromMeta.
        /// </summary>
        private ConferenceType? conferenceType;
        private bool? guestAutoJoin;

        private MailNotificationType sendNotification;

        private MeetingType meetingType;

        /// <summary>
        /// Items that are UploadFile instances are disposed by DisposeUploadFile when the
        /// appointment is disposed.
        /// </summary>
        private InterObservable<FileBase> files;

        private InterObservable<FileBase> referenceFiles;

        private ObservableCollection<ParticipantBase> participants;

        /// <summary>
        /// Rebuilt from server metas by CreateSelfBookingParticipants; its entries are cast to
        /// SelfBookingParticipant wherever they are read, so other ParticipantBase types here would
        /// make those casts yield null.
        /// </summary>
        private ObservableCollection<ParticipantBase> selfBookingParticipants;

        private AppointmentStatusType status;

        private Guid? roomID;

        private bool? isParticipantListDisplay;

        private string meetingAccessCode;

        private VideoScreenSizeList? videoScreenSizeControl;

        private ChatControlAction? chatControl;

        private VideoConferenceActions? conferenceJoinControl;

        private Tag tag;

        private int? videoDisplayNumberForFacilitator = null;
        private int? videoDisplayNumberForParticipant = null;

        private DateTime? guestLibraryEndDate = null;

        /// <summary>
        /// Read from the server in FromMeta and copied by UpdateValues, but ToMeta does not send it
        /// back.
        /// </summary>
        private int? maxMeetingParticipants = null;

        public override Guid Identifier => this.MeetingId;

        public Guid MeetingId
        {
            get
            {
                return this.meetingId;
            }

            set
            {
                this.meetingId = value;
                this.OnPropertyChanged("MeetingId");
            }
        }

        /// <summary>
        /// Raises no change notification of its own, so a binding to IsNew is not told when Create
        /// assigns MeetingId.
        /// </summary>
        public bool IsNew
        {
            get
            {
                return this.MeetingId == Guid.Empty;
            }
        }

        public string MeetingTitle
        {
            get
            {
                return this.meetingTitle;
            }

            set
            {
                this.meetingTitle = value;
                this.OnPropertyChanged("MeetingTitle");
            }
        }

        public string MeetingObjective
        {
            get
            {
                return this.meetingObjective;
            }

            set
            {
                this.meetingObjective = value;
                this.OnPropertyChanged("MeetingObjective");
            }
        }

        public Participant Organizer
        {
            get
            {
                return this.organizer;
            }

            set
            {
                this.SetProperty(ref this.organizer, value, "Organizer");
            }
        }

        /// <summary>
        /// Gets DateGrouping calculated from StartTime.
        /// </summary>
        public DateGrouping DateGrouping => DateGrouping.Create(this.StartTime);

        /// <summary>
        /// Raising TimeSpan and DateGrouping here keeps bindings on those derived values in step,
        /// since neither has a setter that could notify.
        /// </summary>
        public DateTime StartTime
        {
            get
            {
                return this.startTime;
            }

            set
            {
                // The equality guard means assigning the current value raises no notifications at
                // all, unlike most setters in this class.
                if (this.startTime != value)
                {
                    this.startTime = value;
                    this.OnPropertyChanged("StartTime");
                    this.OnPropertyChanged("TimeSpan");
                    this.OnPropertyChanged("DateGrouping");
                }
            }
        }

        /// <summary>
        /// Only TimeSpan depends on EndTime, so DateGrouping is not raised here.
        /// </summary>
        public DateTime EndTime
        {
            get
            {
                return this.endTime;
            }

            set
            {
                if (this.endTime != value)
                {
                    this.endTime = value;
                    this.OnPropertyChanged("EndTime");
                    this.OnPropertyChanged("TimeSpan");
                }
            }
        }

        /// <summary>
        /// Derived on each read; for 10:00 to 11:30 it is 1 h 30 min, and it goes negative if
        /// EndTime is set before StartTime.
        /// </summary>
        public TimeSpan TimeSpan
        {
            get { return this.EndTime - this.StartTime; }
        }

        public ConferenceType? ConferenceType
        {
            get
            {
                return this.conferenceType;
            }

            set
            {
                this.conferenceType = value;
                this.OnPropertyChanged("ConferenceType");
            }
        }

        public bool? GuestAutoJoin
        {
            get
            {
                return this.guestAutoJoin;
            }
            set
            {
                this.guestAutoJoin = value;
                this.OnPropertyChanged("GuestAutoJoin");
            }
        }

        /// <summary>
        /// Setter maps true to Formal and false to Informal through MeetingType, so both
        /// MeetingType and IsFormalMeeting are raised; setting MeetingType directly raises only
        /// MeetingType.
        /// </summary>
        public bool IsFormalMeeting
        {
            get
            {
                return this.MeetingType == MeetingType.Formal;
            }

            set
            {
                this.MeetingType = value ? MeetingType.Formal : MeetingType.Informal;
                this.OnPropertyChanged("IsFormalMeeting");
            }
        }

        public MailNotificationType SendNotification
        {
            get
            {
                return this.sendNotification;
            }

            set
            {
                this.sendNotification = value;
                this.OnPropertyChanged("SendNotification");
            }
        }

        public MeetingType MeetingType
        {
            get
            {
                return this.meetingType;
            }

            set
            {
                this.meetingType = value;
                this.OnPropertyChanged("MeetingType");
            }
        }

        /// <summary>
        /// Only the constructor, Clone and UpdateValues can replace the collection; everyone else
        /// changes its items.
        /// </summary>
        public InterObservable<FileBase> Files
        {
            get
            {
                return this.files;
            }

            private set
            {
                this.files = value;
                this.OnPropertyChanged("Files");
            }
        }

        public InterObservable<FileBase> ReferenceFiles
        {
            get
            {
                return this.referenceFiles;
            }

            set
            {
                this.referenceFiles = value;
                this.OnPropertyChanged("ReferenceFiles");
            }
        }

        /// <summary>
        /// CM-CAND-027: Participants - Update Scope Change
        /// </summary>
        public ObservableCollection<ParticipantBase> Participants
        {
            get
            {
                return this.participants;
            }

            private set
            {
                this.participants = value;
                this.OnPropertyChanged("Participants");
            }
        }

        public ObservableCollection<ParticipantBase> SelfBookingParticipants
        {
            get
            {
                return this.selfBookingParticipants;
            }
            private set
            {
                this.selfBookingParticipants = value;
                this.OnPropertyChanged("SelfBookingParticipants");
            }
        }

        public AppointmentStatusType Status
        {
            get
            {
                return this.status;
            }

            set
            {
                this.status = value;
                this.OnPropertyChanged("Status");
            }
        }

        public Guid? RoomID
        {
            get
            {
                return this.roomID;
            }
            set
            {
                this.roomID = value;
                this.OnPropertyChanged("RoomID");
            }
        }

        public bool? IsParticipantListDisplay
        {
            get
            {
                return this.isParticipantListDisplay;
            }
            set
            {
                this.isParticipantListDisplay = value;
                this.OnPropertyChanged("IsParticipantListDisplay");
            }
        }

        public string MeetingAccessCode
        {
            get
            {
                return this.meetingAccessCode;
            }
            set
            {
                this.meetingAccessCode = value;
                this.OnPropertyChanged("MeetingAccessCode");
            }
        }

        public VideoScreenSizeList? VideoScreenSizeControl
        {
            get
            {
                return this.videoScreenSizeControl;
            }
            set
            {
                this.videoScreenSizeControl = value;
                this.OnPropertyChanged("VideoScreenSizeControl");
            }
        }

        public ChatControlAction? ChatControl
        {
            get
            {
                return this.chatControl;
            }
            set
            {
                this.chatControl = value;
                this.OnPropertyChanged("ChatControl");
            }
        }

        public VideoConferenceActions? ConferenceJoinControl
        {
            get
            {
                return this.conferenceJoinControl;
            }
            set
            {
                this.conferenceJoinControl = value;
                this.OnPropertyChanged("ConferenceJoinControl");
            }
        }

        public Tag Tag
        {
            get
            {
                return this.tag;
            }
            set
            {
                this.SetProperty(ref this.tag, value, "Tag");
            }
        }

        /// <summary>
        /// Gets or Sets VideoDisplayNumberForFacilitator
        /// </summary>
        public int? VideoDisplayNumberForFacilitator
        {
            get
            {
                return videoDisplayNumberForFacilitator;
            }
            set
            {
                this.SetProperty(ref this.videoDisplayNumberForFacilitator, value, "VideoDisplayNumberForFacilitator");
            }
        }

        /// <summary>
        /// Gets or Sets VideoDisplayNumberForParticipant
        /// </summary>
        public int? VideoDisplayNumberForParticipant
        {
            get
            {
                return videoDisplayNumberForParticipant;
            }
            set
            {
                this.SetProperty(ref this.videoDisplayNumberForParticipant, value, "VideoDisplayNumberForParticipant");
            }
        }
        
        /// <summary>
        /// Gets or sets GuestLibraryEndDate.
        /// </summary>
		public DateTime? GuestLibraryEndDate
        {
            get
            {
                return this.guestLibraryEndDate;
            }
            set
            {
                this.SetProperty(ref this.guestLibraryEndDate, value, "GuestLibraryEndDate");
            }
        }

        #region Add max meeting participants
        public int? MaxMeetingParticipants
        {
            get
            {
                return this.maxMeetingParticipants;
            }
            set
            {
                this.SetProperty(ref this.maxMeetingParticipants, value, "MaxMeetingParticipants");
            }
        }
        #endregion

        /// <summary>
        /// Snapshot of Participants taken on the first CreateSelfBookingParticipants call while
        /// empty; ToMeta reads it to restore booked guests. It is shared with clones through
        /// MemberwiseClone and not touched by UpdateValues.
        /// </summary>
        private List<ParticipantBase> participantListBeforeBookedGuestRemoved = new List<ParticipantBase>();
        
        /// <summary>
        /// Set from server responses in FromMeta, Create and Update; ToMeta does not send it.
        /// </summary>
        public List<string> ExcludedEmailList;

        /// <summary>
        /// Each collection gets its own lock object registered with WPF's BindingOperations, so
        /// bound views accept change notifications from them even when raised off the UI thread.
        /// </summary>
        public Appointment()
        {
            this.Files = new InterObservable<FileBase>();
            BindingOperations.EnableCollectionSynchronization(this.Files, new object());
            this.Participants = new ObservableCollection<ParticipantBase>();
            BindingOperations.EnableCollectionSynchronization(this.Participants, new object());
            this.ReferenceFiles = new InterObservable<FileBase>();
            BindingOperations.EnableCollectionSynchronization(this.ReferenceFiles, new object());
            this.SelfBookingParticipants = new ObservableCollection<ParticipantBase>();
            BindingOperations.EnableCollectionSynchronization(this.SelfBookingParticipants, new object());
        }

        /// <summary>
        /// Builds an unsaved appointment (MeetingId stays Guid.Empty) with the given user as
        /// organizer, marked Facilitator and current user. The start is DateTime.Now passed through
        /// DateTimeRounder.CeilingBy30Minutes, and the meeting type comes from config.
        /// </summary>
        public static Appointment CreateNew(ConfigModel config, User organizer)
		{
			var now = DateTimeRounder.CeilingBy30Minutes(DateTime.Now);
			// A DefaultMeetingDuration below 1 falls back to 60 minutes: a setting of 0 gives
			// start plus 60 min, a setting of 45 gives start plus 45 min.
			var endFromNow = now.AddMinutes(Settings.Default.DefaultMeetingDuration < 1 ? 60 : Settings.Default.DefaultMeetingDuration); // Set default value 60 mins.
			
			var newAppointment = new Appointment()
			{
				//CM-CAND-035: Recurrence Meeting Pattern - Update Where appointment is not recurrence
				Organizer = new Participant(organizer) { MeetingRole = MeetingRoleType.Facilitator, IsCurrentUser = true },
				StartTime = now,
				EndTime = endFromNow,
				ConferenceType = null,
				MeetingType = config.DefaultMeetingType
			};

                        // With no multimedia conference types configured, ConferenceType stays
                        // null from the initializer.
                        if (config.MultimediaConferenceTypes.Count > 0)
                        {
                                newAppointment.ConferenceType = config.MultimediaConferenceTypes.FirstOrDefault();
                        }
			
                        return newAppointment;
                }

        /// <summary>
        /// CM-CAND-029:Participants Cloning on Appointment Cloning
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone copies every field, so Organizer, Tag, ExcludedEmailList and the
            // booked-guest snapshot are shared with the source; only the four collections below
            // are rebuilt from each item's own Clone().
            Appointment copiedAppointment = (Appointment)this.MemberwiseClone();
            copiedAppointment.MeetingType = this.MeetingType;
            copiedAppointment.Files = new InterObservable<FileBase>();
            // Loops over a List copy so they walk a fixed snapshot of the source collection rather
            // than the live observable one.
            foreach (FileBase file in new List<FileBase>(this.Files))
            {
                copiedAppointment.Files.Add((FileBase)file.Clone());
            }

            copiedAppointment.Participants = new ObservableCollection<ParticipantBase>();
            foreach (ParticipantBase participants in new List<ParticipantBase>(this.Participants))
            {
                copiedAppointment.Participants.Add((ParticipantBase)participants.Clone());
            }

            //START CM-CAND-011
            copiedAppointment.ReferenceFiles = new InterObservable<FileBase>();
            foreach (FileBase reFiles in new List<FileBase>(this.ReferenceFiles))
            {
                copiedAppointment.ReferenceFiles.Add((FileBase)reFiles.Clone());
            }

            copiedAppointment.SelfBookingParticipants = new ObservableCollection<ParticipantBase>();
            foreach (ParticipantBase selfBookingParticipants in new List<ParticipantBase>(this.SelfBookingParticipants))
            {
                copiedAppointment.SelfBookingParticipants.Add((ParticipantBase)selfBookingParticipants.Clone());
            }
            
            //END CM-CAND-011
            copiedAppointment.RoomID = this.RoomID;
            return copiedAppointment;
        }

        /// <summary>
        /// Converts to the API shape: local times become UTC through TimeZone.CurrentTimeZone,
        /// enums become their names, and optional values are set only when present. Organizer and
        /// Organizer.User must be non-null, since their ID is read without a check and is sent as
        /// both organizer and creator.
        /// </summary>
        public MeetingMeta ToMeta()
        {
            var result = new MeetingMeta()
            {
                MeetingID = this.MeetingId.ToString(),
                Title = this.MeetingTitle,
                Description = this.MeetingObjective,
                StartTime = TimeZone.CurrentTimeZone.ToUniversalTime(this.StartTime),
                EndTime = TimeZone.CurrentTimeZone.ToUniversalTime(this.EndTime),
                LocalTime = new LocalTimeMeta(TimeZone.CurrentTimeZone.ToUniversalTime(this.StartTime)),
                OrganizerID = this.Organizer.User.ID.ToString(),
                CreatorID = this.Organizer.User.ID.ToString(),
                Status = this.Status.ToString(),
                MultiMediaType = this.ConferenceType.ToString(),
                GuestAutoJoin = this.GuestAutoJoin,
                participantsListDisplay = this.IsParticipantListDisplay,
                VideoDisplayNumberForFacilitator = this.VideoDisplayNumberForFacilitator,
                VideoDisplayNumberForParticipant = this.VideoDisplayNumberForParticipant,
            };

            // since some participants won't show on the list within organizer, avoid duplicate organizer.
            if (this.Participants != null)
            {
                // Adds the organizer only when no participant has the same User.ID; Union keeps
                // the participant metas in order and puts the organizer's meta after them.
                if (this.participants.Any(p => p.User.ID == this.Organizer.User.ID))
                {
                    result.Participants = this.Participants.Select(p => p.ToMeta()).ToList();
                }
                else
                {
                    // including organizer in the list
                    result.Participants = this.Participants.Select(p => p.ToMeta()).Union(new[] { this.Organizer.ToMeta() }).ToList();                    
                }
            }

            // Add the guest list when there is booked guests
            if (this.participantListBeforeBookedGuestRemoved.Count > 0 && this.SelfBookingParticipants.Count > 0)
            {
                // Runs only once CreateSelfBookingParticipants has taken a snapshot and
                // self-booking entries exist; bookedGuest holds just the entries whose status is
                // Booked.
                List<ParticipantBase> bookedGuest = GetBookedSelfBookingParticipants();
                if (bookedGuest.Count > 0)
                {
                    // From the snapshot, picks GuestParticipant entries whose Guest.GuestId equals
                    // a booked entry's SelfBookingUser.ID, which are the guests
                    // RemoveBookedGuestInParticipantsList removes from Participants.
                    List<ParticipantBase> addBookedGuest = this.participantListBeforeBookedGuestRemoved
                        .Where(op => bookedGuest.Any(bg => (op is GuestParticipant) && (bg as SelfBookingParticipant).SelfBookingUser.ID.Equals((op as GuestParticipant).Guest.GuestId)))
                        .ToList();
                    // Copied to a List because BinarySearch is a List method; the copy is searched
                    // but never changed.
                    List<ParticipantBase> originalMeetingParticipantsStaff = this.Participants.ToList();
                    foreach (ParticipantBase item in addBookedGuest)
                    {
                        try
                        {
                            // BinarySearch assumes originalMeetingParticipantsStaff is sorted
                            // under ParticipantBase.EqualityComparer, and that comparer must also
                            // implement IComparer. If it does not, BinarySearch throws and the
                            // catch below logs and skips this guest. A negative result is the
                            // bitwise complement of the insertion point, so ~index gives the slot
                            // where the guest belongs. A guest that is found is already in the list.
                            var index = originalMeetingParticipantsStaff.BinarySearch(item, new ParticipantBase.EqualityComparer());
                            // Example: a result of -3 means not found with insertion point 2, so
                            // ~(-3) = 2 and the guest's meta is inserted at position 2.
                            if (index < 0)
                            {
                                // not found, but in order, insert in right position
                                result.Participants.Insert(~index, item.ToMeta());
                            }
                        }
                        catch (Exception e)
                        {
                            // Logs and moves on to the next guest, so one failure leaves that
                            // guest out of the sent list without stopping the save.
                            App.logger.ErrorFormat("Failed to add the booked guest in participant list. {0} \r\n\t\t\t {1}", e.Message, e.InnerException);
                        }
                    }
                }
            }
            
            if (this.Files != null)
            {
                // Each file's ToMeta gets true only when RoomID is set; reference files below
                // always get false.
                result.Files = this.Files.Select(f => f.ToMeta(this.RoomID != null)).ToList();
            }
            
            if (this.ReferenceFiles != null)
            {
                result.ReferenceFiles = this.ReferenceFiles.Select(rf => rf.ToMeta(false)).ToList();
            }

            if (this.RoomID != null)
            {
                result.RoomID = this.RoomID.ToString();
            }
            // Type and SendNotification are sent on every call, while the nullable settings around
            // them are sent only when they have a value.
            result.Type = this.MeetingType.ToString();
            result.SendNotification = this.SendNotification.ToString();
            if (this.ChatControl != null)
            {
                result.ChatControl = this.ChatControl.ToString();
            }
            if(this.ConferenceJoinControl != null)
            {
                result.ConferenceJoinControl = this.ConferenceJoinControl.ToString();
            }
            if(this.VideoScreenSizeControl != null)
            {
                result.VideoScreenSize = this.VideoScreenSizeControl.ToString();
            }

            if (this.Tag != null)
            {
                result.TagId = this.Tag.TagId.ToString();
            }

            if (this.GuestLibraryEndDate != null)
            {
                // Converted to UTC like the start and end times; FromMeta converts it back with
                // ToLocalTime.
                result.GuestLibraryExpireDate = TimeZone.CurrentTimeZone.ToUniversalTime(this.GuestLibraryEndDate.Value);
            }

            return result;
        }

        /// <summary>
        /// Builds a new appointment from server data. MeetingID must parse as a Guid and StartTime
        /// and EndTime must be non-null, or this throws. Enum fields use TryParse, and the
        /// participant matching OrganizerID becomes Organizer instead of joining Participants.
        /// </summary>
        public static Appointment FromMeta(MeetingMeta meta, IAPIService apiService, bool isTenantUserDirectoryEnabled = false, IEnumerable<Tag> tags = null)
        {
            var result = new Appointment() 
            {              
                MeetingId = new Guid(meta.MeetingID),
                MeetingTitle = meta.Title,
                MeetingObjective = meta.Description,
                MeetingType = RestApiHelper.ToMeetingType(meta.Type),
                StartTime = meta.StartTime.Value.ToLocalTime(),
                EndTime = meta.EndTime.Value.ToLocalTime(),
                GuestAutoJoin = meta.GuestAutoJoin,
                IsParticipantListDisplay = meta.participantsListDisplay,
                MeetingAccessCode = meta.MeetingAccessCode,
                VideoDisplayNumberForFacilitator = meta.VideoDisplayNumberForFacilitator,
                VideoDisplayNumberForParticipant = meta.VideoDisplayNumberForParticipant
            };

            ConferenceType conferenceType;
            // This TryParse overload is case-sensitive and also accepts numeric strings; a null,
            // empty or unknown name falls to the null branch.
            if (Enum.TryParse<ConferenceType>(meta.MultiMediaType, out conferenceType))
            {
                result.ConferenceType = conferenceType;
            }
            else
            {
                result.ConferenceType = null;
            }
            
            AppointmentStatusType status;
            // Unlike the other enums, a failed parse leaves Status at its default value rather
            // than null.
            if (Enum.TryParse<AppointmentStatusType>(meta.Status, out status))
            {
                result.Status = status;
            }
            
            if (meta.RoomID != null)
            {
                result.RoomID = new Guid(meta.RoomID);
            }
            
            if(meta.Files != null)
            {
                foreach (var file in meta.Files)
                {
                    result.Files.Add(FileBase.FromMeta(file, apiService));
                }
            }
            
            if (meta.Participants != null)
            {
                foreach (var participant in meta.Participants)
                {
                    // Compared case-insensitively; when any participant has a UserID,
                    // meta.OrganizerID must be non-null or ToLower throws.
                    if (!string.IsNullOrEmpty(participant.UserID) && participant.UserID.ToLower() == meta.OrganizerID.ToLower())
                    {
                        var organizer = Participant.FromMeta(participant, new Guid(apiService.UserID));
                        result.Organizer = organizer;
                    }
                    else
                    {
                        // The flag picks UserDirectoryFromMeta over FromMeta; both get the API
                        // service's UserID parsed as a Guid, which must therefore be a valid Guid
                        // string.
                        ParticipantBase p = isTenantUserDirectoryEnabled ? ParticipantBase.UserDirectoryFromMeta(participant, new Guid(apiService.UserID)) : ParticipantBase.FromMeta(participant, new Guid(apiService.UserID));
                        result.Participants.Add(p);
                    }
                }
            }
            
            if (meta.ReferenceFiles != null)
            {
                foreach (var file in meta.ReferenceFiles)
                {
                    result.ReferenceFiles.Add(FileBase.FromMeta(file, apiService));
                }
            }

            // When no participant matched the organizer, one is built from OrganizerID and the
            // organizer name fields, with no role set here.
            if (result.Organizer == null)
            {
                result.Organizer = new Participant(new User()
                {
                    ID = new Guid(meta.OrganizerID),
                    FirstName = meta.OrganizerFirstName,
                    LastName = meta.OrganizerLastName
                });
            }
            
            VideoConferenceActions conferenceJoinControl;
            if (Enum.TryParse<VideoConferenceActions>(meta.ConferenceJoinControl, out conferenceJoinControl))
            {
                result.ConferenceJoinControl = conferenceJoinControl;
            }
            else
            {
                result.ConferenceJoinControl = null;
            }
            
            VideoScreenSizeList videoScreenSize;
            if (Enum.TryParse<VideoScreenSizeList>(meta.VideoScreenSize, out videoScreenSize))
            {
                result.VideoScreenSizeControl = videoScreenSize;
            }
            else
            {
                result.VideoScreenSizeControl = null;
            }
            
            ChatControlAction chatControl;
            if (Enum.TryParse<ChatControlAction>(meta.ChatControl, out chatControl))
            {
                result.ChatControl = chatControl;
            }
            else
            {
                result.ChatControl = null;
            }

            result.ExcludedEmailList = meta.ExcludedEmailList;

            if (meta.TagId != null)
            {
                // The tag starts with only its id; when tags are given and one matches, the name
                // is wrapped, so a tag named Sales becomes "[Sales] " with a trailing space.
                result.Tag = new Tag { TagId = new Guid(meta.TagId) };
                if (tags != null)
                {
                    var tagName = tags.FirstOrDefault(t => t.TagId == result.Tag.TagId);
                    if (tagName != null)
                    {
                        result.Tag.TagName = string.Format("[{0}] ", tagName.TagName);
                    }
                }
            }

            if (meta.GuestLibraryExpireDate != null)
            {
                result.GuestLibraryEndDate = meta.GuestLibraryExpireDate.Value.ToLocalTime();
            }

            // maxMeetingParticipants
            if (meta.MaxMeetingParticipants != null)
            {
                // Read from the server; ToMeta does not send it back.
                result.MaxMeetingParticipants = meta.MaxMeetingParticipants;
            }

            return result;
        }

        /// <summary>
        /// Copies every listed value by reference, so after this call both appointments share the
        /// Files, Participants and ReferenceFiles collections, Organizer and Tag.
        /// SelfBookingParticipants, SendNotification and the booked-guest snapshot are left as they
        /// were.
        /// </summary>
        internal void UpdateValues(Appointment changed)
        {           
            this.MeetingId = changed.MeetingId;
            this.Organizer = changed.Organizer;
            this.MeetingTitle = changed.MeetingTitle;
            this.MeetingObjective = changed.MeetingObjective;
            this.MeetingType = changed.MeetingType;
            this.StartTime = changed.StartTime;
            this.EndTime = changed.EndTime;
            this.Status = changed.Status;
            this.Files = changed.Files;
            this.Participants = changed.Participants;
            this.ConferenceType = changed.ConferenceType;
            this.GuestAutoJoin = changed.GuestAutoJoin;
            this.ReferenceFiles = changed.ReferenceFiles;
            this.RoomID = changed.RoomID;
            this.IsParticipantListDisplay = changed.IsParticipantListDisplay;
            this.MeetingAccessCode = changed.MeetingAccessCode;
            this.ChatControl = changed.ChatControl;
            this.VideoScreenSizeControl = changed.VideoScreenSizeControl;
            this.ConferenceJoinControl = changed.ConferenceJoinControl;
            this.ExcludedEmailList = changed.ExcludedEmailList;
            this.Tag = changed.Tag;
            this.VideoDisplayNumberForFacilitator = changed.VideoDisplayNumberForFacilitator;
            this.VideoDisplayNumberForParticipant = changed.VideoDisplayNumberForParticipant;
            this.GuestLibraryEndDate = changed.GuestLibraryEndDate;
            this.MaxMeetingParticipants = changed.MaxMeetingParticipants;
        }
        
        
        /// <summary>
        /// Replaces the collection reference with changed's instead of adding items to the current
        /// one.
        /// </summary>
        internal void AddReferenceFiles(Appointment changed)
        {            
            this.ReferenceFiles = changed.ReferenceFiles;
        }
        
        /// <summary>
        /// On success the server's MeetingID is stored, which makes IsNew false, along with the
        /// ExcludedEmailList it returns; on failure the response's exception is thrown and
        /// MeetingId stays unchanged.
        /// </summary>
        public async Task Create(IAPIService apiService)
        {
            var response = await apiService.CreateMeeting(this.ToMeta(), false);
            if (!response.HasError)
            {
                this.MeetingId = new Guid(response.Result.MeetingID);
                this.ExcludedEmailList = response.Result.ExcludedEmailList;
            }
            else
            {
                throw response.Exception;
            }
            
        }

        public async Task Update(IAPIService apiService, Appointment changed)
        {
            // This appointment's meta goes first and changed's second; the returned
            // ExcludedEmailList is stored on this instance, not on changed.
            MeetingMeta newMeetingMeta = await apiService.PatchMeetingAsync(this.ToMeta(), changed.ToMeta(), null, false);
            this.ExcludedEmailList = newMeetingMeta.ExcludedEmailList;
        }

        /// <summary>
        /// MeetingId must already be set; the fetched meta is parsed by FromMeta and copied in
        /// through UpdateValues.
        /// </summary>
        public async Task LoadDetail(IAPIService apiService, bool isTenantUserDirectoryEnabled = false, IEnumerable<Tag> tags = null, bool includeEmailEmptyGuest = false)
        {
			var meta = await apiService.GetMeetingDetailsAsync(this.MeetingId.ToString(), includeEmailEmptyGuest);
            this.UpdateValues(Appointment.FromMeta(meta, apiService, isTenantUserDirectoryEnabled, tags));
        }
        
        // this method only add reference file and update to current appointment.
        // also this method update the changed value for Reference files.
        public async Task LoadReferenceFiles(IAPIService apiService, bool isTenantUserDirectoryEnabled = false)
        {
            // Fetches and parses the full meeting details but keeps only the reference files; tags
            // are not passed, since the tag name is not used.
            var meta = await apiService.GetMeetingDetailsAsync(this.MeetingId.ToString(), false);
            this.AddReferenceFiles(Appointment.FromMeta(meta, apiService, isTenantUserDirectoryEnabled));
        }

		public async Task<bool> Delete(IAPIService apiService)
		{
			// Asks for notification mails only when SendNotification is Yes.
			return await apiService.DeleteMeetingAsync(this.meetingId.ToString(), this.SendNotification == MailNotificationType.Yes);
		}

        /// <summary>
        /// Both lists are sorted with the same comparer before SequenceEqual, so order does not
        /// matter: [A, B] and [B, A] compare equal. The second check catches role changes on
        /// matched participants.
        /// </summary>
        public bool IsParticipantsEdited(Appointment originalAppointment)
        {
            return !this.Participants.OrderBy(p => p, participantEqualityComparer).SequenceEqual(originalAppointment.Participants.OrderBy(p => p, participantEqualityComparer), participantEqualityComparer) // added or deleted participants
                || this.IsParticipantsModifed(originalAppointment); // role type modified
        }

        public bool IsParticipantsEditedExcludingRole(Appointment originalAppointment)
        {
            // The same order-insensitive comparison, using the comparer that leaves out the role.
            return !this.Participants.OrderBy(p => p, participantEqualityComparerExcludingRole).SequenceEqual(originalAppointment.Participants.OrderBy(p => p, participantEqualityComparerExcludingRole), participantEqualityComparerExcludingRole); // added or deleted participants
        }

        public bool IsParticipantsModifed(Appointment originalAppointment)
        {
            // Pairs participants through IsIdentical and compares their MeetingRole.
            return this.Participants.AnyModified(originalAppointment.Participants,
                p => p,
                (p1, p2) => p1.IsIdentical(p2),
                (p1, p2) => p1.MeetingRole == p2.MeetingRole);
        }

        public bool IsGuestParticipantsNameModifed(Appointment originalAppointment)
        {
            // Only guest participants are compared; their User must be a Guest, or the casts in
            // the name comparison throw InvalidCastException.
            return this.Participants.Where(p => p is GuestParticipant).AnyModified(originalAppointment.Participants.Where(p => p is GuestParticipant),
                p => p,
                (p1, p2) => p1.IsIdentical(p2),
                (p1, p2) => ((Guest)p1.User).Name == ((Guest)p2.User).Name);
        }

        public bool AnyParticipantDeleted(Appointment originalAppointment)
        {
            // Participants are matched by ParticipantId.
            return this.Participants.AnyRemoved(originalAppointment.Participants, (p1, p2) => p1.ParticipantId == p2.ParticipantId);
        }

        /// <summary>
        /// Checks regular files and reference files, matching each by FileGuid.
        /// </summary>
        public bool AnyFileDeleted(Appointment originalAppointment)
        {
            // CM-CAND-011: Reference File - Add Reference Files abKey Error - IO02-014
            return this.Files.AnyRemoved(originalAppointment.Files, (f1, f2) => f1.FileGuid == f2.FileGuid) ||
                // CM-CAND-011: Reference File - Add Reference Files abKey Error - IO02-014
                this.ReferenceFiles.AnyRemoved(originalAppointment.ReferenceFiles, (rf1, rf2) => rf1.FileGuid == rf2.FileGuid);
        }

        /// <summary>
        /// Pairs files through IsIdentical and compares IsConfidential, for both files and
        /// reference files.
        /// </summary>
        public bool AnyFileModifiedConfidential(Appointment originalAppointment)
        {
            // CM-CAND-036: Recurrence Meeting Reference Files - Add IsConfidential Flag - create File List for Confidential branch - Used IO02-014
            return this.Files.AnyModified(originalAppointment.Files, f => f, (f1, f2) => f1.IsIdentical(f2), (f1, f2) => f1.IsConfidential == f2.IsConfidential) ||
                // CM-CAND-011: Reference File - Add Reference File abKey error - Add Referemce File for Confidential for branch - Used IO002-014
                this.ReferenceFiles.AnyModified(originalAppointment.ReferenceFiles, rf => rf, (rf1, rf2) => rf1.IsIdentical(rf2), (rf1, rf2) => rf1.IsConfidential == rf2.IsConfidential);
        }

        /// <summary>
        /// CM-CAND-042 :  Recurrence Meeting Reference Files - Add Share Flag - created file list for Share branch - IO02-009
        /// </summary>
        /// <param name="originalAppointment"></param>
        /// <returns></returns>
        public bool AnyFileModifiedShare(Appointment originalAppointment)
        {
            // Checks only regular files; reference files have no share comparison here.
            return this.Files.AnyModified(originalAppointment.Files, f => f, (f1, f2) => f1.IsIdentical(f2), (f1, f2) => f1.ShareEnabled == f2.ShareEnabled);
        }

        /// <summary>
		/// Compare itself and original appointment.
        /// </summary>
        /// <returns>true if changed</returns>
        public bool IsEdited(Appointment originalAppointment)
        {
			// Short-circuits from left to right, so later checks are not run once an earlier one
			// reports a change.
			return this.IsScheduleEditedForOngoingMeeting(originalAppointment) 
				|| this.IsScheduleEdited(originalAppointment) 
				|| this.IsParticipantsEdited(originalAppointment)
				|| this.IsFilesEdited(originalAppointment)
                // THIRTEEN-787 send updated list if guest list changes only from booking condition from UI changes when not scheduled
                || this.IsSelfBookingParticipantsEdited(originalAppointment);
		}

		public bool IsFilesEdited(Appointment originalAppointment)
		{
			// SequenceEqual here is order-sensitive, unlike the participant checks, so the same
			// files in a new order count as edited. fileEqualityComparer also compares
			// IsConfidential, so a confidential toggle is caught by the SequenceEqual calls too.
			return !this.Files.SequenceEqual(originalAppointment.Files, fileEqualityComparer) // added or removed
				|| this.AnyFileModifiedConfidential(originalAppointment) //Modified Confidential
				|| this.AnyFileModifiedShare(originalAppointment) //Modified Share flag
				|| !this.ReferenceFiles.SequenceEqual(originalAppointment.ReferenceFiles, fileEqualityComparer); // added or removed reference files
		}

        /// <summary>
        /// Compare scheduled date, time and schedule type(Formal/Informal) 
        /// </summary>
        /// <param name="originalAppointment"></param>
        /// <returns></returns>
		public bool IsScheduleEdited(Appointment originalAppointment)
		{
			// Compares the meeting settings, not the times, which IsDateChanged checks; for the
			// nullable values, null against any value counts as a change.
			return originalAppointment.IsFormalMeeting != this.IsFormalMeeting
                || originalAppointment.ConferenceType != this.ConferenceType
                || originalAppointment.GuestAutoJoin != this.GuestAutoJoin
                || originalAppointment.IsParticipantListDisplay != this.IsParticipantListDisplay
                || originalAppointment.ChatControl != this.ChatControl
                || originalAppointment.VideoScreenSizeControl != this.VideoScreenSizeControl
                || originalAppointment.ConferenceJoinControl != this.ConferenceJoinControl
				|| IsTagChanged(originalAppointment)
                || originalAppointment.VideoDisplayNumberForFacilitator != this.VideoDisplayNumberForFacilitator
                || originalAppointment.VideoDisplayNumberForParticipant != this.VideoDisplayNumberForParticipant
                || originalAppointment.GuestLibraryEndDate != this.GuestLibraryEndDate;
		}

        /// <summary>
        /// Compare title, objectives, date, and time when ongoing only.
        /// </summary>
        /// <param name="originalAppointment"></param>
        /// <returns></returns>
        public bool IsScheduleEditedForOngoingMeeting(Appointment originalAppointment)
        {
            // Title, times, objective and the formal flag.
            return originalAppointment.MeetingTitle != this.MeetingTitle
                || this.IsDateChanged(originalAppointment)
                || originalAppointment.MeetingObjective != this.MeetingObjective
                || originalAppointment.IsFormalMeeting != this.IsFormalMeeting;
        }

		public bool IsDateChanged(Appointment originalAppointment)
		{
			// A change to either bound counts, for example moving only the end from 11:00 to
			// 11:30.
			return this.StartTime != originalAppointment.StartTime || this.EndTime != originalAppointment.EndTime;
		}

        /// <summary>
        /// Reverts just title, start and end from the original; the other fields keep their edited
        /// values.
        /// </summary>
        public void RestoreVisibleFields(Appointment originalAppointment)
        {
            this.MeetingTitle = originalAppointment.meetingTitle;
            this.StartTime = originalAppointment.StartTime;
            this.EndTime = originalAppointment.EndTime;
        }

        /// <summary>
        /// Returns the placeholder text when no file has that id.
        /// </summary>
        public string GetAddingFileName(Guid fileId)
        {
            var file = this.Files.FirstOrDefault(f => f.FileGuid == fileId);
            return file == null ? "Unknown FileName" : file.FileName;
        }

        public string GetAddingReferenceFileName(Guid refFileId)
        {
            var file = this.ReferenceFiles.FirstOrDefault(rf => rf.FileGuid == refFileId);
            return file == null ? "Unknown FileName" : file.FileName;
        }

        /// <summary>
        /// A listed participant decides by its MeetingRole; only when the user is not in
        /// Participants does the organizer's id decide, so a listed organizer with another role is
        /// not a facilitator here.
        /// </summary>
        public bool IsFacilitator(Guid userId)
        {
            ParticipantBase participant = (this.Participants.FirstOrDefault(p => p.User != null && p.User.ID == userId));

            if (participant != null)
            {
                return participant.MeetingRole == MeetingRoleType.Facilitator;
            }
            else
            {
                return this.Organizer.User.ID == userId;
            }
        }

        public bool IsFacilitator(string email)
        {
            // Participant emails are compared ignoring case, but the organizer fallback compares
            // email with exact case.
            ParticipantBase participant = (this.Participants.FirstOrDefault(p => p.User != null && p.User.Email.ToLower() == email.ToLower()));

            if (participant != null)
            {
                return participant.MeetingRole == MeetingRoleType.Facilitator;
            }
            else
            {
                return this.Organizer.User.Email == email;
            }
        }

        // Get "Special Contents List View Define File"
        public FileBase SpecialContentsViewDefFile
        {
            // Returns null when no reference file has that name.
            get
            {
                return this.referenceFiles.FirstOrDefault(f => f.FileName.Equals(SPECIAL_CONTENTS_VIEW_DEFINATION_FILE_NAME, StringComparison.InvariantCultureIgnoreCase));
            }
        }

        /// <summary>
        /// No tag on either side is unchanged and a tag on only one side is a change; with tags on
        /// both sides only TagId is compared, so a differing TagName alone is not a change.
        /// </summary>
        public bool IsTagChanged(Appointment originalAppointment)
        {
            var result = false;
            if(originalAppointment.Tag == null && this.Tag != null)
            {
                return true;
            }
            else if (originalAppointment.Tag != null && this.Tag == null)
            {
                return true;
            }
            else if(originalAppointment.Tag != null && this.Tag != null)
            {
                result = this.Tag.TagId != originalAppointment.Tag.TagId;
            }
            return result;
        }

        // CM-CAND-037 : Recurrence Meeting Guest Booking - Add Update SelfBookingParticipants IO02-005
        public bool IsSelfBookingParticipantsEdited(Appointment originalAppointment)
        {
            // Order-insensitive, like IsParticipantsEdited, using the same comparer.
            return !this.SelfBookingParticipants.OrderBy(p => p, participantEqualityComparer).SequenceEqual(originalAppointment.SelfBookingParticipants.OrderBy(p => p, participantEqualityComparer), participantEqualityComparer);
        }

        // CM-CAND-037 : Recurrence Meeting Guest Booking - Add Select function SelfBookingParticipants IO02-005
        internal void CreateSelfBookingParticipants(List<SelfBookingParticipantMeta> selfBookingParticipantMetaList)
        {
            // The snapshot is taken only while empty, so later calls keep the list from the first
            // call, which still holds the booked guests before RemoveBookedGuestInParticipantsList
            // removes them.
            if (this.participantListBeforeBookedGuestRemoved.Count == 0)
            {
                this.participantListBeforeBookedGuestRemoved = this.Participants.ToList();
            }

            // Cleared before the empty check, so an empty meta list leaves SelfBookingParticipants
            // empty.
            this.SelfBookingParticipants.Clear();

            if (selfBookingParticipantMetaList.Count == 0)
            {
                return;
            }
            
            List<ParticipantBase> participants = this.participantListBeforeBookedGuestRemoved.Where(p => p is GuestParticipant).Select(g => g as GuestParticipant).ToList<ParticipantBase>();
            foreach (SelfBookingParticipantMeta meta in selfBookingParticipantMetaList)
            {
                string accessCode = null;
                // Status is matched to the Booked name ignoring case; only booked entries look up
                // an access code, from the snapshot guest with the same id, compared ignoring
                // case.
                if (meta.Status.ToLower().Equals(SelfBookingStatusResponse.Booked.ToString().ToLower()))
                {
                    ParticipantBase participant = participants.FirstOrDefault(g => (g as GuestParticipant).Guest.GuestId.ToString().ToLower().Equals(meta.UserId.ToLower()));
                    if (participant != null)
                    {
                        accessCode = (participant as GuestParticipant).AccessCode;
                    }
                }
                // Entries that are not booked, or whose guest is not in the snapshot, get a null
                // access code.
                this.SelfBookingParticipants.Add(SelfBookingParticipant.FromMeta(meta, accessCode));
            }
        }

        /// <summary>
        /// Does nothing unless at least one entry is Booked; once one is, every guest whose GuestId
        /// matches any self-booking entry is removed, whatever that entry's status.
        /// </summary>
        internal void RemoveBookedGuestInParticipantsList()
        {
            if (this.SelfBookingParticipants.Count == 0)
            {
                return;
            }

            if (!this.SelfBookingParticipants.Any(sbp => (sbp as SelfBookingParticipant).SelfBookingUser.SelfBookingStatus.Equals(SelfBookingStatus.Booked)))
            {
                return;
            }

            var guestParticipants = this.Participants.Where(p => p is GuestParticipant).Select(g => g as GuestParticipant).ToList();
            List<GuestParticipant> removeGuests = guestParticipants
                .Where(g => this.SelfBookingParticipants.Any(s => (s as SelfBookingParticipant).SelfBookingUser.ID.Equals(g.Guest.GuestId)))
                .ToList();
            
            // Removes from a separate list so Participants is not changed while it is enumerated;
            // each Remove raises its own CollectionChanged.
            foreach (var guest in removeGuests)
            {
                this.Participants.Remove(guest);
            }
        }

        public List<ParticipantBase> GetBookedSelfBookingParticipants()
		{
            // Filters by SelfBookingUser.SelfBookingStatus; ToMeta uses the result to find the
            // guests to restore.
            return this.SelfBookingParticipants.Where(sbp => (sbp as SelfBookingParticipant).SelfBookingUser.SelfBookingStatus.Equals(SelfBookingStatus.Booked)).ToList();
		}

        /// <summary>
        /// Disposing the appointment disposes its upload files through DisposeUploadFile.
        /// </summary>
        protected override void OnDispose()
        {
            this.DisposeUploadFile();
        }

		public void DisposeUploadFile() 
		{ 
			// Only UploadFile items are disposed; they stay in Files, and ReferenceFiles is not
			// touched.
			foreach (var file in this.Files)
			{
				if (file is UploadFile)
				{
					file.Dispose();
				}
			}
		}

        /// <summary>
        /// CM-CAND-028: Compare Participants - equal scope participants change IO01-011
        /// </summary>
        private static ParticipantBase.EqualityComparer participantEqualityComparer = new ParticipantBase.EqualityComparer();
        
        /// <summary>
        /// CM-CAND-028: Compare Participants - Comparative targets excluding role type IO01-011
        /// </summary>
        private static ParticipantBase.EqualityComparerExcludingRole participantEqualityComparerExcludingRole = new ParticipantBase.EqualityComparerExcludingRole();

		/// <summary>
		/// Files are equal when both FileGuid and IsConfidential match, so the same file with a
		/// different confidential flag counts as another file.
		/// </summary>
		private class FileEqualityComparer : IEqualityComparer<FileBase>
		{
            // CM-CAND-036 : Recurrence Meeting Reference Files - Add IsConfidential Flag - Add to Object for IsConfidental
			public bool Equals(FileBase f1, FileBase f2)
			{
				return f1.FileGuid == f2.FileGuid && f1.IsConfidential == f2.IsConfidential;
			}

			public int GetHashCode(FileBase file)
			{
				// The hash uses the same two fields as Equals; a bool hashes to 1 or 0, so a true
				// flag flips the lowest bit of the Guid hash.
				return file.FileGuid.GetHashCode() ^ file.IsConfidential.GetHashCode();
			}
		}

		/// <summary>
		/// One stateless instance is shared by all IsFilesEdited calls.
		/// </summary>
		private static FileEqualityComparer fileEqualityComparer = new FileEqualityComparer();
    }
}
