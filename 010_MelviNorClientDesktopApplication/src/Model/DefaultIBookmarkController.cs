/*
 * Get-only auto properties with no initializer, so every member keeps its default: false,
 * Guid.Empty, a null RoomID and RoomType's default value.
 */
using System;
using MelviNor.Client.Desktop.Application.Model.Data;

namespace MelviNor.Client.Desktop.Application.Model
{
    public class DefaultIBookmarkController : IBookmarkController
    {
        public bool IsFacilitatorRole { get; }
        public Guid MeetingId { get; }
        public Guid? RoomID { get; }
        public bool CanDisplayAddBookmarkIcon { get; }
        public MeetingRoomType RoomType { get; }
    }
}
