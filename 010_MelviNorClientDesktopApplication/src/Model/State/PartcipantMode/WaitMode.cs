using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;

namespace MelviNor.Client.Desktop.Application.Model.State.PartcipantMode
{
    /// <summary>
    /// The mode before the meeting starts: everyone looks through the contents on their own and
    /// nobody presents yet. The start of the meeting moves to the normal mode.
    /// </summary>
    internal class WaitMode : AloneMode
    {
        public WaitMode(MeetingModel meeting)
            : base(meeting)
        {
            this.ModelDisplayName = Strings.Menu_PresenterWaiting;
        }

        public override void ChangeMeetingStatus(MeetingStatusType meetingStatus)
        {
            if (meetingStatus == MeetingStatusType.Started)
            {
                this.meetingModel.ChangeToNormalMode();
                return;
            }

            base.ChangeMeetingStatus(meetingStatus);
        }
    }
}
