using System;
using MelviNor.Client.Desktop.Application.Model.Data;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// A request to join (or to open the settings of) a meeting or a meeting room. Action runs
    /// after the request is handled; RoomId is null for a plain meeting.
    /// </summary>
    public class RequestJoinMeetingEventArgs : EventArgs
    {
        public Guid MeetingId { get; private set; }
        public Action Action { get; private set; }
        public Guid? RoomId { get; private set; }
        public MeetingRoomType RoomType { get; private set; }

        public RequestJoinMeetingEventArgs(Guid meetingId, Action action, Guid? roomId, MeetingRoomType roomType)
        {
            MeetingId = meetingId;
            Action = action;
            RoomId = roomId;
            RoomType = roomType;
        }
    }
}
