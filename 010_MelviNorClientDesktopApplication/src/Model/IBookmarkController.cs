using System;
using MelviNor.Client.Desktop.Application.Model.Data;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// Where bookmarks are read and added: the meeting, or the room when RoomID is set, and
    /// whether the current user may add them.
    /// </summary>
    public interface IBookmarkController
    {
        bool IsFacilitatorRole { get; }
        Guid MeetingId { get; }
        Guid? RoomID { get; }
        bool CanDisplayAddBookmarkIcon { get; }
        MeetingRoomType RoomType { get; }
    }
}
