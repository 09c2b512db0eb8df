/*
 * Defines the participant mode used on the presenter's own machine. Panning, user operations and
 * focus sync are delegated to the current SubMode, which starts as SyncMode unless one is
 * supplied. Raise-hand and nomination requests aimed at other participants are forwarded to the
 * meeting model, while those aimed at the presenter's own participant are ignored. Several
 * capability flags follow the facilitator role or the meeting model's CollabMode.
 */
using System;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.MeetingController.Data;
using MelviNor.Client.UIFramework;
using static MelviNor.Client.Desktop.Application.Model.MeetingModel;
using ProtoBuf.Message;
using WSM = System.Windows.Size;

namespace MelviNor.Client.Desktop.Application.Model.State.PartcipantMode
{
    /// <summary>
    /// プレゼンターのマシンでのモードです
    /// </summary>
    internal class PresenterLocalMode : ParticipantMode
    {
        /// <summary>
        /// Created lazily by SyncCommand on first read and reused afterwards.
        /// </summary>
        private ICommand syncCommand;

        /// <summary>
        /// 初期化です
        /// </summary>
        /// <param name="meeting">会議モデル</param>
        /// <param name="subMode">サブモード</param>
        public PresenterLocalMode(MeetingModel meeting, SubMode subMode)
            : base(meeting)
        {
            this.ModelDisplayName = Strings.Menu_PresenterPresent;
            this.IsActivated = false;
            this.IsEnabled = true;
            // A null subMode starts the presenter in SyncMode, following the presenter view.
            this.SubMode = subMode ?? new SyncMode(this.meetingModel);
            this.CanSeeNotifications = true;
        }

        /// <summary>
        /// ユーザー操作に対する処理を呼び出します
        /// </summary>
        /// <param name="isPan">パン操作の場合true、それ以外false</param>
        public override void UserOperate(bool isPan = false)
        {
            this.DebugLogger($"PresenterLocalMode, UserOperate, isPan: {isPan}");
            // The sub mode may replace itself through the meeting model; for example, a non-pan
            // operation in SyncMode switches to an IndependentModel.
            this.SubMode.UserOperate(isPan);
        }

        /// <summary>
        /// Both flags read the current sub mode, so their values change whenever the sub mode is
        /// switched.
        /// </summary>
        public override bool IsIndependentMode => this.SubMode.IsIndependentMode;

        public override bool IsPannedSyncMode => this.SubMode.IsPannedSyncMode;

        /// <summary>
        /// フォーカスを合わせる Commandです
        /// </summary>
        public override ICommand SyncCommand
        {
            get
            {
                // The command can always execute; on execution the sub mode syncs first, and then
                // the meeting model's SyncButton runs.
                return this.syncCommand ?? (this.syncCommand = new RelayCommand(
                    p =>
                    {
                        this.SubMode.Sync();

                        this.meetingModel.SyncButton();
                        return;
                    },
                    p => true));
            }
        }

        public override void Sync() => this.SubMode.Sync();

        #region operate

        public override void Request()
        {
            // The participant mode is read again after ChangeToPresenterMode and cast, so that
            // call must leave a PresenterLocalMode in place or the cast throws
            // InvalidCastException.
            this.meetingModel.ChangeToPresenterMode();
            ((PresenterLocalMode)this.meetingModel.ParticipantMode).UpdatePresenterFunctionRequest(true);
        }

        public override void ChangeMeetingStatus(MeetingStatusType meetingStatus)
        {
            // Statuses compatible with presenting are ignored, Ended switches to end mode, and any
            // other status throws NotImplementedException.
            if (meetingStatus == MeetingStatusType.StandByPresenter || meetingStatus == MeetingStatusType.Presenter
                || meetingStatus == MeetingStatusType.EditWBMaterial)
            {
                return;
            }
            if (meetingStatus == MeetingStatusType.Ended)
            {
                this.meetingModel.ChangeToEndMode();
                return;
            }
            else
            {
                throw new NotImplementedException(this.meetingModel.MeetingStatus.ToString());
            }
        }

        public override void RaiseHand(Guid targetParticipant, Guid? clientID = null)
        {
            // Requests aimed at the presenter's own participant are ignored; the check uses both
            // the participant id and the optional client id.
            if (this.IsSelfParticipant(targetParticipant, clientID))
            {
                return;
            }

            this.meetingModel.RaiseHandParticipant(targetParticipant, clientID);
        }

        public override void CancelRaiseHand(Guid targetParticipant, Guid? clientID = null)
        {
            if (this.IsSelfParticipant(targetParticipant, clientID))
            {
                return;
            }

            this.meetingModel.CancelRaiseHandParticipant(targetParticipant, clientID);
        }

        public override void ApprovedRaiseHand(Guid targetParticipant, Guid? clientID = null)
        {
            if (this.IsSelfParticipant(targetParticipant, clientID))
            {
                return;
            }

            this.meetingModel.ApproveRaiseHandPresenter(targetParticipant, clientID);
        }

        public override void DirectNominate(Guid targetParticipant, Guid? fileId, Guid? clientID = null)
        {
            if (this.IsSelfParticipant(targetParticipant, clientID))
            {
                return;
            }

            this.meetingModel.DirectNominatePresenter(targetParticipant, clientID);
            // The condition reduces to "not direct-nominated, or self is the presenter", evaluated
            // after the nomination call; only a direct-nominated self that is not the current
            // presenter stays in this mode.
            if (!meetingModel.Self.IsDirectNominatedPresenter
            || (this.meetingModel.GetPresenterParticipantId() == this.meetingModel.Self.ParticipantId && this.meetingModel.Self.IsDirectNominatedPresenter))
            {
                this.meetingModel.ChangeToNormalMode();
            }
        }

        public override void FinishRaiseHandPresenting(Guid targetParticipant, Guid? clientID = null)
        {
            if (this.IsSelfParticipant(targetParticipant, clientID))
            {
                return;
            }

            this.meetingModel.FinishRaiseHandPresenter(targetParticipant, clientID);
        }

        public override void StepBackAsPresenter(Guid targetParticipant, Guid? clientID = null)
        {
            // Unlike the other operations, this acts only when the target is the presenter's own
            // participant, and then moves to standby-presenter mode.
            if (!this.IsSelfParticipant(targetParticipant, clientID))
            {
                return;
            }

            this.meetingModel.ChangeToStandByPresenterMode();
        }

        #endregion operate

        /// <summary>
        /// These five permissions require the facilitator role; being the presenter alone does not
        /// grant them.
        /// </summary>
        public override bool CanAddContent => meetingModel.Self.MeetingRole == MeetingRoleType.Facilitator;

        public override bool CanUploadFiles => meetingModel.Self.MeetingRole == MeetingRoleType.Facilitator;

        public override bool CanDirectNominate => meetingModel.Self.MeetingRole == MeetingRoleType.Facilitator;

        public override bool CanMuteAll => meetingModel.Self.MeetingRole == MeetingRoleType.Facilitator;

        public override bool CanEnableLegacyGateway => meetingModel.Self.MeetingRole == MeetingRoleType.Facilitator;
        /// <summary>
        /// Whiteboard item updates, the laser pointer, and page creation or deletion depend on
        /// CollabMode, while switching collaboration is always allowed.
        /// </summary>
        public override bool CanUpdatePageItems => this.meetingModel.CollabMode;
        public override bool CanLaserPointer => this.meetingModel.CollabMode;
        public override bool CanCreateWBPage => this.meetingModel.CollabMode;
        public override bool CanDeleteWBPage => this.meetingModel.CollabMode;
        public override bool CanSwichCollabo => true;
    }
}
