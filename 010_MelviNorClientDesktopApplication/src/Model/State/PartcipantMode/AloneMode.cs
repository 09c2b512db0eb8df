namespace MelviNor.Client.Desktop.Application.Model.State.PartcipantMode
{
    /// <summary>
    /// Base of the modes in which nobody presents (before the start and after the end): every
    /// participant looks through the contents on their own and may not draw on them.
    /// </summary>
    internal abstract class AloneMode : ParticipantMode
    {
        protected AloneMode(MeetingModel meeting)
            : base(meeting)
        {
            this.IsActivated = false;
            this.IsEnabled = false;
            this.CanSeeNotifications = false;
        }

        public override bool CanNavigate => true;

        public override bool IsIndependentMode => true;

        public override void UserOperate(bool isPan = false)
        {
            // Already independent: there is nobody to follow.
        }

        public override void Sync()
        {
        }

        public override void Request()
        {
        }

        public override bool CanUpdatePageItems => false;
        public override bool CanLaserPointer => false;
        public override bool CanCreateWBPage => false;
        public override bool CanDeleteWBPage => false;
    }
}
