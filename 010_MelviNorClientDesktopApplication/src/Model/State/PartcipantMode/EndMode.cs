using System;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;

namespace MelviNor.Client.Desktop.Application.Model.State.PartcipantMode
{
    /// <summary>
    /// The mode after the meeting ended: as before the start, the contents are looked through
    /// alone, and now nothing is sent any more and the presenter notifications are ignored.
    /// </summary>
    internal class EndMode : AloneMode
    {
        public EndMode(MeetingModel meeting)
            : base(meeting)
        {
            this.ModelDisplayName = Strings.Menu_PresenterOffline;
        }

        public override void ChangeMeetingStatus(MeetingStatusType meetingStatus)
        {
        }

        public override void RaiseHand(Guid targetParticipant, Guid? clientID = null)
        {
        }

        public override void CancelRaiseHand(Guid targetParticipant, Guid? clientID = null)
        {
        }

        public override void ApprovedRaiseHand(Guid targetParticipant, Guid? clientID = null)
        {
        }

        public override void DirectNominate(Guid targetParticipant, Guid? fileId, Guid? clientID = null)
        {
        }

        public override void FinishRaiseHandPresenting(Guid targetParticipant, Guid? clientID = null)
        {
        }

        public override bool CanAddContent => false;
        public override bool CanUploadFiles => false;
        public override bool CanDirectNominate => false;
    }
}
