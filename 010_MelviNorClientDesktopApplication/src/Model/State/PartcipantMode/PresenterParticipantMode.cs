using MelviNor.Client.Desktop.Application.Resources;

namespace MelviNor.Client.Desktop.Application.Model.State.PartcipantMode
{
    /// <summary>
    /// The mode of a participant while someone else presents: the view follows the presenter's
    /// navigation unless the participant moved away on their own (independent sub mode).
    /// </summary>
    internal class PresenterParticipantMode : ParticipantMode
    {
        /// <summary>
        /// The placeholder a meeting model starts with, before a join gives it its mode.
        /// </summary>
        public PresenterParticipantMode()
            : this(null)
        {
        }

        public PresenterParticipantMode(MeetingModel meeting)
            : base(meeting)
        {
            this.ModelDisplayName = Strings.Menu_PresenterRaiseHand;
            this.IsActivated = false;
            this.IsEnabled = true;
            // Facilitators see the raise-hand and presenter notifications to act on them.
            this.CanSeeNotifications = meeting != null && meeting.Self != null && meeting.Self.IsFacilitator;
        }

        public override bool CanNavigate => false;
    }
}
