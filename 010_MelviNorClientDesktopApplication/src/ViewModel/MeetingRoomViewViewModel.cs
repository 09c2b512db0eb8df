using System;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// One row of a meeting room list; its identity is the room id.
    /// </summary>
    class MeetingRoomViewViewModel : Model.Data.IdentifiableModelBase<Guid>
    {
        private bool isSelected;

        public MeetingRoomViewViewModel(MeetingRoom meetingRoom, Repository repository)
        {
            this.MeetingRoom = meetingRoom;
            this.Repository = repository;
        }

        public override Guid Identifier => MeetingRoom.MeetingRoomId;

        public MeetingRoom MeetingRoom { get; private set; }

        public Repository Repository { get; private set; }

        public bool IsSelected
        {
            get => isSelected;
            set => SetProperty(ref isSelected, value, nameof(IsSelected));
        }

        /// <summary>
        /// True when the room is the one this row shows, whichever copy of it is given.
        /// </summary>
        public bool IsIdentical(MeetingRoom meetingRoom)
        {
            return meetingRoom != null && meetingRoom.MeetingRoomId == this.MeetingRoom.MeetingRoomId;
        }
    }
}
