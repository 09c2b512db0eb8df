using System;
using System.Linq;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.State.PartcipantMode;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.MeetingController.EventArguments;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// Who presents: the nominated presenter, or a participant whose raised hand was approved.
    /// Notifications of the meeting controller go through the participant mode, which calls back
    /// the methods here to update the participants and the local mode.
    /// </summary>
    internal partial class MeetingModel
    {
        #region Modes

        public void ChangeToWaitMode()
        {
            ParticipantMode = new WaitMode(this);
        }

        /// <summary>
        /// Works the mode out from the participants: the local participant presents, or follows
        /// the one who does.
        /// </summary>
        public void ChangeToNormalMode()
        {
            // With Self still null, the local participant follows rather than presents.
            if (Self != null && GetPresenterParticipantId() == Self.ParticipantId)
            {
                ChangeToPresenterMode();
                return;
            }

            ParticipantMode = new PresenterParticipantMode(this);
        }

        public void ChangeToPresenterMode()
        {
            // Presenting and standby both use PresenterLocalMode; only IsActivated and the display
            // name set here tell presenting apart from standby.
            var mode = new PresenterLocalMode(this, null);
            mode.IsActivated = true;
            mode.ModelDisplayName = Strings.Menu_PresenterPresenting;
            ParticipantMode = mode;
        }

        /// <summary>
        /// The nominated presenter stepped back for a raise-hand presenter: it follows, and may
        /// ask to present again.
        /// </summary>
        public void ChangeToStandByPresenterMode()
        {
            ParticipantMode = new PresenterLocalMode(this, null);
        }

        public void ChangeToEndMode()
        {
            ParticipantMode = new EndMode(this);
        }

        /// <summary>
        /// The approved raise-hand presenter if there is one, else the nominated presenter, else
        /// Guid.Empty.
        /// </summary>
        public Guid GetPresenterParticipantId()
        {
            // An approved raise-hand presenter wins over the nominated one. With A nominated and
            // B's raised hand approved, this returns B. Once B finishes, it returns A again.
            var presenter = Participants.FirstOrDefault(p => p.IsRaiseHandPresenter)
                            ?? Participants.FirstOrDefault(p => p.IsDirectNominatedPresenter);
            return presenter == null ? Guid.Empty : presenter.ParticipantId;
        }

        #endregion

        #region Participant updates (called by the participant mode)

        public void RaiseHandParticipant(Guid targetParticipant, Guid? clientID = null)
        {
            var participant = Participants.FirstOrDefault(p => p.ParticipantId == targetParticipant);
            // An id that matches no participant, such as one who has already left, is ignored
            // without an event.
            if (participant == null)
            {
                return;
            }

            participant.IsRaisingHand = true;
            // The raise-hand event is raised only in modes that may see notifications; the cancel
            // event below is raised in every mode.
            if (ParticipantMode.CanSeeNotifications)
            {
                EventHandlerHelper.RaiseEvent(RaiseHandNotification, this, CreateMultipleJoinParticipantArgs(participant, clientID));
            }
        }

        public void CancelRaiseHandParticipant(Guid targetParticipant, Guid? clientID = null)
        {
            var participant = Participants.FirstOrDefault(p => p.ParticipantId == targetParticipant);
            if (participant == null)
            {
                return;
            }

            participant.IsRaisingHand = false;
            EventHandlerHelper.RaiseEvent(CancelRaiseHandNotification, this, CreateMultipleJoinParticipantArgs(participant, clientID));
        }

        public void ApproveRaiseHandPresenter(Guid targetParticipant, Guid? clientID = null)
        {
            var participant = Participants.FirstOrDefault(p => p.ParticipantId == targetParticipant);
            if (participant == null)
            {
                return;
            }

            // Cleared on everyone first so that at most one participant is a raise-hand presenter,
            // which FirstOrDefault in GetPresenterParticipantId relies on.
            foreach (var p in Participants)
            {
                p.IsRaiseHandPresenter = false;
            }

            participant.IsRaisingHand = false;
            participant.IsRaiseHandPresenter = true;
            // The target can be stored directly because a raise-hand presenter always takes
            // precedence in GetPresenterParticipantId.
            PresenterParticipantId = targetParticipant;
            if (ParticipantMode.CanSeeNotifications)
            {
                EventHandlerHelper.RaiseEvent(PresenterChangedNotification, this, CreateMultipleJoinParticipantArgs(participant, clientID));
            }
        }

        public void DirectNominatePresenter(Guid targetParticipant, Guid? clientID = null)
        {
            var participant = Participants.FirstOrDefault(p => p.ParticipantId == targetParticipant);
            if (participant == null)
            {
                return;
            }

            foreach (var p in Participants)
            {
                // Assigned for every participant, so exactly one participant is nominated
                // afterwards.
                p.IsDirectNominatedPresenter = p.ParticipantId == targetParticipant;
            }

            // Recomputed rather than set to the target, because an approved raise-hand presenter
            // keeps presenting over a new nominee.
            PresenterParticipantId = GetPresenterParticipantId();
        }

        public void FinishRaiseHandPresenter(Guid targetParticipant, Guid? clientID = null)
        {
            var participant = Participants.FirstOrDefault(p => p.ParticipantId == targetParticipant);
            if (participant == null)
            {
                return;
            }

            participant.IsRaiseHandPresenter = false;
            // Falls back to the nominated presenter, or to Guid.Empty when there is none.
            PresenterParticipantId = GetPresenterParticipantId();
            EventHandlerHelper.RaiseEvent(FinishRaiseHandPresentingNotification, this, CreateMultipleJoinParticipantArgs(participant, clientID));
        }

        private MultipleJoinParticipantArgs CreateMultipleJoinParticipantArgs(ParticipantBase participant, Guid? clientID)
        {
            return new MultipleJoinParticipantArgs
            {
                ParticipantID = participant.ParticipantId,
                ClientID = clientID,
                Participant = participant
            };
        }

        #endregion

        #region Notifications of the meeting controller

        private void MCClient_RaiseHandNotificationReceived(object sender, RaiseHandNotificationEventArgs e)
        {
            // The handler only queues the work on the UI thread and returns at once.
            // ParticipantMode is read when the queued action runs, so the mode current at that
            // time handles the notification.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ParticipantMode.RaiseHand(e.ParticipantId, e.ClientID);
            }));
        }

        private void repository_CancelRaiseHandNotification(object sender, CancelRaiseHandNotificationEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ParticipantMode.CancelRaiseHand(e.ParticipantId, e.ClientID);
            }));
        }

        private void repository_ApproveRaiseHandNotification(object sender, ApproveRaiseHandNotificationEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ParticipantMode.ApprovedRaiseHand(e.ParticipantId, e.ClientID);
            }));
        }

        private void repository_DirectNominatePresenterNotification(object sender, DirectNominationNotificationEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ParticipantMode.DirectNominate(e.ParticipantId, e.FileId, e.ClientID);
            }));
        }

        private void repository_FinishPresenterRaiseHandNotification(object sender, FinishPresenterRaiseHandNotificationEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ParticipantMode.FinishRaiseHandPresenting(e.ParticipantId, e.ClientID);
            }));
        }

        private void repository_StepBackNotification(object sender, StepBackNotificationEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                ParticipantMode.StepBackAsPresenter(e.ParticipantId, e.ClientID);
            }));
        }

        /// <summary>
        /// The nominated presenter takes presenting back: the raise-hand presenter's turn ends.
        /// </summary>
        private void repository_StepInAsPresenterNotification(object sender, StepInAsPresenterNotificationEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // When a raise-hand presenter exists, the mode finishes that turn; otherwise only
                // the local mode is worked out again from the participants.
                var raiseHandPresenter = Participants.FirstOrDefault(p => p.IsRaiseHandPresenter);
                if (raiseHandPresenter != null)
                {
                    ParticipantMode.FinishRaiseHandPresenting(raiseHandPresenter.ParticipantId, null);
                    return;
                }

                ChangeToNormalMode();
            }));
        }

        #endregion

        #region Requests

        public void RequestRaiseHand()
        {
            // The result is only logged; participants and the mode change only when the matching
            // notification arrives from the meeting controller.
            MCClient.RaiseHand(result => App.logger.InfoFormat("RequestRaiseHand, result: {0}", result));
        }

        public void RequestCancelRaiseHand(Guid participantId, Guid? clientID = null)
        {
            MCClient.CancelRaiseHand(participantId, result => App.logger.InfoFormat("RequestCancelRaiseHand, result: {0}", result), clientID);
        }

        public void RequestApproveRaiseHand(Guid participantId, Guid? clientID = null)
        {
            MCClient.ApproveRaiseHand(participantId, result => App.logger.InfoFormat("RequestApproveRaiseHand, result: {0}", result), clientID);
        }

        public void RequestFinishRaiseHand(Guid participantId)
        {
            MCClient.FinishPresenterRaiseHand(participantId, result => App.logger.InfoFormat("RequestFinishRaiseHand, result: {0}", result));
        }

        /// <summary>
        /// The owner of a file may be made presenter from the file, by those who may nominate,
        /// when the owner is in the meeting and does not present already.
        /// </summary>
        public bool CanRequestDirectNominateFileOwner(FileBase file)
        {
            // A file without an owner id can never be used for a nomination, and neither can any
            // file while the mode does not allow nominating.
            if (file == null || file.OwnerId == null || !ParticipantMode.CanDirectNominate)
            {
                return false;
            }

            var owner = GetFileOwnerParticipant(file);
            // The owner must be present and must not already be the participant returned by
            // GetPresenterParticipantId.
            return owner != null && owner.IsPresent && GetPresenterParticipantId() != owner.ParticipantId;
        }

        public void RequestDirectNominateFileOwner(FileBase file)
        {
            // Call only after CanRequestDirectNominateFileOwner has returned true; otherwise owner
            // or OwnerId may be null here.
            var owner = GetFileOwnerParticipant(file);
            MCClient.DirectNominate(owner.ParticipantId, file.FileGuid, result => App.logger.InfoFormat("RequestDirectNominateFileOwner, result: {0}", result));
        }

        private ParticipantBase GetFileOwnerParticipant(FileBase file)
        {
            // Participants without a User are skipped. file.OwnerId must not be null, since its
            // Value is read.
            return Participants.FirstOrDefault(p => p.User != null && p.User.ID == file.OwnerId.Value);
        }

        #endregion
    }
}
