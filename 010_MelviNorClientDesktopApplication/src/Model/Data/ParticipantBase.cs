/*
 * Models one meeting participant for the desktop client as an observable object whose property
 * setters raise change notifications, some only when the value changes and some on every
 * assignment. Presence is derived: setting JoinedAt or LeftAt recomputes IsPresent. Turning
 * photoshoot on or off adds or removes a placeholder Android entry in ClientLists. Clearing
 * PhotoshootButtonIsEnable starts a three-minute timer whose expiry re-enables the button and
 * raises a failure flag for whichever capture is still running. Static factories choose the
 * concrete subclass from the user's runtime type or the meta's UserType text, and two nested
 * comparers define identity with or without the meeting role.
 */
using ProtoBuf.Message;
using System;
using System.Linq;
using System.Timers;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;
using MelviNor.Client.Utilities;
using Strings=MelviNor.Client.Desktop.Application.Resources.Strings;


namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// Describes one client device of the participant; the placeholder built by EnablePhotoshoot
    /// sets only MachineName and EnablePhotoshoot and leaves the other members at their defaults.
    /// </summary>
    public class ParticipantClientInfo
    {
        public Guid ClientID { get; set; }
        public bool EnableDesktopCapture { get; set; }
        public string MachineName { get; set; }
        public bool EnablePhotoshoot { get; set; }
    }

    /// <summary>
    /// Pairs a channel direction with an on/off flag; the type is fixed by the constructor because
    /// its setter is private, while Status can change afterwards.
    /// </summary>
    public class MediaChannelStatus
    {
        public enum MediaChannelType
        {
            AudioIn,
            AudioOut,
            VideoIn,
            VideoOut
        }
        public MediaChannelType ChannelType { get; private set; }
        public bool Status { get; set; }

        public MediaChannelStatus(MediaChannelType type, bool status)
        {
            ChannelType = type;
            Status = status;
        }
    }

    /// <summary>
    /// Identity comes from IdentifiableModelBase, whose IsIdentical and Identifier the nested
    /// comparers use.
    /// </summary>
    public abstract class ParticipantBase : IdentifiableModelBase<object>
    {
        #region fields

        private Guid participantId;

        /// <summary>
        /// to distinguish the priority to show the camera video
        /// - smaller value have higher priority
        /// - default to 10000 (lowest priority)
        /// </summary>
        private int showCameraPriority = 10000;
        /// <summary>
        /// Starts as an ordinary participant, so IsFacilitator is false until a role is assigned.
        /// </summary>
        private MeetingRoleType meetingRole = MeetingRoleType.Participant;
        private bool isCurrentUser;

        private bool isDirectNominatedPresenter;

        private bool isRaiseHandPresenter;

        private bool isRaisingHand;

        private DateTime? joinedAt;

        private DateTime? leftAt;

        private bool isPresent;

        private bool isVoicemeetingPresent;

        private bool isVoicemeetingTalking;

        private UserBase user;

        private bool isSelected;

        private bool joinVideoMeeting;

        private bool cameraOn;

        private bool micOn;

        private bool enablePhotoshoot = false;

        private bool enableDesktopCapture = false;

        private bool showPhotoshootFailedMessage = false;

        private bool photoshootButtonIsEnable = true;

        /// <summary>
        /// A System.Timers.Timer with AutoReset left on, so PhotoshootTimer_Elapsed stops it to
        /// fire only once; 180000 ms is 3 minutes, and without a SynchronizingObject the handler
        /// runs on a thread-pool thread.
        /// </summary>
        Timer PhotoshootTimer = new Timer(180000); //3 minutes

        private ParticipantRules participantRules = new ParticipantRules() ;

        private bool isSelfRaisingHand = false;

        private bool isPhotoShooting = false;

        private bool isRemoteDesktopCapturing = false;

        private bool isShowFailedRemoteDesktopCapture = false;

        private Guid accessToken;

        /// <summary>
        /// Holds the client entries as received; its setter copies them into clientLists.
        /// </summary>
        private InterObservable<ParticipantClientInfo> participantClientInfo = new InterObservable<ParticipantClientInfo>();

        /// <summary>
        /// Merged list of clients, combining received entries with the placeholder Android entry
        /// managed by EnablePhotoshoot.
        /// </summary>
        private InterObservable<ParticipantClientInfo> clientLists = new InterObservable<ParticipantClientInfo>();
        #endregion

        #region Properties
        public Guid ParticipantId
        {
            get => participantId;
            set
            {
                if (participantId != value)
                {
                    participantId = value;
                    OnPropertyChanged(() => ParticipantId);
                }
            }
        }

        public int ShowCameraPriority
        {
            get => showCameraPriority;
            // No change check here, so every assignment raises a notification, even one that
            // repeats the stored value.
            set
            {
                showCameraPriority = value;
                OnPropertyChanged(() => ShowCameraPriority);
            }
        }

        public MeetingRoleType MeetingRole
        {
            get => meetingRole;
            set
            {
                if (meetingRole != value)
                {
                    meetingRole = value;
                    OnPropertyChanged(() => MeetingRole);
                    // IsFacilitator is computed from MeetingRole and has no setter of its own, so
                    // it is announced here; without this, bindings to it would keep the old value.
                    OnPropertyChanged(() => IsFacilitator);
                }
            }
        }

        public bool IsFacilitator => MeetingRole == MeetingRoleType.Facilitator;

        public bool IsCurrentUser
        {
            get => isCurrentUser;
            set
            {
                if (isCurrentUser != value)
                {
                    isCurrentUser = value;
                    OnPropertyChanged(() => IsCurrentUser);
                }
            }
        }

        /// <summary>
        /// allowed to present the presentation currently.
        /// but once someone else has started presenting, this property will be reset.
        /// </summary>
        public bool IsDirectNominatedPresenter
        {
            get => isDirectNominatedPresenter;
            set
            {
                if (isDirectNominatedPresenter != value)
                {
                    isDirectNominatedPresenter = value;
                    OnPropertyChanged(() => IsDirectNominatedPresenter);
                }
            }
        }

        /// <summary>
        /// allowed to present the presentation, when raise hand is enabled, from the moment he presented the presentation.
        /// </summary>
        public bool IsRaiseHandPresenter
        {
            get => isRaiseHandPresenter;
            set
            {
                if (isRaiseHandPresenter != value)
                {
                    isRaiseHandPresenter = value;
                    OnPropertyChanged(() => IsRaiseHandPresenter);
                }
            }
        }

        /// <summary>
        /// with raise hand enabled, this means he is now having a raised hand.
        /// </summary>
        public bool IsRaisingHand
        {
            get => isRaisingHand;
            set
            {
                if (isRaisingHand != value)
                {
                    isRaisingHand = value;
                    OnPropertyChanged(() => IsRaisingHand);
                }
            }
        }

        public DateTime? JoinedAt
        {
            get => joinedAt;
            set
            {
                if (joinedAt != value)
                {
                    joinedAt = value;
                    OnPropertyChanged(() => JoinedAt);

                    // Presence is true only when a join time exists and no leave time does:
                    // setting JoinedAt while LeftAt is null gives true, and a later LeftAt turns
                    // it back to false.
                    IsPresent = JoinedAt != null && LeftAt == null;
                }
            }
        }

        public DateTime? LeftAt
        {
            get => leftAt;
            set
            {
                if (leftAt != value)
                {
                    leftAt = value;
                    OnPropertyChanged(() => LeftAt);

                    // Same rule as in JoinedAt, so the result does not depend on which of the two
                    // times is assigned first; a rejoin counts as present only after LeftAt is
                    // cleared again.
                    IsPresent = JoinedAt != null && LeftAt == null;
                }
            }
        }

        /// <summary>
        /// Can also be assigned directly, but the next change to JoinedAt or LeftAt overwrites it
        /// with the derived value.
        /// </summary>
        public bool IsPresent
        {
            get => isPresent;
            set
            {
                if (isPresent != value)
                {
                    isPresent = value;
                    OnPropertyChanged(() => IsPresent);
                }
            }
        }

        public bool IsVoicemeetingPresent
        {
            get => isVoicemeetingPresent;
            set
            {
                if (isVoicemeetingPresent != value)
                {
                    isVoicemeetingPresent = value;
                    OnPropertyChanged(() => IsVoicemeetingPresent);
                }
            }
        }

        public bool IsVoicemeetingTalking
        {
            get => isVoicemeetingTalking;
            set
            {
                if (isVoicemeetingTalking != value)
                {
                    isVoicemeetingTalking = value;
                    OnPropertyChanged(() => IsVoicemeetingTalking);
                }
            }
        }

        public UserBase User
        {
            get => user;
            set { if (user != value) { user = value; OnPropertyChanged(() => User); } }
        }

        public bool IsSelected
        {
            get => isSelected;
            set { if (isSelected != value) { isSelected = value; OnPropertyChanged(() => IsSelected); } }
        }

        public bool JoinVideoMeeting
        {
            get => joinVideoMeeting;
            set
            {
                // JoinVideoMeeting, CameraOn and MicOn notify on every assignment without
                // comparing to the old value.
                joinVideoMeeting = value;
                OnPropertyChanged(() => JoinVideoMeeting);
            }
        }

        public bool CameraOn
        {
            get => cameraOn;
            set
            {
                cameraOn = value;
                OnPropertyChanged(() => CameraOn);
            }
        }

        public bool MicOn
        {
            get => micOn;
            set
            {
                micOn = value;
                OnPropertyChanged(() => MicOn);
            }
        }

        public bool EnablePhotoshoot 
        { 
            get => enablePhotoshoot; 
            set 
            {
                if(enablePhotoshoot != value)
                {
                    enablePhotoshoot = value;
                    OnPropertyChanged(() => EnablePhotoshoot);
                }
                // This part runs even when the value did not change, so each assignment re-applies
                // the placeholder; the Any check keeps the add path from inserting a second one.
                if (enablePhotoshoot)
                {
                    // The placeholder is recognised only by its MachineName matching the localized
                    // resource string, so any entry with that name counts as the placeholder.
                    if (!ClientLists.Any(cl => cl.MachineName.Equals(Strings.DesktopCapture_OngoingMeeting_Android)))
                    {
                        ClientLists.Add(new ParticipantClientInfo { MachineName = Strings.DesktopCapture_OngoingMeeting_Android, EnablePhotoshoot = enablePhotoshoot }); //here add a virtual Android device
                    }
                }
                if (!enablePhotoshoot)
                {
                    // FirstOrDefault removes just one matching entry; the add path never inserts a
                    // second, so no other placeholder is left behind from it.
                    var client = ClientLists.FirstOrDefault(c => c.MachineName.Equals(Strings.DesktopCapture_OngoingMeeting_Android)); //if android device not enable depthimage, remove the virtual Android device in clinetList
                    if(client!=null)
                    {
                        ClientLists.Remove(client);
                    }
                }
            }
        }

        public bool PhotoshootButtonIsEnable
        {
            get => photoshootButtonIsEnable;
            set
            {
                // No change check: each false assignment restarts the timer and subscribes the
                // handler once more, and each true assignment stops it and removes one
                // subscription.
                photoshootButtonIsEnable = value;
                OnPropertyChanged(() => PhotoshootButtonIsEnable);
                if (photoshootButtonIsEnable) //Photo shoot period not over yet, the timer has expired, stop the timer.
                {
                    // True means the button is usable again, either because the shoot finished
                    // before the three minutes or because the timer handler reset it.
                    PhotoshootTimer.Stop();
                    PhotoshootTimer.Elapsed -= PhotoshootTimer_Elapsed;
                }
                else
                {  //begin photo shoot, start the timer.
                    // Starting a stopped timer begins a fresh full 180000 ms interval.
                    PhotoshootTimer.Start();
                    PhotoshootTimer.Elapsed += PhotoshootTimer_Elapsed;
                }
            }
        }

        public bool EnableDesktopCapture 
        {
            get => enableDesktopCapture;
            set => SetProperty(ref enableDesktopCapture, value, () => EnableDesktopCapture);
        }

        /// <summary>
        /// Runs when three minutes pass with the button still disabled; it re-enables the button
        /// and reports a timeout for at most one capture, checking photoshoot before remote desktop
        /// capture.
        /// </summary>
        private void PhotoshootTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            PhotoshootTimer.Stop();
            // This setter already stops the timer and removes the handler, so the removal on the
            // next line finds nothing, which is a no-op for delegates.
            PhotoshootButtonIsEnable = true;
            PhotoshootTimer.Elapsed -= PhotoshootTimer_Elapsed;
            // If neither capture is in progress, the expiry only re-enables the button and shows
            // no message.
            if(IsPhotoShooting == true)
            {
                ShowPhotoshootFailedMessage = true;
                Console.WriteLine("☆Show photo shoot failed message");
            }
            else if(IsRemoteDesktopCapturing == true)
            {
                IsShowFailedRemoteDesktopCapture = true;
                Console.WriteLine("☆Show Remote Desktop Capture failed message");
            }
            
        }

        public bool ShowPhotoshootFailedMessage 
        {
            get => showPhotoshootFailedMessage;
            set
            {
                // Notifies on every assignment, so setting true again raises another notification.
                showPhotoshootFailedMessage = value;
                OnPropertyChanged(() => ShowPhotoshootFailedMessage);
            }
        }

        public ParticipantRules ParticipantRules
        {
            get => participantRules;
            set
            {
                // Replaces the whole rules object and notifies on every assignment; the old
                // instance is not updated.
                participantRules = value;
                OnPropertyChanged(() => ParticipantRules);                
            }
        }

        public bool IsSelfRaisingHand
        {
            get => isSelfRaisingHand;
            set => SetProperty(ref isSelfRaisingHand, value, () => IsSelfRaisingHand);
        }

        public InterObservable<ParticipantClientInfo> ParticipantClientInfo
        {
            get => participantClientInfo;
            set
            {
                // The merge below runs only when SetProperty reports the assignment as a change.
                if(SetProperty(ref participantClientInfo, value, () => ParticipantClientInfo))
                {
                    // Entries are appended without removing existing ones or checking for
                    // duplicates, so assigning a collection with the same entries again adds them
                    // twice; ClearClientList empties both lists.
                    foreach (var item in participantClientInfo)
                    {
                        ClientLists.Add(item);
                    }
                }
            }
        }
        public InterObservable<ParticipantClientInfo> ClientLists
        {
            get => clientLists;
            set => SetProperty(ref clientLists, value, () => ClientLists);
        }
        

        public bool IsPhotoShooting
        {
            get => isPhotoShooting;
            set => SetProperty(ref isPhotoShooting, value, () => IsPhotoShooting);
        }

        public bool IsRemoteDesktopCapturing
        {
            get => isRemoteDesktopCapturing;
            set => SetProperty(ref isRemoteDesktopCapturing, value, () => IsRemoteDesktopCapturing);
        }

        public bool IsShowFailedRemoteDesktopCapture
        {
            get => isShowFailedRemoteDesktopCapture;
            set => SetProperty(ref isShowFailedRemoteDesktopCapture, value, () => IsShowFailedRemoteDesktopCapture);
        }

        public Guid AccessToken
        {
            get => accessToken;
            set => SetProperty(ref accessToken, value, () => AccessToken);
        }

        private bool isTVMediaChannelStatusOK = true;
        public bool IsTVMediaChannelStatusOK
        {
            get => isTVMediaChannelStatusOK;
            // Only subclasses can change this flag; it starts as true.
            protected set => SetProperty(ref isTVMediaChannelStatusOK, value, () => IsTVMediaChannelStatusOK);
        }
        #endregion

        #region method
        public abstract ParticipantMeta ToMeta();

        /// <summary>
        /// Chooses the subclass from the runtime type of the user; a null user matches none of the
        /// patterns and also ends in ArgumentException.
        /// </summary>
        public static ParticipantBase Create(UserBase user)
        {
            if (user is User u)
            {
                return new Participant(u);
            }
            else if (user is Guest g)
            {
                return new GuestParticipant(g);
            }
            else if (user is UserDirectoryMember udm)
            {
                return new UserDirectoryParticipant(udm);
            }
            else
            {
                throw new ArgumentException();
            }
        }

        protected ParticipantBase(UserBase user)
        {
            // Goes through the property setter, so a non-null user raises a User notification
            // during construction.
            this.User = user;
        }

        /// <summary>
        /// Enum.TryParse is case-sensitive here and also accepts numeric text; only User and Guest
        /// are mapped, so any other parsed value or unparsable text reaches the throw.
        /// </summary>
        public static ParticipantBase FromMeta(ParticipantMeta meta, Guid currentUserId)
        {
            if (Enum.TryParse(meta.UserType, out UserType userType))
            {
                switch (userType)
                {
                    case UserType.User:
                        return Participant.FromMeta(meta, currentUserId);
                    case UserType.Guest:
                        return GuestParticipant.FromMeta(meta);
                }
            }
            // The single-string ArgumentException constructor takes a message, so the message is
            // the text UserType.
            throw new ArgumentException(nameof(meta.UserType));
        }

        /// <summary>
        /// Accepts only the User type and builds a UserDirectoryParticipant; any other value, or
        /// text that fails to parse, throws.
        /// </summary>
        public static ParticipantBase UserDirectoryFromMeta(ParticipantMeta meta, Guid currentUserId)
        {
            if (Enum.TryParse(meta.UserType, out UserType userType) && userType == UserType.User)
            {
                return UserDirectoryParticipant.FromMeta(meta, currentUserId,true);
            }
            throw new ArgumentException(nameof(meta.UserType));
        }

        /// <summary>
        /// MemberwiseClone is shallow, so the clone shares PhotoshootTimer, ParticipantRules and
        /// both client lists with the original; only User is copied through its own Clone, and a
        /// null User makes this throw.
        /// </summary>
        public object Clone()
        {
            var result = (ParticipantBase)MemberwiseClone();
            result.User = (UserBase)User.Clone();
            return result;
        }

        public void ClearClientList()
        {
            // Also removes the placeholder Android entry; assigning EnablePhotoshoot true again
            // re-adds it because that setter re-applies on every assignment.
            this.ParticipantClientInfo.Clear();
            this.ClientLists.Clear();
        }

        #endregion
        #region type
        /// <summary>
        /// Equality needs the same identity and the same role; the hash combines the same two
        /// inputs with XOR, and Compare ignores the role.
        /// </summary>
        public class EqualityComparer : System.Collections.Generic.IEqualityComparer<ParticipantBase>, System.Collections.Generic.IComparer<ParticipantBase>
        {
            #region IEqualityComparer<ParticipantBase> Members

            public bool Equals(ParticipantBase p1, ParticipantBase p2)
            {
                return p1.IsIdentical(p2) && p1.MeetingRole == p2.MeetingRole;
                // not checking p1.participant.IsPresent == p2.participant.IsPresent
            }
            public int GetHashCode(ParticipantBase participant)
            {
                return participant.Identifier.GetHashCode() ^ participant.MeetingRole.GetHashCode();
            }
            public int Compare(ParticipantBase x, ParticipantBase y)
            {
                // just compare the identifier
                return x.Identifier.GetHashCode().CompareTo(y.Identifier.GetHashCode());
            }
            #endregion
        }

        /// <summary>
        /// Treats two instances of the same participant as equal even when their roles differ;
        /// hashing and ordering use only the identifier.
        /// </summary>
        public class EqualityComparerExcludingRole : System.Collections.Generic.IEqualityComparer<ParticipantBase>, System.Collections.Generic.IComparer<ParticipantBase>
        {
            #region IEqualityComparer<ParticipantBase> Members

            public bool Equals(ParticipantBase p1, ParticipantBase p2)
            {
                return p1.IsIdentical(p2);
                // not checking p1.participant.IsPresent == p2.participant.IsPresent
            }
            public int GetHashCode(ParticipantBase participant)
            {
                return participant.Identifier.GetHashCode();
            }
            public int Compare(ParticipantBase x, ParticipantBase y)
            {
                // just compare the identifier
                return x.Identifier.GetHashCode().CompareTo(y.Identifier.GetHashCode());
            }
            #endregion
        }
        #endregion
    }
}
