using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// One participant of the meeting's participant list. A participant showing a camera can be
    /// dragged to reorder the videos; the moved row animates once.
    /// </summary>
    internal class ParticipantViewModel : ModelBase
    {
        private bool toAnimate;

        public ParticipantViewModel(ParticipantBase participant, MeetingModel meetingModel)
        {
            Participant = participant;
            MeetingModel = meetingModel;
        }

        public ParticipantBase Participant { get; private set; }

        public MeetingModel MeetingModel { get; private set; }

        public bool IsDraggable
        {
            get { return Participant.CameraOn; }
        }

        public bool ToAnimate
        {
            get { return toAnimate; }
            set { SetProperty(ref toAnimate, value); }
        }
    }
}
