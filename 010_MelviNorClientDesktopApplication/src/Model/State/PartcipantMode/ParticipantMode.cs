using System;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.Model.State.PartcipantMode
{
    /// <summary>
    /// What the local participant may do in the meeting, and how the presenter notifications
    /// change it. This base is the follower's behaviour: each notification updates the
    /// participants through the meeting model, and a notification aimed at the local participant
    /// moves the meeting model to the mode that follows from it.
    /// </summary>
    internal abstract class ParticipantMode : ModelBase
    {
        protected MeetingModel meetingModel;

        private string modelDisplayName;
        private bool isActivated;
        private bool isEnabled;
        private bool canSeeNotifications;
        private SubMode subMode;
        private ICommand syncCommand;
        private ICommand requestCommand;

        protected ParticipantMode(MeetingModel meeting)
        {
            this.meetingModel = meeting;
            this.subMode = new SyncMode(meeting);
        }

        public string ModelDisplayName
        {
            get { return this.modelDisplayName; }
            set { this.SetProperty(ref this.modelDisplayName, value); }
        }

        public bool IsActivated
        {
            get { return this.isActivated; }
            set { this.SetProperty(ref this.isActivated, value); }
        }

        public bool IsEnabled
        {
            get { return this.isEnabled; }
            set { this.SetProperty(ref this.isEnabled, value); }
        }

        public bool CanSeeNotifications
        {
            get { return this.canSeeNotifications; }
            set { this.SetProperty(ref this.canSeeNotifications, value); }
        }

        /// <summary>
        /// How the local view follows the presenter: synced, panned or independent.
        /// </summary>
        public SubMode SubMode
        {
            get { return this.subMode; }
            set { this.SetProperty(ref this.subMode, value); }
        }

        /// <summary>
        /// True when this client drives the navigation itself, so navigations from the server
        /// are not applied to its view: while the mode's presenter function is active.
        /// </summary>
        public virtual bool CanNavigate => this.IsActivated;

        public virtual bool IsIndependentMode => this.SubMode.IsIndependentMode;

        public virtual bool IsPannedSyncMode => this.SubMode.IsPannedSyncMode;

        public virtual ICommand SyncCommand
        {
            get
            {
                return this.syncCommand ?? (this.syncCommand = new RelayCommand(p => this.Sync(), p => true));
            }
        }

        /// <summary>
        /// The mode's own button (its ModelDisplayName): raise the hand, or present.
        /// </summary>
        public ICommand RequestCommand
        {
            get
            {
                return this.requestCommand ?? (this.requestCommand = new RelayCommand(p => this.Request(), p => this.IsEnabled));
            }
        }

        public virtual void UserOperate(bool isPan = false)
        {
            this.DebugLogger($"{this.GetType().Name}, UserOperate, isPan: {isPan}");
            this.SubMode.UserOperate(isPan);
        }

        public virtual void Sync() => this.SubMode.Sync();

        #region operate

        /// <summary>
        /// The request of the mode's own button: a participant asks to present by raising the
        /// hand.
        /// </summary>
        public virtual void Request()
        {
            this.meetingModel.RequestRaiseHand();
        }

        public virtual void ChangeMeetingStatus(MeetingStatusType meetingStatus)
        {
            if (meetingStatus == MeetingStatusType.Ended)
            {
                this.meetingModel.ChangeToEndMode();
            }
        }

        public virtual void RaiseHand(Guid targetParticipant, Guid? clientID = null)
        {
            this.meetingModel.RaiseHandParticipant(targetParticipant, clientID);
        }

        public virtual void CancelRaiseHand(Guid targetParticipant, Guid? clientID = null)
        {
            this.meetingModel.CancelRaiseHandParticipant(targetParticipant, clientID);
        }

        /// <summary>
        /// The approved participant presents; when that is the local participant it takes the
        /// presenter's mode.
        /// </summary>
        public virtual void ApprovedRaiseHand(Guid targetParticipant, Guid? clientID = null)
        {
            this.meetingModel.ApproveRaiseHandPresenter(targetParticipant, clientID);
            if (this.IsSelfParticipant(targetParticipant, clientID))
            {
                this.meetingModel.ChangeToPresenterMode();
            }
        }

        public virtual void DirectNominate(Guid targetParticipant, Guid? fileId, Guid? clientID = null)
        {
            this.meetingModel.DirectNominatePresenter(targetParticipant, clientID);
            if (this.IsSelfParticipant(targetParticipant, clientID))
            {
                this.meetingModel.ChangeToNormalMode();
            }
        }

        /// <summary>
        /// The raise-hand presenter is done; presenting returns to the nominated presenter, so
        /// the mode is worked out again.
        /// </summary>
        public virtual void FinishRaiseHandPresenting(Guid targetParticipant, Guid? clientID = null)
        {
            this.meetingModel.FinishRaiseHandPresenter(targetParticipant, clientID);
            this.meetingModel.ChangeToNormalMode();
        }

        /// <summary>
        /// Only the nominated presenter steps back, and only its own mode changes.
        /// </summary>
        public virtual void StepBackAsPresenter(Guid targetParticipant, Guid? clientID = null)
        {
        }

        #endregion operate

        #region rights

        public virtual bool CanAddContent => this.meetingModel.Self.MeetingRole == MeetingRoleType.Facilitator;

        public virtual bool CanUploadFiles => this.meetingModel.Self.MeetingRole == MeetingRoleType.Facilitator;

        public virtual bool CanDirectNominate => this.meetingModel.Self.MeetingRole == MeetingRoleType.Facilitator;

        public virtual bool CanMuteAll => this.meetingModel.Self.MeetingRole == MeetingRoleType.Facilitator;

        public virtual bool CanEnableLegacyGateway => this.meetingModel.Self.MeetingRole == MeetingRoleType.Facilitator;

        public virtual bool CanUpdatePageItems => this.meetingModel.CollabMode;

        public virtual bool CanLaserPointer => this.meetingModel.CollabMode;

        public virtual bool CanCreateWBPage => this.meetingModel.CollabMode;

        public virtual bool CanDeleteWBPage => this.meetingModel.CollabMode;

        public virtual bool CanSwichCollabo => false;

        /// <summary>
        /// In a seminar only the facilitators and the presenter work with the contents.
        /// </summary>
        public virtual bool CanOperateContentInSeminarMode =>
            this.meetingModel.Self.IsFacilitator || this.meetingModel.GetPresenterParticipantId() == this.meetingModel.Self.ParticipantId;

        #endregion rights

        /// <summary>
        /// Shows the presenter's function of this mode as presenting or as ready to present. A
        /// presenter who takes presenting back asks the server to end the turn of the raise-hand
        /// presenter who has it.
        /// </summary>
        protected void UpdatePresenterFunctionRequest(bool isPresenting)
        {
            this.IsActivated = isPresenting;
            this.ModelDisplayName = isPresenting ? Resources.Strings.Menu_PresenterPresenting : Resources.Strings.Menu_PresenterPresent;

            var presenterId = this.meetingModel.GetPresenterParticipantId();
            if (isPresenting && presenterId != Guid.Empty && presenterId != this.meetingModel.Self.ParticipantId)
            {
                this.meetingModel.RequestFinishRaiseHand(presenterId);
            }
        }

        /// <summary>
        /// The notification is about this client: the local participant, and with several
        /// clients of one user, this client's id.
        /// </summary>
        protected bool IsSelfParticipant(Guid targetParticipant, Guid? clientID)
        {
            if (this.meetingModel.Self == null || this.meetingModel.Self.ParticipantId != targetParticipant)
            {
                return false;
            }

            return clientID == null || this.meetingModel.MultipleJoinClientID == null || clientID == this.meetingModel.MultipleJoinClientID;
        }

        protected void DebugLogger(string msg)
        {
            App.logger.Debug(msg);
        }
    }
}
